/*
 * Revive button paid with in-game currency. It hides itself on enable when the balance is below
 * reviveCost, and the small variant swaps to the big button when no rewarded video is available.
 */
using UnityEngine;

public class btGoldRevive : MonoBehaviour 
{
    public bool isBigButton;
    public GameObject bigButton;

    void OnEnable()
    {
        if (Stats.manager.totalBankBalance < CharDetails.reviveCost)
            gameObject.SetActive(false);

        if (!isBigButton && !Heyzap.HZIncentivizedAd.IsAvailable())
        {
            bigButton.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void Revive()
    {
        Stats.manager.ChangeBalance(-CharDetails.reviveCost);

        Game.manager.SecondChance();
        Stats.manager.revivedWithCurrency = true;
    }
}
