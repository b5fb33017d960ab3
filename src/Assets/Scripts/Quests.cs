/*
 * Tracks three active quests and saves their ids, their completion flags and the quest level in
 * PlayerPrefs. Start reads the level and calls SetQuests, which reloads the saved ids or draws new
 * ones through SortQuests, then sets each quest's goal, reward and title. RefreshQuestStatus reads
 * counters from Stats.manager, fills the labels and bars, and starts QuestReward for any full
 * quest once the player has no lives left. QuestReward animates the bar and pays out; when all
 * three quests are done it raises the level, so the next SetQuests draws a fresh set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Quests : MonoBehaviour
{
    public static Quests manager;

    private int totalCactus;
    private int totalBarrels;
    private int totalBandits;
    private int totalBoxes;
    private int totalLevels;
    private int totalTraps;
    private int totalBosses;

    /// <summary>
    /// Quest id for each of the three slots, from 0 to storedQuests - 1; the id picks the goal, the
    /// reward, the title and which counter is read.
    /// </summary>
    private int[] activeQuests = new int[3];

    private int storedQuests = 7;

    public int questLevel;

    public int completedQuests = 0;

    public GameObject[] questContainers = new GameObject[3];
    public Image[] questBg = new Image[3];

    public Text[] questTitle = new Text[3];
    public Text[] progressText = new Text[3];
    public Text[] questRewardValue = new Text[3];

    public GameObject[] trace = new GameObject[3];

    public RectTransform[] progressBar = new RectTransform[3];
    /// <summary>
    /// Width and height of a full progress bar; each bar's width is a share of this width.
    /// </summary>
    Vector2 fullBarScale = new Vector2(500, 40);

    /// <summary>
    /// Set once a slot's reward is paid, in this session or, through the fQc/sQc/tQc flags, in an
    /// earlier one; questCompleted follows it and feeds the all-done check.
    /// </summary>
    private bool[] questRewarded = new bool[3];
    public bool[] questCompleted = new bool[3];

    private int[] questGoal = new int[3];
    private int[] questProgress = new int[3];
    private int[] progressPercent = new int[3];
    private float[] progressBarScale = new float[3];
    private int[] questReward = new int[3];

    /// <summary>
    /// English keys, replaced in place by their translations on the first RefreshLanguage call; a
    /// title joins a verb, the goal and an ending.
    /// </summary>
    private string[] descriptions = { "Kill", "Destroy", "Die on a bear trap", "Explode", "Clear", "Get kicked by a horse" };
    private string[] descriptionEnds = { "bandits", "cactus", "boxes", "barrels", "scenarios" };

    public Color[] questColor = new Color[2];
    public Sprite[] questSprite = new Sprite[2];
    
    private bool languageSet;
    private bool alreadyShowedGameOver;

    public bool justShowQuests = true;

    void Awake()
    {
        manager = this;
    }

    void Start()
    {
        completedQuests = 0;

        // GetInt returns 0 when the key is absent, so a first run takes the branch below and
        // starts at level 1.
        questLevel = PlayerPrefs.GetInt("ql");
        if (questLevel <= 0)
        {
            questLevel = 1;
            PlayerPrefs.SetInt("ql", 1);
        }

        SetQuests();
        StartCoroutine(RefreshQuestStatus());
    }

    void RefreshLanguage()
    {
        // The languageSet guard makes this run once, so a later SetQuests call never uses
        // translated text as a lookup key.
        if (!languageSet)
        {
            descriptions[0] = LanguageDictionary.stringList[descriptions[0]];
            descriptions[1] = LanguageDictionary.stringList[descriptions[1]];
            descriptions[2] = LanguageDictionary.stringList[descriptions[2]];
            descriptions[3] = LanguageDictionary.stringList[descriptions[3]];
            descriptions[4] = LanguageDictionary.stringList[descriptions[4]];
            descriptions[5] = LanguageDictionary.stringList[descriptions[5]];

            descriptionEnds[0] = LanguageDictionary.stringList[descriptionEnds[0]];
            descriptionEnds[1] = LanguageDictionary.stringList[descriptionEnds[1]];
            descriptionEnds[2] = LanguageDictionary.stringList[descriptionEnds[2]];
            descriptionEnds[3] = LanguageDictionary.stringList[descriptionEnds[3]];
            descriptionEnds[4] = LanguageDictionary.stringList[descriptionEnds[4]];

            languageSet = true;
        }
    }

    public void SetQuests()
    {
        RefreshLanguage();

        // hadQuests marks that a set was drawn before; aQc is 1 once every quest of the current
        // set was completed.
        int hadQuests = PlayerPrefs.GetInt("hadQuests"),
            allQuests = PlayerPrefs.GetInt("aQc");

        // Saved ids are reloaded only when a set exists and is unfinished; a first run or a
        // finished set draws a new one.
        if (hadQuests != 0)
        {
            if (allQuests == 0)
            {
                Debug.Log("<color=white>LOADING QUESTS...</color>", gameObject);
                activeQuests[0] = PlayerPrefs.GetInt("fQ");
                activeQuests[1] = PlayerPrefs.GetInt("sQ");
                activeQuests[2] = PlayerPrefs.GetInt("tQ");
            }
            else
            {
                SortQuests();
            }
        }
        else
        {
            SortQuests();
        }

        // Goals scale with questLevel except for ids 2, 4 and 6. With the untranslated pieces, id
        // 0 at level 2 gets goal 10, reward 25 and the title Kill 10 bandits; id 3 reuses the
        // Destroy verb with the boxes ending.
        for (int i = 0; i < activeQuests.Length; i++)
        {
            switch (activeQuests[i])
            {
                case 0:
                    questGoal[i] = 5 * questLevel;
                    questReward[i] = 25;
                    questTitle[i].text = descriptions[0] + " " + questGoal[i] + " " + descriptionEnds[0];
                    break;
                case 1:
                    questGoal[i] = 3 * questLevel;
                    questReward[i] = 20;
                    questTitle[i].text = descriptions[1] + " " + questGoal[i] + " " + descriptionEnds[1];
                    break;
                case 2:
                    questGoal[i] = 1;
                    questReward[i] = 15;
                    questTitle[i].text = descriptions[2];
                    break;
                case 3:
                    questGoal[i] = 2 * questLevel;
                    questReward[i] = 15;
                    questTitle[i].text = descriptions[1] + " " + questGoal[i] + " " + descriptionEnds[2];
                    break;
                case 4:
                    questGoal[i] = 2;
                    questReward[i] = 20;
                    questTitle[i].text = descriptions[3] + " " + questGoal[i] + " " + descriptionEnds[3];
                    break;
                case 5:
                    questGoal[i] = 3 * questLevel;
                    questReward[i] = 20;
                    questTitle[i].text = descriptions[4] + " " + questGoal[i] + " " + descriptionEnds[4];
                    break;
                case 6:
                    questGoal[i] = 1;
                    questReward[i] = 15;
                    questTitle[i].text = descriptions[5];
                    break;
            }

            questRewardValue[i].text = "$" + questReward[i];
            progressText[i].text = 0 + "/" + questGoal[i];
            progressPercent[i] = 0 / questGoal[i];
            progressBar[i].sizeDelta = Vector2.zero;
        }

        Debug.Log("<color=white>First Quest: " + questTitle[0].text + " / Second Quest: " + questTitle[1].text + " / Third Quest: " + questTitle[2].text + "</color>");
    }

    /// <summary>
    /// Draws three distinct ids by rerolling the second until it differs from the first, and the
    /// third until it differs from both. It then saves them, clears the per-slot flags and aQc, and
    /// hides the completion marks.
    /// </summary>
    public void SortQuests()
    {
        Debug.Log("<color=white>GENERATING QUESTS...</color>", gameObject);

        activeQuests[0] = Random.Range(0, storedQuests);
        activeQuests[1] = Random.Range(0, storedQuests);
        activeQuests[2] = Random.Range(0, storedQuests);

        while (activeQuests[1] == activeQuests[0])
        {
            activeQuests[1] = Random.Range(0, storedQuests);
        }

        while (activeQuests[2] == activeQuests[0] || activeQuests[2] == activeQuests[1])
        {
            activeQuests[2] = Random.Range(0, storedQuests);
        }

        for (int i = 0; i < activeQuests.Length; i++)
        {
            trace[i].SetActive(false);
        }

        PlayerPrefs.SetInt("fQ", activeQuests[0]);
        PlayerPrefs.SetInt("sQ", activeQuests[1]);
        PlayerPrefs.SetInt("tQ", activeQuests[2]);

        PlayerPrefs.SetInt("hadQuests", 1);

        PlayerPrefs.SetInt("fQc", 0);
        PlayerPrefs.SetInt("sQc", 0);
        PlayerPrefs.SetInt("tQc", 0);

        PlayerPrefs.SetInt("aQc", 0);
    }

    void CheckStats()
    {
        totalCactus = Stats.manager.destroyedCactus;
        totalBarrels = Stats.manager.explodedBarrels;
        totalBandits = Stats.manager.killedBandits;
        totalBoxes = Stats.manager.destroyedBoxes;
        totalLevels = Stats.manager.completedLevels;
        totalTraps = Stats.manager.traps;
        totalBosses = Stats.manager.killedBosses;
    }

    /// <summary>
    /// Makes one pass over the slots and divides by questGoal, so it has to run after SetQuests has
    /// filled the goals.
    /// </summary>
    public IEnumerator RefreshQuestStatus()
    {
        CheckStats();

        for (int i = 0; i < activeQuests.Length; i++)
        {
            if (i == 0 && PlayerPrefs.GetInt("fQc") == 1)
            {
                questRewarded[i] = true;
            }
            if (i == 1 && PlayerPrefs.GetInt("sQc") == 1)
            {
                questRewarded[i] = true;
            }
            if (i == 2 && PlayerPrefs.GetInt("tQc") == 1)
            {
                questRewarded[i] = true;
            }
            if (questRewarded[i])
            {
                questCompleted[i] = true;
            }

            // Picks the counter that matches the quest id; ids 0 and 1 read the totals cached by
            // CheckStats, and the rest read Stats.manager directly.
            switch (activeQuests[i])
            {
                case 0:
                    questProgress[i] = totalBandits;
                    break;
                case 1:
                    questProgress[i] = totalCactus;
                    break;
                case 2:
                    questProgress[i] = Stats.manager.traps;
                    break;
                case 3:
                    questProgress[i] = Stats.manager.destroyedBoxes;
                    break;
                case 4:
                    questProgress[i] = Stats.manager.explodedBarrels;
                    break;
                case 5:
                    questProgress[i] = Stats.manager.completedLevels;
                    break;
                case 6:
                    questProgress[i] = Stats.manager.horseKicks;
                    break;
            }

            // Caps progress at the goal, and shows a completed quest as full even when its counter
            // is lower.
            if (questProgress[i] > questGoal[i] || questCompleted[i])
            {
                questProgress[i] = questGoal[i];
            }

            progressText[i].text = questProgress[i] + "/" + questGoal[i];

            // Integer math: progress 1 of goal 3 gives 100 / 3 = 33 percent, so the bar is 500 *
            // 33 / 100 = 165 wide.
            progressPercent[i] = (questProgress[i] * 100) / questGoal[i];

            progressBarScale[i] = fullBarScale.x * progressPercent[i] / 100;

            if (questRewarded[i])
            {
                trace[i].SetActive(true);
            }

            progressBar[i].sizeDelta = new Vector2(progressBarScale[i], fullBarScale.y);

            // A reward starts only for a full, unpaid quest, and only once lifeCount is zero or
            // below. The two-second wait matches the bar animation in QuestReward, so several
            // rewards play one after another.
            if (questProgress[i] == questGoal[i] && !questCompleted[i] && Player.controller.lifeCount <= 0 && !questRewarded[i])
            {
                StartCoroutine(QuestReward(i));
                yield return new WaitForSeconds(2);
            }
        }

        // The game-over screen is scheduled only once per instance, 2.5 seconds later, after the
        // reward waits above have passed.
        if (Game.manager.isOver && !alreadyShowedGameOver)
        {
            alreadyShowedGameOver = true;
            Invoke("DelayedGameOver", 2.5f);
        }
    }

    void DelayedGameOver()
    {
        Game.manager.ShowGameOver();
    }

    /// <summary>
    /// Marks the slot as rewarded at once so that another pass cannot start it again. It then grows
    /// the bar from 0 to 500 at 250 units per second, about two seconds, before paying.
    /// </summary>
    IEnumerator QuestReward(int questNumber)
    {
        questRewarded[questNumber] = true;
        progressBarScale[questNumber] = 0;

        while (progressBarScale[questNumber] < fullBarScale.x)
        {
            yield return 0;

            progressBarScale[questNumber] += 250 * Time.deltaTime;
            progressBar[questNumber].sizeDelta = new Vector2(progressBarScale[questNumber], fullBarScale.y);
        }

        Stats.manager.ChangeBalance(questReward[questNumber]);
        
        if (questNumber == 0)
            PlayerPrefs.SetInt("fQc", 1);
        if (questNumber == 1)
            PlayerPrefs.SetInt("sQc", 1);
        if (questNumber == 2)
            PlayerPrefs.SetInt("tQc", 1);

        questCompleted[questNumber] = true;

        questRewardValue[questNumber].GetComponent<Animation>().Play();

        trace[questNumber].SetActive(true);

        completedQuests++;

        Debug.Log("<color=white>Quest " + (questNumber+1 )+ " completed! " + questTitle[questNumber].text + "</color>", gameObject);

        // With all three done, the level goes up and aQc is set, so the next SetQuests draws a new
        // set with goals scaled by the new level.
        if (questCompleted[0] && questCompleted[1] && questCompleted[2])
        {
            questLevel++;

            PlayerPrefs.SetInt("aQc", 1);
            PlayerPrefs.SetInt("ql", questLevel);

            Debug.Log("<color=white>ALL QUESTS COMPLETED!</color>", gameObject);
        }
    }
}
