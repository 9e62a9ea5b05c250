<?xml version="1.0" encoding="UTF-8"?>
<leaderboard>
<error></error>
<result>1</result>
</leaderboard>
