/*
 * Keeps the gem balance and boost counts in PlayerPrefs. A completed purchase adds the pending
 * waitedPurchaseGems, and BuyBoost trades gems for boosts, saving each change at once.
 */
using UnityEngine;

public class InitScript : MonoBehaviour
{
    public static InitScript Instance;
    public static int waitedPurchaseGems;
    public static bool sound = true;
    public static bool music = true;

    void Awake()
    {
        Instance = this;
    }

    public void PurchaseSucceded()
    {
        // waitedPurchaseGems must be set before the purchase completes. It is reset afterwards, so
        // a repeated callback adds nothing.
        PlayerPrefs.SetInt("Gems", PlayerPrefs.GetInt("Gems") + waitedPurchaseGems);
        PlayerPrefs.Save();
        Debug.Log("Gems +" + waitedPurchaseGems + " = " + PlayerPrefs.GetInt("Gems"));
        waitedPurchaseGems = 0;
    }

    public void BuyBoost(BoostType boostType, int price, int count)
    {
        int gems = PlayerPrefs.GetInt("Gems");
        if (gems < price)
            return;
        PlayerPrefs.SetInt("Gems", gems - price);
        PlayerPrefs.SetInt("" + boostType, PlayerPrefs.GetInt("" + boostType) + count);
        PlayerPrefs.Save();
        Debug.Log(boostType + " +" + count + " = " + PlayerPrefs.GetInt("" + boostType));
    }
}
