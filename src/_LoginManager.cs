/*
 * Contracts for login, saved player data and friends; results come back through callbacks, so
 * implementations may answer asynchronously.
 */
using System.Collections.Generic;

public interface ILoginManager
{
    void LoginWithFB(string accessToken, string titleId);
    void UpdateName(string userName);
    bool IsYou(string playFabId);
}

public interface IDataManager
{
    void SetPlayerScore(int level, int score);
    void SetPlayerLevel(int level);
    void GetPlayerLevel(System.Action<int> Callback);
    void GetPlayerScore(System.Action<int> Callback);
    void SetStars(int Stars, int Level);
    /// <summary>
    /// Star data arrives as a map from string keys to integer counts.
    /// </summary>
    void GetStars(System.Action<Dictionary<string, int>> Callback); 
    void SetTotalStars(); 
    void SetBoosterData(System.Collections.Generic.Dictionary<string, string> dic);
    void GetBoosterData(System.Action<Dictionary<string, int>> Callback);
    /// <summary>
    /// The data and friends contracts each declare their own Logout, so each implementation handles
    /// its own sign-out.
    /// </summary>
    void Logout();
}

public interface IFriendsManager
{
    void GetFriends(System.Action<Dictionary<string, string>> Callback);
    void PlaceFriendsPositionsOnMap(System.Action<Dictionary<string, int>> Callback);
    void GetLeadboardOnLevel(int LevelNumber, System.Action<List<LeadboardPlayerData>> Callback);
    void Logout();
}
