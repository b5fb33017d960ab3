/*
 * Spends gold from the balance kept in PlayerPrefs, which stores it multiplied by the standard
 * save multiplier.
 */
using UnityEngine;

public class Bank : MonoBehaviour
{
    public static Bank manager;

    void Awake()
    {
        manager = this;
    }

    public void SpendMoney(int value)
    {
        // Integer division undoes the multiplier: a stored 700 reads as 100, and spending 30 saves
        // 490. A missing key reads as 0, and spending more than the balance saves a negative
        // total.
        int balance = PlayerPrefs.GetInt(CharDetails.bankBalance) / CharDetails.standardSaveMultiplier;
        PlayerPrefs.SetInt(CharDetails.bankBalance, (balance - value) * CharDetails.standardSaveMultiplier);
    }
}
