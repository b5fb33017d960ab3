/*
 * Tracks one run's counters and money, then turns them into saved lifetime totals and an
 * end-of-run summary. Start reads the saved baseline once. During play the public counters rise
 * and ChangeBalance refreshes the money display. SaveStats writes baseline plus run counts and
 * records a new best level. ShowStats should run after SaveStats, because its record title depends
 * on the flag SaveStats sets. Saved money and levels are stored multiplied by a factor and divided
 * by it when read.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{

    public static Stats manager;

    private int initialCactus;
    private int initialBarrels;
    private int initialBandits;
    private int initialBoxes;
    private int initialLevels;
    private int initialTraps;
    private int initialBosses;

    /// <summary>
    /// Factor for this character's saved best level; it stays 1 until Start reads the chosen
    /// character's entry.
    /// </summary>
    private int individualSaveMultiplier = 1;

    private int bestLevel;

    [Header("Stats")]
    public int killedBandits;

    public int killedInnocents;

    public int killedBanditsOnSecondChance;

    public int killedBosses;

    public int destroyedCactus;

    public int explodedBarrels;

    public int destroyedBoxes;

    public int completedLevels;

    public int hardHits;

    public int traps;

    public int snakeBites;

    public int horseKicks;

    public bool bankGiftAvailable;

    public bool bankGiftTaken;


    public bool goldChestAvailable;

    public bool goldChestTriggered;

    public bool goldChestOpened;


    public bool revivedWithVideo;

    public bool revivedWithCurrency;

    public bool IAPcharacterTriggered;

    public GameObject moneyBox;

    public Text moneyCounter;

    [Header("Bank Stats")]
    public int rewards;

    public int currentMatchBalance;

    public int initialBankBalance;

    public int totalBankBalance;

    private bool newLevelRecord;

    //UI Elements
    public Image mugshot;

    public Sprite[] characterMugshots;

    public Text charName;

    public Text levelTitle;

    public Text bestLevelText;

    public Text bestLevelTitle;

    public Text statsNote;

    public Text[] statsDescription = new Text[4];


    void Awake()
    {
        manager = this;
    }


    // Use this for initialization
    void Start()
    {
        // Must be set before CheckStats, which divides the stored best level by it. With a factor
        // of 4, a stored 20 reads back as level 5.
        individualSaveMultiplier = CharDetails.saveMultipliers[PlayerPrefs.GetInt("chosenChar")];

        //Set UI and values
        CheckStats();
        moneyCounter.text = "$" + manager.initialBankBalance.ToString();


    }


    //Check previous records
    public void CheckStats()
    {
        // The baseline is read only here and never updated, so SaveStats writes the same
        // baseline-plus-run sums however often it is called in a run, and nothing is counted
        // twice.
        initialBankBalance = PlayerPrefs.GetInt(CharDetails.bankBalance) / CharDetails.standardSaveMultiplier;
        initialCactus = PlayerPrefs.GetInt("ltCactus");
        initialBarrels = PlayerPrefs.GetInt("ltBarrels");
        initialBandits = PlayerPrefs.GetInt("ltBandits");
        initialBoxes = PlayerPrefs.GetInt("ltBoxes");
        initialLevels = PlayerPrefs.GetInt("ltLevels");
        initialTraps = PlayerPrefs.GetInt("ltTraps");
        initialBosses = PlayerPrefs.GetInt("ltBosses");

        //total balance starts at the bank balance
        totalBankBalance = initialBankBalance;
        bestLevel = PlayerPrefs.GetInt(CharDetails.bestLevel[Player.controller.chosenChar]) / individualSaveMultiplier;
    }


    //Save new stats in database
    public void SaveStats()
    {
        Debug.Log("Saving Stats");
        // Stored scaled by the shared factor: a total of 120 with factor 2 is written as 240, and
        // CheckStats divides it back to 120.
        PlayerPrefs.SetInt(CharDetails.bankBalance, totalBankBalance * CharDetails.standardSaveMultiplier);

        //Save cactus
        PlayerPrefs.SetInt("ltCactus", (initialCactus + destroyedCactus));

        //Save barrels
        PlayerPrefs.SetInt("ltBarrels", (initialBarrels + explodedBarrels));

        //Save boxes
        PlayerPrefs.SetInt("ltBoxes", (initialBoxes + destroyedBoxes));

        //Save bandits
        PlayerPrefs.SetInt("ltBandits", (initialBandits + killedBandits));

        //Save levels
        PlayerPrefs.SetInt("ltLevels", (initialLevels + completedLevels));

        //Save traps
        PlayerPrefs.SetInt("ltTraps", (initialTraps + traps));

        //Save bosses
        PlayerPrefs.SetInt("ltBosses", (initialBosses + killedBosses));


        //Save best level
        if (completedLevels > bestLevel)
        {
            // Only a run beyond this character's best writes a record. bestLevel is raised below,
            // so a second SaveStats call in the same run does not submit again.
            PlayerPrefs.SetInt(CharDetails.bestLevel[Player.controller.chosenChar], completedLevels * individualSaveMultiplier);
            // The overall best is checked only inside this branch, so it can change only when the
            // character's own best also changes.
            if (completedLevels > PlayerPrefs.GetInt(CharDetails.overallBestLevel) / CharDetails.standardSaveMultiplier)
                PlayerPrefs.SetInt(CharDetails.overallBestLevel, completedLevels * CharDetails.standardSaveMultiplier);
            bestLevel = completedLevels;

            newLevelRecord = true;
            Debug.Log("<color=green>NEW</color> Best Level record!", gameObject);

            // The score goes to both the general board and the chosen character's own board.
            Leaderboard.SubmitScore(Leaderboard.general, completedLevels);
            Leaderboard.SubmitScore(CharDetails.leaderboard[Player.controller.chosenChar], completedLevels);


        }


    }

    public void ShowStats()
    {
        //Get this language
        var msg = LanguageDictionary.stringList;

        //Hero name
        string heroName = msg[CharDetails.name[Player.controller.chosenChar]];
        charName.text = heroName;

        //Set Mugshot according to character
        mugshot.sprite = characterMugshots[Player.controller.chosenChar];

        //Showing stats
        if (bestLevel > 0)
        {
            // newLevelRecord is set only by SaveStats. If ShowStats runs first, a record run still
            // shows the earlier best here.
            if (newLevelRecord)
            {
                bestLevelTitle.text = msg["BUT BROKE A RECORD!"];
                bestLevelText.text = string.Empty;

            }
            else
            {
                bestLevelTitle.text = msg["BUT HAD BEEN TO"];
                bestLevelText.text = "<color=#468fd1>" + msg["Level"] + " " + bestLevel.ToString() + "</color>";
            }
        }
        else
        {
            bestLevelTitle.text = string.Empty;
            bestLevelText.text = string.Empty;
        }

        //Showing killed level and others stats
        if (completedLevels > 0)
        {
            // Zero completed levels means the run ended on the first level, so no level number is
            // shown.
            levelTitle.text = msg["DIED ON"];
            statsDescription[0].text = "<color=#468fd1>" + msg["Level"] + " " + completedLevels.ToString() + "</color>";
        }
        else
        {
            levelTitle.text = msg["JUST ARRIVED AND GOT KILLED!"];
            statsDescription[0].text = string.Empty;
        }
        statsDescription[1].text = msg["GOLD"] + ": " + currentMatchBalance.ToString();
        statsDescription[2].text = msg["bandits"] + ": " + killedBandits;
        statsDescription[3].text = msg["innocents"] + ": " + killedInnocents;

        //Create final sentence
        string killedKey = msg["killed"];
        string banditsKey = msg["bandits"];
        string innocentsKey = msg["innocents"];
        string andKey = msg["and"];
        string asRewardKey = msg["as reward"];
        string theKey = msg["the"];
        string wasKey = msg["was"];
        string aKey = msg["a"];
        string anKey = msg["an"];
        string heroKey = msg["a hero"];
        string monsterKey = msg["a monster"];
        string incompetentKey = msg["an incompetent"];
        string cowardKey = msg["a coward"];
        string goodManKey = msg["a good man"];
        string goodWomanKey = msg["a good woman"];
        string gotKey = msg["got"];
        

        // Female characters get the feminine hero word and the alternate article.
        if (!CharDetails.isMale[Player.controller.chosenChar])
        {
            heroKey = msg["a heroine"];
            theKey = msg["the2"];
        }


        //BANDITS STATS
        if (killedBandits == 0)
        {
            banditsKey = msg["no bandits"];
        }
        else if (killedBandits == 1)
        {
            // A single bandit takes the article in place of the number, while a single innocent
            // below keeps the number.
            banditsKey = aKey + " " + msg["bandit"];
        }
        else //OTHER NAMES
        {
            banditsKey = killedBandits + " " + msg["bandits"];
        }


        //INNOCENTS STATS
        if (killedInnocents == 0)
        {
            innocentsKey = msg["no innocents"];
        }
        else if (killedInnocents == 1)
        {
            innocentsKey = killedInnocents + " " + msg["innocent"];
        }
        else //OTHER NAMES
        {
            innocentsKey = killedInnocents + " " + msg["innocents"];
        }

        //CREATING SENTENCE AS A JUDGE :)
        string judgement = string.Empty;

        // The checks run in order and the first match wins: 3 bandits and 3 innocents gives
        // incompetent, 2 and 5 a monster, 0 and 0 a coward, 12 and 1 a hero, and 5 and 0 a good
        // man or woman. The hero case needs more than 10 bandits.
        if (killedBandits == killedInnocents && killedBandits > 0)
        {
            judgement = incompetentKey;
        }
        else if (killedInnocents > killedBandits)
        {
            judgement = monsterKey;
        }
        else if (killedBandits <= 0)
        {
            judgement = cowardKey;
        }
        else if (killedBandits > 10 && killedBandits > killedInnocents)
        {
            judgement = heroKey;
        }
        else if (CharDetails.isMale[Player.controller.chosenChar])
        {
            judgement = goodManKey;
        }
        else
        {
            judgement = goodWomanKey;
        }

        //FINAL ASSEMBLY
        statsNote.text = theKey + " " + heroName + " " + killedKey + " <color=#FF4C4CFF>" + banditsKey + "</color>, " +
        "<color=#FF4C4CFF>" + innocentsKey + "</color> " + andKey + " " + gotKey + " " + "<color=#93d161>$" + rewards + "</color>. " +
        theKey + " " + heroName + " " + wasKey + " " + judgement + "!";
    }


    //Change Balance
    public void ChangeBalance(int value = 0)
    {
        // Only gains count toward rewards; spending lowers just the match balance.
        // ChangeBalance(50) then ChangeBalance(-20) leaves rewards at 50, the match balance at 30
        // and the total at initial + 30. A call with no value only refreshes the counter, the
        // sound and the animation.
        if (value > 0)
        {
            //Add reward
            rewards += value;
        }

        //Add match balance
        currentMatchBalance += value;

        //Display both
        totalBankBalance = initialBankBalance + currentMatchBalance;

        //Display UI counter
        moneyCounter.text = "$" + totalBankBalance.ToString();
        Audio.manager.Play("coins");
        moneyBox.GetComponent<Animation>().Play();
    }
}
