/*
 * Drives a rewarded-video button whose flags choose the reward. On enable it shows only when an
 * incentivized ad is available, and a quests button stays hidden until the game is over. Pressing
 * it plays the video and sets a listener. After a completed view, the first set flag among double
 * gold, new quests, revive and gold chest is granted, a new video is loaded and the button
 * deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

using Heyzap;

public class btShowVideo : MonoBehaviour
{
    public bool doubleGold;

    public bool newQuests;

    public bool revive;

    public bool goldChest;

    [Header("Only for SecondChance screen")]
    public bool isBigButton;

    public GameObject bigButton;


    void OnEnable()
    {
        if (newQuests && !Game.manager.isOver)
        {
            HideButton();
        }
        else
        {
            if (HZIncentivizedAd.IsAvailable())
            {
                ShowButton();
            }
            else
            {
                HideButton();
            }
        }
    }


    /// <summary>
    /// Turns off the image, the click handling and the first child, so the button is invisible and
    /// inert while its object stays active.
    /// </summary>
    void HideButton()
    {
        GetComponent<Image>().enabled = false;
        GetComponent<Button>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }


    void ShowButton()
    {
        // When the balance is below the revive cost, the small revive button activates the big
        // button and hides itself.
        if (!isBigButton && revive && Stats.manager.totalBankBalance < CharDetails.reviveCost)
        {
            bigButton.SetActive(true);
            HideButton();
        }
        else
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Button>().enabled = true;
            transform.GetChild(0).gameObject.SetActive(true);
        }

    }



    public void ShowVideo()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            AdManager.ShowRewardedVideo();
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                if (adState.Equals("incentivized_result_complete"))
                {
                    if (doubleGold)
                    {
                        Debug.Log("Video reward: double gold");

                        // Granted after a delay; DoubleGold then credits the run's rewards a
                        // second time.
                        Invoke("DoubleGold", 3f);
                    }
                    else if (newQuests)
                    {
                        Debug.Log("Video reward: new quests");
                        Quests.manager.SortQuests();
                        Invoke("NewQuests", 1f);
                    }
                    else if (revive)
                    {
                        Debug.Log("Video reward: Second Chance");
                        Game.manager.SecondChance();
                        Stats.manager.revivedWithVideo = true;
                    }
                    else if (goldChest)
                    {
                        Game.manager.ChestReward();
                    }
                    AdManager.LoadRewardVideo();
                    gameObject.SetActive(false);

                }

                if (adState.Equals("incentivized_result_incomplete"))
                {
                    Debug.Log("Video incompleto");
                }
            };

            HZIncentivizedAd.SetDisplayListener(listener);
        }
        else
        {
            HideButton();
        }

    }

    private void DoubleGold()
    {
        // Adds the gains collected so far once more: with rewards of 40 the balance rises by 40
        // and rewards becomes 80. The totals are then saved.
        Stats.manager.ChangeBalance(Stats.manager.rewards);
        Stats.manager.SaveStats();
        string eventName = "Rewarded_Videos";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("double_gold", true);

        //CREATE EVENT
        Analytics.CustomEvent(eventName, parameters);


    }


    private void NewQuests()
    {
        Quests.manager.SetQuests();
        string eventName = "Rewarded_Videos";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("new_quests", true);

        //CREATE EVENT
        Analytics.CustomEvent(eventName, parameters);
    }

}
