/*
 * Grants one reward per calendar day, cycling through the rewards list. The claim state is
 * mirrored in a PlayerPrefs flag (2 if claimed today, 1 if not), which Awake refreshes. Dates are
 * stored as the invariant yyyy-MM-dd of the local day, so claiming opens again after local
 * midnight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanleRex
{
    public class DailyRewards : MonoBehaviour
    {
        public static DailyRewards instance;
        public event Action<int> onClaimPrize;
        public List<Reward> rewards = new List<Reward>();

        const string LastClaimKey = "DailyRewardsLastClaim";
        const string DayKey = "DailyRewardsDay";

        void Awake()
        {
            instance = this;
            PlayerPrefs.SetInt("dailyclaim123", ClaimedToday() ? 2 : 1);
        }

        static string Today()
        {
            return DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        bool ClaimedToday()
        {
            return PlayerPrefs.GetString(LastClaimKey) == Today();
        }

        // day counts from 1.
        public Reward GetReward(int day)
        {
            // A day of 0, or one beyond rewards.Count, throws ArgumentOutOfRangeException.
            return rewards[day - 1];
        }

        // The claim button: once per calendar day, days 1..rewards.Count in turn.
        public void ClaimPrize()
        {
            if (ClaimedToday() || rewards.Count == 0)
                return;
            // With three rewards, a stored day of 3 gives 3 % 3 + 1 = 1 and wraps back. A fresh
            // install reads 0 and gets day 1.
            int day = PlayerPrefs.GetInt(DayKey) % rewards.Count + 1;
            PlayerPrefs.SetInt(DayKey, day);
            PlayerPrefs.SetString(LastClaimKey, Today());
            PlayerPrefs.SetInt("dailyclaim123", 2);
            PlayerPrefs.Save();
            if (onClaimPrize != null)
                onClaimPrize(day);
        }
    }
}
