/*
 * Builds each playable level by instantiating one module prefab at a fixed position. It picks the
 * prefab from themed arrays under a priority of overrides: tutorial, hub, karma, duel, forced
 * new-theme flags, then a random theme. Start runs either NewTutorial or NewLevel, and the
 * gate-opening coroutine later releases the module's exit tiles into freeTiles. The level then
 * retints the camera, light and HUD to match the theme. It also tracks karma icons, spawns pooled
 * blood and loot, and answers tile-occupancy queries for the player and NPCs against the shared
 * tile lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it as Level.manager from their own Start onward.
    /// </summary>
    public static Level manager;

    [Header("Camera")]
    public Camera mainCamera;
    public Light mainLight;
    /// <summary>
    /// Indexed by the colour index that NewLevel passes to ChangeScenarioColor: 0–3 follow the
    /// standard themes, and 4 is used for the bank.
    /// </summary>
    public Color[] backgroundColor = new Color[5];
    public Color[] topBackgroundColor = new Color[5];
    public Color[] bottomBackgroundColor = new Color[5];
    public GradientBackground cameraGradient;

    /// <summary>
    /// Indexed by the same colour index as backgroundColor, so it needs an entry for every index
    /// NewLevel can pass, including 4 for the bank.
    /// </summary>
    public float[] lightIntensity = new float[] { 1, 1, 1 };

    ObjectPool objectPool;

    public Transform bloodPoolPrefab;
    public Transform bloodDropsPrefab;
    public Transform bloodSpillPrefab;

    Transform levelGate;

    [Header("Itens de Interface 2D")]
    public Image bgUI;
    public Text countrysideText;
    public Text rewardText;
    public Text tapText;
    public Image tapSprite;
    public Text moneyCounter;
    public Image pauseSprite;
    public Text countdown;
    public Transform boxKarma;
    public Text troubleText;
    public Image settingsSprite;
    public Color[] bgUIcolors = new Color[2];
    public Color[] alertColors = new Color[2];


    [Header("Detalhes da Progressão")]
    public int karma;
    public int enemyCount;
    public GameObject levelBox;
    public Text levelCounter;
    public int levelCount = -1;
    public bool troubleTime;
    public Transform hubModule;

    /// <summary>
    /// Cleared on dark themes by ChangeScenarioColor, and checked in OpenGates before the eagle
    /// flies.
    /// </summary>
    bool isEagleAvailable = true;


    [Header("Módulos")]
    public static int defaultDistance = 9;
    public Transform[] bankModules;
    public Transform[] tutorialModules;
    public Transform[] karmaModules;
    public Transform[] duelModules;
    public Transform[] cityModules;
    public Transform[] mineModules;
    public Transform[] saloonModules;
    public Transform[] desertModules;

    /// <summary>
    /// Starts above 3 so the duel roll in NewLevel, which needs lastModuleTheme &lt; 4, cannot fire
    /// before a standard-theme level has been played.
    /// </summary>
    public int lastModuleTheme = 999;
    public bool isDark;


    [Header("Listas")]
    public List<Transform> demoCharactersList;
    public Transform goldChest;
    public Transform gift;
    public Transform journal;
    public List<Transform> triggerList;
    public List<Transform> trapList;
    public List<Transform> targetList;
    public List<Vector3> freeTiles;
    public List<Dancer> dancers;
    public List<Civilian> civillians;
    public List<Transform> lootInScene;
    public List<int> lastCivilianStyles;
    public Vector3 newModulePosition;
    int lastModuleNumber;
    Transform lastModule;
    public Vector3 firstTilePosition;
    public List<Transform> lastTile;
    public bool tutorial;

    /// <summary>
    /// The levelCount at which OpenGates next tries an eagle flight; it advances by 3 each time,
    /// giving levels 1, 4, 7 and so on.
    /// </summary>
    int nextEagleFlight = 1;

    public int tutorialLevel;

    Transform newModulePrefab;
    int newModuleTheme;

    int lastKarmaModule;
    int lastDuelModule;
    /// <summary>
    /// Static, so the last pick per theme survives scene reloads and persists across Level
    /// instances. At its default of 0, index 0 is excluded from the very first pick of that theme.
    /// </summary>
    static int lastCityModule;
    static int lastSaloonModule;
    static int lastMineModule;
    static int lastDesertModule;
    /// <summary>
    /// Indices already used in the current no-repeat cycle for each theme; each list is emptied
    /// once it holds every index of its array.
    /// </summary>
    public List<int> pastCityModules;
    public List<int> pastSaloonModules;
    public List<int> pastMineModules;
    public List<int> pastDesertModules;
    public List<int> pastLevelThemes;
    bool hadSaloon;
    bool wasOnKarmaLevel;
    bool hadTrouble;

    Vector3 lastModuleLastTile;

    public bool newCharacterLevel;
    public bool newBank;
    public bool newCity;
    public bool newSaloon;
    public bool newMine;
    public bool newDesert;

    /// <summary>
    /// Growing Lerp factors shared by every running colour or light coroutine; each coroutine
    /// resets its factor to 0 when it finishes.
    /// </summary>
    float backgroundChangeDelay;
    float lightChangeDelay;

    public Transform bloodSplash;


    void Awake()
    {
        // Forces levelCount back to -1 so the first NewLevel builds the hub module.
        manager = this;
        levelCount = -1;
    }

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run plays the tutorial until
        // NewTutorial stores 1.
        if (PlayerPrefs.GetInt("tutorial") == 0)
        {
            tutorial = true;
        }

        // Read in Start rather than Awake so ObjectPool has already set its own manager.
        objectPool = ObjectPool.manager;

        if (tutorial)
        {
            NewTutorial();
        }
        else
        {
            NewLevel();
        }
    }

    public void NewTutorial()
    {
        freeTiles.Clear();
        lootInScene.Clear();
        trapList.Clear();
        lastTile.Clear();
        ClearKarma();

        levelBox.GetComponent<Animation>().Play();

        if (lastModule != null)
        {
            // The previous module is destroyed only after 3 seconds, so it is still present during
            // the level-box animation started above.
            StartCoroutine(DestroyModule(lastModule.gameObject,3));
        }

        // tutorialLevel picks modules 0, 1 and 2 in order; the counter is advanced below after
        // each call.
        Transform newModulePrefab =  tutorialModules[tutorialLevel];

        Transform newLevel = Instantiate(newModulePrefab, newModulePosition, Quaternion.identity) as Transform;
        newLevel.name = newModulePrefab.name;

        // Module children are positional: child 0 is the gate and child 1 is the first tile, where
        // NPCs may not stand.
        firstTilePosition = newLevel.GetChild(1).position;

        lastModule = newLevel;

        // newModuleTheme still holds the theme of the last NewLevel call, because the tutorial
        // does not choose one.
        lastModuleTheme = newModuleTheme;

        levelGate = newLevel.GetChild(0);

        levelGate.GetChild(0).GetComponent<TextMesh>().text = "TUTORIAL";

        tutorialLevel++;

        // After the third tutorial module, levelCount becomes 0, so the next NewLevel skips the
        // hub and its gate reads "Level 1".
        if (tutorialLevel == 3)
        {
            levelCount = 0;
            tutorial = false;
            PlayerPrefs.SetInt("tutorial", 1);
        }

        Debug.Log("<color=#FF00B8FF><b>NEW TUTORIAL: " + newLevel.name + "</b></color>");
    }

    void ClearLists()
    {
        // Limpar todas as listas
        enemyCount = 0;
        journal = null;
        demoCharactersList.Clear();
        triggerList.Clear();
        trapList.Clear();
        freeTiles.Clear();
        dancers.Clear();
        civillians.Clear();
        lootInScene.Clear();
        lastTile.Clear();
    }

    public void NewLevel()
    {
        Audio.manager.Stop("saloonTheme", false);
        Audio.manager.Stop("duelTheme", false);

        ClearLists();

        // The level after a karma level starts with karma 0 and every karma icon hidden.
        if (wasOnKarmaLevel)
        {
            karma = 0;
            wasOnKarmaLevel = false;
            ClearKarma();
        }

        levelBox.GetComponent<Animation>().Play();

        if (lastModule != null)
        {
            StartCoroutine(DestroyModule(lastModule.gameObject,3));
        }

        // lastModuleTheme is not yet updated here, so this tests the level just finished, theme 1
        // being a saloon.
        if (lastModuleTheme == 1 && Player.controller.chosenChar == 2)
        {
            Achievements.Unlock("ACHIEVEMENT_ID_1", 100);
        }

        if (levelCount == 20)
        {
            Achievements.Unlock("ACHIEVEMENT_ID_2", 100);
        }

        // Random.Range with ints excludes the maximum, giving themes 0 to 3. Each assignment below
        // overrides this one, and later checks win over earlier ones.
        newModuleTheme = Random.Range(0, 4); // Ordinarily psosible themes 

        // A new character's first theme can still be replaced by one of the new-theme flags below,
        // since that chain runs separately afterwards.
        if (newCharacterLevel)
        {
            newModuleTheme = CharDetails.firstLevelTheme[Player.controller.chosenChar];
        }
        else if (newCity && newDesert)
        {
            // Values 0, 1 and 2 are equally likely: with 0 (1 in 3), newDesert is dropped and the
            // city is kept; otherwise (2 in 3) newCity is dropped and the desert is kept.
            int temp = Random.Range(0, 3);

            if (temp == 0)
            {
                newDesert = false;
            }
            else
            {
                newCity = false;
            }
        }
        else if (newCity && newSaloon)
        {
            int temp = Random.Range(0, 3);

            if (temp == 0)
            {
                newSaloon = false;
            }
            else
            {
                newCity = false;
            }
        }
        else if (newMine && newDesert)
        {
            int temp = Random.Range(0, 3);

            if (temp == 0)
            {
                newMine = false;
            }
            else
            {
                newDesert = false;
            }
        }

        // Only the first raised flag in this order sets the theme: bank 97, city 0, saloon 1, mine
        // 2, desert 3.
        if (newBank)
        {
            newModuleTheme = 97;
        }
        else if (newCity)
        {
            newModuleTheme = 0;
        }
        else if (newSaloon)
        {
            newModuleTheme = 1;
        }
        else if (newMine)
        {
            newModuleTheme = 2;
        }
        else if (newDesert)
        {
            newModuleTheme = 3;
        }


        // A 1-in-3 duel roll is available only once karma is below 5, more than two levels have
        // been played and the previous level used a standard theme. Since hub needs levelCount -1
        // and karma needs karma >= 5, neither later check can replace theme 98 once it is chosen.
        if (!hadTrouble && levelCount > 2 && karma < 5 && lastModuleTheme < 4)
        {
            int temp = Random.Range(0, 3);
            if (temp == 0)
            {
                troubleTime = true;

                newModuleTheme = 98; // Trouble reference
                Debug.Log("Trouble ahead!");
                
                hadTrouble = true;
            }
        }

        // Hub and karma themes outrank everything chosen above.
        if (levelCount == -1)
        {
            newModuleTheme = 100;
        }

        if (karma >= 5)
        {
            newModuleTheme = 99;
            wasOnKarmaLevel = true;
        }


        // Colour index for ChangeScenarioColor; it equals the theme for 0–3 and is remapped below
        // for 97–100.
        int temporaryScenarioColor = newModuleTheme;

        switch (newModuleTheme)
        {
            case (0):

                int temp = Random.Range(0, cityModules.Length);

                // No-repeat cycle. When every index is used, the list is emptied, but the last
                // pick is still excluded. For example, with 3 modules and past [2,0,1], the list
                // is cleared and lastCityModule is 1, so the next pick is 0 or 2.
                if (pastCityModules.Count == cityModules.Length)
                {
                    pastCityModules.Clear();
                }

                // Rerolls until an unused index that differs from the previous pick comes up.
                while (pastCityModules.Contains(temp) || temp == lastCityModule)
                {
                    temp = Random.Range(0, cityModules.Length);
                }

                pastCityModules.Add(temp);
                lastCityModule = temp;

                newModulePrefab = cityModules[temp];

                isDark = false;

                break;

            case (1):

                if (levelCount == 0)
                {
                    Achievements.Unlock("ACHIEVEMENT_ID_3", 100);
                }

                int temp1 = Random.Range(0, saloonModules.Length);

                if (pastSaloonModules.Count == saloonModules.Length)
                {
                    pastSaloonModules.Clear();
                }

                while (pastSaloonModules.Contains(temp1) || temp1 == lastSaloonModule)
                {
                    temp1 = Random.Range(0, saloonModules.Length);
                }

                pastSaloonModules.Add(temp1);
                lastSaloonModule = temp1;

                newModulePrefab = saloonModules[temp1];

                isDark = true;

                break;

            case (2):

                int temp2 = Random.Range(0, mineModules.Length);

                if (pastMineModules.Count == mineModules.Length)
                {
                    pastMineModules.Clear();
                }

                while (pastMineModules.Contains(temp2) || temp2 == lastMineModule)
                {
                    temp2 = Random.Range(0, mineModules.Length);
                }

                pastMineModules.Add(temp2);
                lastMineModule = temp2;

                newModulePrefab = mineModules[temp2];

                isDark = true;

                break;

            case (3):

                int temp3 = Random.Range(0, desertModules.Length);

                if (pastDesertModules.Count == desertModules.Length)
                {
                    pastDesertModules.Clear();
                }

                while (pastDesertModules.Contains(temp3) || temp3 == lastDesertModule)
                {
                    temp3 = Random.Range(0, desertModules.Length);
                }

                pastDesertModules.Add(temp3);
                lastDesertModule = temp3;

                newModulePrefab = desertModules[temp3];

                isDark = false;

                break;
            case (97):

                if (levelCount == 0)
                {
                    Achievements.Unlock("ACHIEVEMENT_ID_4", 100);
                }

                newModulePrefab = bankModules[Random.Range(0, bankModules.Length)];

                temporaryScenarioColor = 4;

                isDark = true;

                break;

            case (98):

                // lastModuleTheme is 0–3 here, by the condition of the duel roll. It indexes
                // duelModules, so the duel uses the setting and colours of the level before it.
                int last = lastModuleTheme;

                newModulePrefab = duelModules[last];

                temporaryScenarioColor = last;

                // Indices 1 and 2 match saloon and mine, which cases 1 and 2 also treat as dark.
                if (newModulePrefab == duelModules[1] || newModulePrefab == duelModules[2])
                {
                    isDark = true;
                }
                else
                {
                    isDark = false;
                }

                break;

            case (99):

                int temp4 = Random.Range(0, karmaModules.Length);

                // Karma levels always use colour index 3, whatever module is chosen.
                temporaryScenarioColor = 3;

                while (temp4 == lastKarmaModule)
                {
                    temp4 = Random.Range(0, karmaModules.Length);
                }

                lastKarmaModule = temp4;

                newModulePrefab = karmaModules[temp4];

                isDark = false;

                Achievements.Unlock("ACHIEVEMENT_ID_5",100);

                break;

            case (100):

                newModulePrefab = hubModule;

                temporaryScenarioColor = 0;

                isDark = false;

                break;
        }


        // All modules spawn at newModulePosition; the old one is removed by the DestroyModule
        // coroutine started earlier.
        Transform newLevel = Instantiate(newModulePrefab, newModulePosition, Quaternion.identity) as Transform;
        newLevel.name = newModulePrefab.name;

        firstTilePosition = newLevel.GetChild(1).position;

        lastModule = newLevel;

        // Only themes 0–3 are recorded, so the unlock below requires all four standard themes to
        // have been seen.
        if (!pastLevelThemes.Contains(newModuleTheme))
        {
            if (newModuleTheme == 0 || newModuleTheme == 1 || newModuleTheme == 2 || newModuleTheme == 3)
            {
                pastLevelThemes.Add(newModuleTheme);
            }

            if (pastLevelThemes.Count >= 4)
            {
                Achievements.Unlock("ACHIEVEMENT_ID_6",100);
            }
        }


        // Tested before the update below, so this fires on the level after a duel.
        if (lastModuleTheme == 98)
        {
            Achievements.Unlock("ACHIEVEMENT_ID_7",100);
        }


        // lastModuleTheme is updated only here, after every check that depends on the previous
        // level's theme.
        lastModuleTheme = newModuleTheme;

        // ChangeScenarioColor's coroutines read levelCount before their first yield, so they see
        // the value before the increment below.
        if (!tutorial)
        {
            ChangeScenarioColor(temporaryScenarioColor);
        }

        levelGate = newLevel.GetChild(0);

        // levelCount is still the previous value, so a count of 0 shows "Level 1"; the hub at -1
        // gets its own label instead.
        string gateMessage = LanguageDictionary.stringList["Level"] + " " + (levelCount + 1);

        if (levelCount == -1)
        {
            gateMessage = LanguageDictionary.stringList["Downtown"];
        }

        levelGate.GetChild(0).GetComponent<TextMesh>().text = gateMessage;

        // The hub moves levelCount from -1 to 0, so numbered levels begin after it.
        levelCount++;
        

        Debug.Log("<color=#FF00B8FF><b>NEW LEVEL: " + levelCount + " (" + newLevel.name + ")</b></color>");
    }

    public void StartTrouble()
    {
        // The animation is played on the text's parent, and Game runs a countdown starting at 3.
        troubleText.text = LanguageDictionary.stringList["DUEL"] + "!";
        troubleText.transform.parent.GetComponent<Animation>().Play();
        StartCoroutine(Game.manager.StartCountdown(3));

        Debug.Log("Trouble Time!");
    }

    /// <summary>
    /// Boxes and HUD elements turn white on dark themes and take CharDetails.darkUI on light ones.
    /// The colour and light fades run as separate coroutines.
    /// </summary>
    void ChangeScenarioColor(int themeColor = 0)
    {
        StartCoroutine(ChangeBackgroundColor(themeColor));
        StartCoroutine(ChangeLightIntensity(themeColor));

        if (isDark)
        {
            // Every karma child except the last is an Image; the last child is a Text and is
            // recoloured separately.
            for (int i = 0; i < boxKarma.childCount - 1; i++)
            {
                boxKarma.GetChild(i).GetComponent<Image>().color = Color.white;
            }
                
            boxKarma.GetChild(boxKarma.childCount - 1).GetComponent<Text>().color = Color.white;

            settingsSprite.color = Color.white;
            countrysideText.color = Color.white;
            rewardText.color = Color.white;
            moneyCounter.color = Color.white;
            pauseSprite.color = Color.white;
            tapText.color = Color.white;
            tapSprite.color = Color.white;
            countdown.color = Color.white;
            troubleText.color = Color.white;

            bgUI.color = bgUIcolors[1];

            // Dark themes suppress the eagle flight that OpenGates would otherwise start.
            isEagleAvailable = false;
        }
        else
        {
            Color temp = CharDetails.darkUI;

            for (int i = 0; i < boxKarma.childCount - 1; i++)
            {
                boxKarma.GetChild(i).GetComponent<Image>().color = temp;
            }

            boxKarma.GetChild(boxKarma.childCount - 1).GetComponent<Text>().color = temp;

            settingsSprite.color = temp;
            countrysideText.color = temp;
            rewardText.color = temp;
            moneyCounter.color = temp;
            pauseSprite.color = temp;
            tapText.color = temp;
            tapSprite.color = temp;
            countdown.color = temp;
            troubleText.color = temp;

            bgUI.color = bgUIcolors[0];

            isEagleAvailable = true;
        }
    }

    IEnumerator ChangeBackgroundColor(int themeColor = 0)
    {
        // Below 0, meaning the hub build, the colour snaps at once; otherwise it fades.
        if (levelCount < 0)
        {
            mainCamera.backgroundColor = backgroundColor[themeColor];
        }
        else
        {
            // The Lerp factor grows by 0.1 per second and Color.Lerp clamps it at 1. The fade
            // therefore reaches the target, at the latest once the factor hits 1, after about 10
            // seconds.
            while (mainCamera.backgroundColor != backgroundColor[themeColor])
            {
                backgroundChangeDelay += 0.1f * Time.deltaTime;
                mainCamera.backgroundColor = Color.Lerp(mainCamera.backgroundColor, backgroundColor[themeColor], backgroundChangeDelay);
                yield return 0;
            }
        }
        
        backgroundChangeDelay = 0;
    }

    IEnumerator ChangeLightIntensity(int themeColor = 0)
    {
        // The light also snaps when levelCount is 0, so the first level after the hub or tutorial
        // changes intensity instantly while its background still fades.
        if (levelCount <= 0)
        {
            mainLight.intensity = lightIntensity[themeColor];
        }
        else
        {
            // The factor grows by 0.5 per second, so Mathf.Lerp returns the exact target within 2
            // seconds and the float comparison ends the loop.
            while (mainLight.intensity != lightIntensity[themeColor])
            {
                lightChangeDelay += 0.5f * Time.deltaTime;
                mainLight.intensity = Mathf.Lerp(mainLight.intensity, lightIntensity[themeColor], lightChangeDelay);
                yield return 0;
            }
        }
        
        lightChangeDelay = 0;
    }

    public void OpenGatesEvent()
    {
        StartCoroutine(OpenGates());
    }
        
    /// <summary>
    /// After the half-second wait, the gate swaps its closed child (2) for its open child (1). The
    /// exit tiles then join freeTiles, so the player can step onto them.
    /// </summary>
    public IEnumerator OpenGates()
    {
        GameEvents.manager.ClearLevel();
       
        if (troubleTime)
        {
            troubleTime = false;
        }

        // The flight schedule advances even when a dark theme blocks the eagle, so a skipped
        // flight is not retried.
        if (levelCount == nextEagleFlight)
        {
            if (isEagleAvailable) StartCoroutine(Eagle.controller.Fly());
            nextEagleFlight += 3;
        }

        yield return new WaitForSeconds(.5f);

        levelGate.GetChild(2).gameObject.SetActive(false);
        levelGate.GetChild(1).gameObject.SetActive(true);

        // lastTile was cleared when the level was built, so only tiles registered during this
        // level are released.
        for (int i = 0; i < lastTile.Count; i++)
        {
            freeTiles.Add(lastTile[i].position);
        }
    }

    /// <summary>
    /// Waits in whole seconds, counting up to time. For example, time 3 gives three 1-second waits
    /// and time 2.5 also gives three, while time 0 destroys the module at once.
    /// </summary>
    IEnumerator DestroyModule(GameObject module, float time = 0)
    {
        float destroyTimer = 0;

        while(destroyTimer < time)
        {
            yield return new WaitForSeconds(1);
            destroyTimer++;
        }

        Destroy(module);
    }

    /// <summary>
    /// Negative values lower karma, but this method only ever activates icons.
    /// </summary>
    public void ChangeKarma(int value = 1)
    {
        karma += value;

        boxKarma.GetComponent<Animation>().Play();

        // Activates icons 0 to karma-1; karma 3 shows children 0, 1 and 2, and karma 0 or below
        // shows none.
        if (karma < 5)
        {
            for (int i = 0; i < karma; i++)
            {
                boxKarma.GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            // At 5 or more, the single-step icons are hidden and child 5 is shown on its own.
            for (int i = 0; i < boxKarma.childCount - 1; i++)
            {
                boxKarma.GetChild(i).gameObject.SetActive(false);
            }
                
            boxKarma.GetChild(5).gameObject.SetActive(true);
        }
    }

    void ClearKarma()
    {
        karma = 0;

        // Unlike the loop in ChangeKarma, this hides every child, including the last one.
        for (int i = 0; i < boxKarma.childCount; i++)
        {
            boxKarma.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// bloodType 0 spawns only pooled drops. Any other value also moves and plays the shared splash
    /// particles and spawns a pool instead. Both paths flash the spill object.
    /// </summary>
    public void DropBlood(Vector3 tile, int bloodType = 0)
    {
        Transform bloodPool;

        if (bloodType == 0)
        {
            bloodPool = objectPool.bloodDrops;
        }
        else
        {
            bloodSplash.position = tile;
            bloodSplash.GetChild(0).GetComponent<ParticleSystem>().Play();
            bloodPool = objectPool.bloodPool;
        }

        objectPool.request(bloodPool, tile, Vector3.zero);
        StartCoroutine(SpillBlood(tile));
    }

    /// <summary>
    /// The spill object is a single shared instance. It is shown for about 0.125 seconds, since 4 ×
    /// elapsed time reaches 0.5 after that long.
    /// </summary>
    public IEnumerator SpillBlood(Vector3 tile)
    {
        bloodSpillPrefab.gameObject.SetActive(true);
        bloodSpillPrefab.localPosition = tile;

        float delay = 0;

        while (delay < 0.5f)
        {
            yield return 0;
            delay += 4 * Time.deltaTime;
        }

        bloodSpillPrefab.gameObject.SetActive(false);
    }


    /// <summary>
    /// Gives at most one loot item per exact tile position, at a 1-in-chance rate: 3 gives a 1-in-3
    /// drop and 1 always drops.
    /// </summary>
    public void DropLoot(Vector3 lootTile, int lootType = 0, int chance = 3)
    {
        bool dropLoot = true;
        
        // Exact Vector3 equality with items already in lootInScene blocks the drop.
        for (int i = 0; i < lootInScene.Count; i++)
        {
            if (lootInScene[i].position == lootTile)
            {
                dropLoot = false;
            }
        }

        if (dropLoot)
        {
            // Random.Range(0, chance) excludes chance, so only 0 of the chance equally likely
            // values drops loot.
            int drop = Random.Range(0, chance);

            if (drop == 0)
            {
                Transform temp = objectPool.request(objectPool.loot[lootType], lootTile, Vector3.zero);
                temp.name = objectPool.loot[lootType].name;
                temp.position = lootTile;
                lootInScene.Add(temp);
            }
        }
        
    }

    public bool isTileFree(Vector3 tilePosition, bool isNPC = false)
    {
        bool isLastTile = false;

        // Checking if tile is one of the last tiles
        for (int i = 0; i < lastTile.Count; i++)
        {
            // Exit tiles are marked here so NPCs never claim them, even after OpenGates adds them
            // to freeTiles.
            if (lastTile[i].position == tilePosition)
            {
                isLastTile = true;
            }
        }


        // Used for the player - Is that tile trully free?
        if (!isNPC)
        {
            // The player needs only membership in freeTiles, so exit tiles become reachable only
            // once OpenGates has run.
            if (freeTiles.Contains(tilePosition))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        // Used for the NPCs - Does that tile belong to the player?

        if (freeTiles.Contains(tilePosition) && Player.controller.currentPlayerTile != tilePosition && firstTilePosition != tilePosition && !isLastTile)
        {
            // An NPC tile must be free and must not be the player's current tile, the module's
            // first tile or an exit tile.
            return true;
        }

        return false;
    }
}
