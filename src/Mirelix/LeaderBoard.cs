/*
 * Defines an overridable leaderboard and upload interface for scores, player records, HTML links
 * and PNG images. Every method here has an empty body, so none of them calls its completion
 * callback.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Mirelix;
using UnityEngine;
using UnityEngine.Networking;

namespace Mirelix
{
    public class LeaderBoard : MonoBehaviour
    {
        /// <summary>
        /// Callers waiting on completeCallBack get no result unless a subclass overrides this
        /// method.
        /// </summary>
        public virtual void GetTopRated(int count, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
        {

        }

        public virtual void GetScores(int count, List<string> socIds, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
        {

        }

        public virtual void GetScores(int count, List<SocialFriend> socIDs, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
        {

        }

        /// <summary>
        /// The callback takes two bools; their meaning is left to overriding classes.
        /// </summary>
        public virtual void SavePlayerForm(string socID, string firstName, string lastName, List<int> scores, int score, byte[] picture, Action<bool, bool> completeCallBack)
        {

        }

        public virtual void RecordsCount(Action<bool, int> completeCallBack)
        {

        }

        public virtual void UploadLink(string htmlData, Texture2D image, string imageFileName, string htmlFileName, Action<bool> completeCallBack = null)
        {

        }

        public virtual void GetPngFromServer(string imageUrl, Action<bool, Texture> completeCallBack)
        {

        }
    } // end of class
} // end of namespace
