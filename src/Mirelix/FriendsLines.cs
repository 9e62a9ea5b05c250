using UnityEngine;
using UnityEngine.UI;

namespace Mirelix
{
    /// <summary>
    /// A friend's row in the friends window; SocialProfile.FLine writes its name and photo.
    /// </summary>
    public class FriendsLine : MonoBehaviour
    {
        public Text friendName;
        public Image friendImage;
    }

    public class FriendsLifeRequestLine : FriendsLine
    {
        public Button askButton;
        public Button sendButton;
    }

    public class FriendsMessagesLine : FriendsLine
    {
        public Text messageText;
        public Button okButton;
        public Button getButton;
    }

    public class FriendsLeaderBoardLine : FriendsLine
    {
        public Text positionText;
        public Text scoreText;

        public void SetPosition(int position)
        {
            positionText.text = position.ToString();
        }

        public void SetScore(int score)
        {
            scoreText.text = score.ToString();
        }
    }

    // A leaderboard row with a challenge button.
    public class FriendsLevelRatingLine : FriendsLeaderBoardLine
    {
        public Button challengeButton;
    }
}
