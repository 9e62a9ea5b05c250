/*
 * Enumerations for pop-up layout, social tab kinds, leaderboard scope and Facebook progress state.
 */
namespace Mirelix
{
    public enum PopWindow { Vertical, Horizontal }

    public enum TabType { FriendFullScoreLeaderBoard, GlobalFullScoreLeaderBoard, FriendLevelRating, GlobalLevelRating, AskSend, Messages }

    public enum LeaderBoardType { None, Friends, World }

    public enum FBState { Free, Login, LoadData }
}
