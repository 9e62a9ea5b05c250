/*
 * Adds the amount of each claimed daily reward to a running total stored in PlayerPrefs, and
 * listens to DailyRewards only while this component is enabled.
 */
using LanleRex;
using UnityEngine;

public class IntegrationDailyRewards : MonoBehaviour
{
    #region Event Registration

    void OnEnable()
    {
        DailyRewards.instance.onClaimPrize += OnClaimPrizeDailyRewards;
    }

    void OnDisable()
    {
        DailyRewards.instance.onClaimPrize -= OnClaimPrizeDailyRewards;
    }

    public void OnClaimPrizeDailyRewards(int day)
    {
        Reward reward = DailyRewards.instance.GetReward(day);
        print(reward.unit);
        print(reward.reward);
        // A missing key counts as 0. For example, a stored 50 plus a reward of 20 saves 70.
        int currency = PlayerPrefs.GetInt("MY_REWARD_KEY", 0);
        currency = currency + reward.reward;
        PlayerPrefs.SetInt("MY_REWARD_KEY", currency);
        PlayerPrefs.Save();
    }
    #endregion
}
