/*
 * Contract for a balance store; reads arrive through a callback, not a return value.
 */
using UnityEngine;

public interface ICurrencyManager
{
    void IncBalance(int amount);
    void DecBalance(int amount);
    void SetBalance(int newbalance);
    void GetBalance(System.Action<int> Callback);
}
