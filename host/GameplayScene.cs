// The scene "gameplay" (build index 0), made in code as the Unity editor's scene would hold it:
// every object that the scripts' fields point at, the prefabs under an inactive holder, the level
// modules and the UI. Art and sound are blank placeholders: Sprites and AudioSources with names only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameplayScene
{
    // Every sound that src/ and CharDetails name.
    static readonly string[] sounds =
    {
        "alert", "bearTrap", "bomb", "box", "bucket", "cactus", "coins", "death", "death01", "duelTheme", "eagle",
        "enemyPistol", "horse", "horseSnort", "kick", "knife", "knifeSwing", "manHit", "mexicanFall",
        "mexicanSecondChance", "pageTurn", "pianoFall", "pistol03", "pistol04", "pistol05", "recharge", "ricochet",
        "ricochet03", "ricochetBladeMelee", "saloonTheme", "scared", "snakeAttack", "snakeRattle", "stab", "wDeath01",
        "wScared", "woodHit",
    };

    /// <summary>
    /// Set in Build before any prefab or module is made. Module, Enemy, Civilian, Animal and Prop
    /// all parent their objects to it, so they must run only after that assignment.
    /// </summary>
    static Transform prefabs;

    /// <summary>
    /// Only registers Build under build index 0 and the name "gameplay"; nothing is made until
    /// Build itself is called.
    /// </summary>
    public static void Register() { SceneManager.Register(0, "gameplay", Build); }

    public static void Build()
    {
        // Managers are made first, then the hero, the UI, the inactive prefab holder and finally
        // the modules. Later steps read fields set by earlier ones; for example, Module needs
        // prefabs.
        Make("language").AddComponent<SetLanguage>();
        Make("gameEvents").AddComponent<GameEvents>();
        Transform audio = Make("audio").AddComponent<Audio>().transform;
        // Null entries in the CharDetails lists are dropped, and Distinct keeps a name that
        // appears in more than one list from getting a second object.
        foreach (string sound in sounds.Concat(CharDetails.attackSound).Concat(CharDetails.hitSound).Concat(CharDetails.ricochetSound).Where(s => s != null).Distinct())
            Make(sound, audio).AddComponent<AudioSource>();
        ObjectPool pool = Make("objectPool").AddComponent<ObjectPool>();
        Level level = Make("level").AddComponent<Level>();
        Game game = Make("game").AddComponent<Game>();
        MainUI mainUI = Make("mainUI").AddComponent<MainUI>();
        Stats stats = Make("stats").AddComponent<Stats>();
        Quests quests = Make("quests").AddComponent<Quests>();
        // Layers are raw numbers. The hero uses 8, enemies 9, civilians 20 and animals 15; props
        // and placed objects use the numbers passed to Make or Target.
        GameObject hero = Make("player", layer: 8);
        Player player = hero.AddComponent<Player>();
        Eagle eagle = Make("eagle").AddComponent<Eagle>();
        // The eagle's mesh sits offset from the eagle by (6, 4, 0).
        Make("mesh", eagle.transform).transform.localPosition = new Vector3(6, 4, 0);
        Make("tutorial").AddComponent<Tutorial>();
        Make("iap").AddComponent<IAPmanager>();
        GameObject characters = Make("characters");
        SelectCharacter selectCharacter = characters.AddComponent<SelectCharacter>();
        characters.AddComponent<Bank>();
        PurchaseChar purchaseChar = characters.AddComponent<PurchaseChar>();
        GameObject cameraObject = Make("camera");
        // The camera stands 9 up and 6 back. Pitched 50 degrees about x, it looks down and
        // forward, toward the area around the origin.
        cameraObject.transform.localPosition = new Vector3(0, 9, -6);
        cameraObject.transform.localRotation = Quaternion.Euler(50, 0, 0);
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animation>();
        cameraObject.AddComponent<CameraController>();
        // Level and Player both point at this camera: Level holds the Camera component and Player
        // its transform.
        level.mainCamera = camera;
        level.mainLight = Make("light").AddComponent<Light>();
        level.cameraGradient = cameraObject.AddComponent<GradientBackground>();

        // The hero: mesh, bangs, hold sign with the shot line (a child per tile of the longest range plus one).
        Transform mesh = Make("mesh", hero.transform).transform;
        Transform bang = Make("bang", hero.transform).transform;
        // Three inactive bang children, one for each of the three bang sprites given to the player
        // below.
        for (int i = 0; i < 3; i++) Make("bang" + i, bang, active: false).AddComponent<SpriteRenderer>();
        Transform holdSign = Make("holdSign", hero.transform, active: false).transform;
        Transform shotLine = Make("shotLine", holdSign).transform;
        // For example, if the longest weaponRange were 6, shot0 through shot6 would be made: seven
        // inactive children.
        for (int i = 0; i <= CharDetails.weaponRange.Max(); i++) Make("shot" + i, shotLine, active: false);
        player.mainCamera = cameraObject.transform;
        player.gunFire = Make("gunFire", hero.transform).AddComponent<Animation>();
        player.bangSprites = Sprites("bang", 3);
        // Two bullet objects at the root, both inactive.
        player.bullet = new[] { Make("bullet0", active: false).transform, Make("bullet1", active: false).transform };
        // Effects are root objects, not prefabs. The number says how many particle children each
        // gets: explosion gets explosion0 and explosion1.
        player.explosion = Effect("explosion", 2);
        player.sparks = Effect("sparks", 1);
        player.rocks = Effect("rocks", 1);
        player.boxCrash = Make("boxCrash").transform;
        // Unlike the objects Effect makes, boxCrash carries its particle system itself and has no
        // children.
        player.boxCrash.gameObject.AddComponent<ParticleSystem>();
        player.cactusCrash = Effect("cactusCrash", 1);
        level.bloodSplash = Effect("bloodSplash", 1);
        level.bloodSpillPrefab = Make("bloodSpill", active: false).transform;

        // The UI needs only the components made so far, so it comes before the prefab holder
        // exists.
        BuildUI(level, game, mainUI, stats, quests, player, selectCharacter, purchaseChar);

        // The holder is inactive, so everything under it has activeInHierarchy false. Prefabs and
        // modules stay out of play, and Commands.Shown skips them.
        prefabs = Make("prefabs", active: false).transform;
        // One model per character name, in the same order, so charModels[i] belongs to
        // CharDetails.name[i].
        player.charModels = CharDetails.name.Select(n => Model(n, prefabs)).ToArray();
        GameObject tomahawk = Make("tomahawk", prefabs);
        tomahawk.AddComponent<Animation>();
        Make("tomahawkMesh", tomahawk.transform);
        player.tomahawkPrefab = tomahawk.transform;

        // Each pool list holds one prefab. The number is that kind's weaponRange, from 1 for the
        // melee enemy to 6 for the dueller.
        pool.meeleeEnemies = new[] { Enemy("meeleeEnemy", 1) };
        pool.singleWeaponEnemies = new[] { Enemy("pistolEnemy", 4) };
        pool.dualWeaponsEnemies = new[] { Enemy("dualWeaponsEnemy", 4) };
        pool.shotgunEnemies = new[] { Enemy("shotgunEnemy", 3) };
        pool.police = new[] { Enemy("police", 4) };
        // Only the police prefab's Enemy gets the police flag.
        pool.police[0].GetComponent<Enemy>().police = true;
        pool.duellers = new[] { Enemy("dueller", 6) };
        // Only the second civilian is marked female.
        pool.civilians = new[] { Civilian("civilian01", false), Civilian("civilian02", true) };
        // Two bankers, indexed 0 and 1, the two values Spawn can give bankerNumber.
        pool.bankers = new[] { Civilian("banker01", false), Civilian("banker02", false) };
        // The order coyote, chicken, rat matches the animalNumber values 0, 1 and 2 that Spawn
        // sets for y, q and a.
        pool.animals = new[] { Animal("coyote", true), Animal("chicken", false), Animal("rat", false) };
        GameObject bearTrap = Make("bearTrap", prefabs, 17);
        Make("jaws", bearTrap.transform).AddComponent<Animator>();
        // The bear trap's Animator is on its jaws child, while Trap sits on the trap itself.
        bearTrap.AddComponent<Trap>().bearTrap = true;
        pool.traps = new[] { bearTrap.transform };
        pool.loot = new[] { Make("lootBag", prefabs).transform, Make("lootCoin", prefabs).transform };
        // Child 0 of the piano is pianoMesh, the first part Prop made, and it gets the Animator.
        pool.piano = Prop("piano", 19, "pianoMesh").transform;
        pool.piano.GetChild(0).gameObject.AddComponent<Animator>();
        pool.piano.gameObject.AddComponent<Piano>();
        // Prop keeps only its first part active, so the tnt starts as the barrel with remains and
        // fire hidden; box and cactus likewise start whole.
        pool.tnt = Prop("tnt", 13, "barrel", "remains", "fire").transform;
        pool.box = Prop("box", 18, "whole", "broken").transform;
        pool.cactus = Prop("cactus", 10, "whole", "broken01", "broken02", "broken03").transform;
        // The chest's Animator is on its mesh child; GoldChest is on the chest itself.
        GameObject chest = Make("goldChest", prefabs);
        Make("chestMesh", chest.transform).AddComponent<Animator>();
        chest.AddComponent<GoldChest>();
        pool.goldChest = chest.transform;
        pool.bullet = Make("bullet", prefabs).transform;
        pool.bloodDrops = Make("bloodDrops", prefabs).transform;
        pool.bloodPool = Make("bloodPool", prefabs).transform;

        // Modules come last because they are made under prefabs and stored in level's fields.
        BuildModules(level);
    }

    static void BuildUI(Level level, Game game, MainUI mainUI, Stats stats, Quests quests, Player player, SelectCharacter selectCharacter, PurchaseChar purchaseChar)
    {
        // Every panel below is a child of this root canvas object.
        Transform canvas = Make("canvas").transform;
        level.bgUI = Make("bgUI", canvas).AddComponent<Image>();
        // Two UI background colors and two alert colors. backgroundColor and lightIntensity hold
        // five entries each.
        level.bgUIcolors = new[] { new Color(1, 0.9f, 0.7f), new Color(0.2f, 0.15f, 0.1f) };
        level.alertColors = new[] { Color.white, Color.red };
        level.backgroundColor = new[] { new Color(0.95f, 0.8f, 0.55f), new Color(0.25f, 0.15f, 0.1f), new Color(0.2f, 0.2f, 0.25f), new Color(1, 0.7f, 0.4f), new Color(0.3f, 0.3f, 0.2f) };
        level.lightIntensity = new[] { 1.2f, 0.6f, 0.5f, 1.4f, 0.7f };
        // The menus background and darkBG start hidden.
        game.bgMenus = Make("bgMenus", canvas, active: false);
        game.bgMenus.AddComponent<Image>();
        mainUI.darkBG = Make("darkBG", canvas, active: false);

        // Menu
        GameObject menu = Make("menu", canvas);
        mainUI.panelMenu = menu;
        level.tapText = Label("tapText", menu.transform, "TAP TO START", true);
        level.tapSprite = Make("tapSprite", menu.transform).AddComponent<Image>();
        // These lambdas read MainUI.manager at click time rather than the mainUI made here, so
        // they depend on that static being set by then.
        Button("btStart", menu.transform, () => MainUI.manager.StartGame(), "START");
        level.settingsSprite = Button("btSettings", menu.transform, () => MainUI.manager.SwitchSettings(), "SETTINGS").GetComponent<Image>();
        GameObject shop = Make("shop", canvas, active: false);
        // The shop button shows the shop by activating it directly; the lambda captures the shop
        // object made above.
        GameObject btShop = Button("btShop", menu.transform, () => shop.SetActive(true));
        SwitchSprite blink = btShop.AddComponent<SwitchSprite>();
        blink.sprites = Sprites("shop", 2);
        // The image starts on the first blink sprite, shop0.
        btShop.GetComponent<Image>().sprite = blink.sprites[0];
        level.countrysideText = Label("countrysideText", menu.transform, "");

        // Characters: a button each, its check, and the buy buttons
        selectCharacter.characterChecks = new GameObject[IAPmanager.characters.Length];
        for (int i = 0; i < IAPmanager.characters.Length; i++)
        {
            // Copying i gives each lambda its own index. If i itself were captured, every button
            // would see the loop's final value.
            int n = i;
            GameObject button = Button("char" + n, shop.transform, () => SelectCharacter.manager.SelectThis(n), CharDetails.name[n]);
            // Each check is a hidden child of its character button, stored at the same index n.
            selectCharacter.characterChecks[n] = Make("check" + n, button.transform, active: false);
        }
        // The money box starts hidden and holds an empty price label.
        purchaseChar.boxMoney = Make("boxMoney", shop.transform, active: false).transform;
        Label("priceText", purchaseChar.boxMoney, "");
        Button("btBuy", shop.transform, () => purchaseChar.Purchase());
        Button("btBuyMoney", shop.transform, () => IAPmanager.instance.PurchaseCharacter());
        Button("btRestore", shop.transform, () => IAPmanager.instance.RestorePurchases());
        // Closing goes through the btDisable script on the button itself, which is passed the
        // shop.
        Button<btDisable>("btCloseShop", shop.transform, b => b.Disable(shop));

        // HUD
        GameObject hud = Make("hud", canvas, active: false);
        // One HUD object serves both MainUI and Game.
        mainUI.panelHUD = game.panelHUD = hud;
        GameObject moneyBox = Make("moneyBox", hud.transform);
        moneyBox.AddComponent<Animation>();
        stats.moneyBox = moneyBox;
        // Stats and Level share this single money label, which starts at "$0".
        stats.moneyCounter = level.moneyCounter = Label("moneyCounter", moneyBox.transform, "$0");
        GameObject karma = Make("boxKarma", hud.transform);
        karma.AddComponent<Animation>();
        // Five karma images, all hidden at start.
        for (int i = 0; i < 5; i++) Make("karma" + i, karma.transform, active: false).AddComponent<Image>();
        // Label leaves its object active, so the WANTED! text is hidden right after it is made.
        Label("wanted", karma.transform, "WANTED!", true).gameObject.SetActive(false);
        level.boxKarma = karma.transform;
        // WeaponRange is added to an empty, untranslated label.
        Label("weaponRange", hud.transform, "").gameObject.AddComponent<WeaponRange>();
        game.btPause = Button("btPause", hud.transform, () => Game.manager.PauseResume());
        level.pauseSprite = game.btPause.GetComponent<Image>();
        // The bullet mode label "Standard bullet" is not translated.
        Button<btBullet>("btBullet", hud.transform, b => b.SwitchBulletMode(), "Standard bullet", false);
        // Three life icons, each with its own Animation.
        player.lifeIcon = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            player.lifeIcon[i] = Make("life" + i, hud.transform);
            player.lifeIcon[i].AddComponent<Animation>();
        }
        level.levelBox = Make("levelBox", hud.transform);
        level.levelBox.AddComponent<Animation>();
        level.levelCounter = Label("levelCounter", level.levelBox.transform, "");
        level.rewardText = Label("rewardText", hud.transform, "");
        GameObject troubleBox = Make("troubleBox", hud.transform);
        troubleBox.AddComponent<Animation>();
        level.troubleText = Label("troubleText", troubleBox.transform, "");
        game.countdown = Make("countdown", canvas, active: false);
        level.countdown = game.countdown.AddComponent<Text>();
        game.countdown.AddComponent<Animation>();

        // Pause
        game.panelPause = Make("pause", canvas, active: false);
        Button("btResume", game.panelPause.transform, () => Game.manager.PauseResume());
        Button("btPauseMenu", game.panelPause.transform, () => MainUI.manager.GoToMenu(0));
        Button<btRestart>("btPauseRestart", game.panelPause.transform, b => b.Restart());

        // Quests and stats, on the papers
        GameObject papers = Make("papers", canvas);
        papers.AddComponent<Animation>();
        mainUI.papers = papers.transform;
        GameObject questsPanel = Make("quests", papers.transform, active: false);
        questsPanel.AddComponent<Animation>();
        mainUI.panelQuests = game.panelQuests = questsPanel;
        quests.questColor = new[] { Color.white, Color.yellow };
        quests.questSprite = Sprites("quest", 2);
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Make("quest" + i, questsPanel.transform);
            // Unlike statsDescription below, these quest arrays are filled by index and not
            // created here, so Quests must already hold arrays of at least three entries.
            quests.questContainers[i] = row;
            quests.questBg[i] = row.AddComponent<Image>();
            quests.questTitle[i] = Label("questTitle" + i, row.transform, "");
            quests.progressText[i] = Label("questProgress" + i, row.transform, "");
            quests.questRewardValue[i] = Label("questReward" + i, row.transform, "");
            quests.questRewardValue[i].gameObject.AddComponent<Animation>();
            // Each row's trace starts hidden.
            quests.trace[i] = Make("trace" + i, row.transform, active: false);
            quests.progressBar[i] = Make("bar" + i, row.transform).AddComponent<RectTransform>();
        }
        // Every video button gets the same ShowVideo click. This one differs from the double-gold,
        // revive and chest buttons only in the flag set on it.
        VideoButton("btNewQuests", questsPanel.transform, "NEW QUESTS!!!").newQuests = true;
        GameObject statsPanel = Make("stats", papers.transform, active: false);
        statsPanel.AddComponent<Animation>();
        mainUI.panelStats = game.panelStats = statsPanel;
        stats.mugshot = Make("mugshot", statsPanel.transform).AddComponent<Image>();
        // One mugshot sprite per character name: mugshot0, mugshot1 and so on.
        stats.characterMugshots = Sprites("mugshot", CharDetails.name.Length);
        stats.charName = Label("charName", statsPanel.transform, "");
        stats.levelTitle = Label("levelTitle", statsPanel.transform, "");
        // Slot 0 is the level line, and slots 1 to 3 are filled after the best-level labels.
        stats.statsDescription = new Text[4];
        stats.statsDescription[0] = Label("statsLevel", statsPanel.transform, "");
        stats.bestLevelTitle = Label("bestLevelTitle", statsPanel.transform, "");
        stats.bestLevelText = Label("bestLevelText", statsPanel.transform, "");
        for (int i = 1; i < 4; i++) stats.statsDescription[i] = Label("statsDescription" + i, statsPanel.transform, "");
        stats.statsNote = Label("statsNote", statsPanel.transform, "");
        VideoButton("btDoubleGold", statsPanel.transform, "DOUBLE GOLD!!!").doubleGold = true;

        // Game over
        game.panelGameOver = Make("gameOver", canvas, active: false);
        Label("gameOverTitle", game.panelGameOver.transform, "GAME OVER", true);
        Button("btSwitch", game.panelGameOver.transform, () => MainUI.manager.SwitchQuestAndStats(), "QUESTS");
        Button<btRestart>("btRestart", game.panelGameOver.transform, b => b.Restart());
        Button("btMenu", game.panelGameOver.transform, () => MainUI.manager.GoToMenu(0));
        // The btReplay script is added to the returned button after its ShowReplay listener is
        // set.
        Button("btReplay", game.panelGameOver.transform, () => MainUI.manager.ShowReplay()).AddComponent<btReplay>();

        // Second chance: timer bar, life symbols, small and big revive buttons for video and gold
        game.secondChance = Make("secondChance", canvas, active: false);
        Transform secondChance = game.secondChance.transform;
        game.secondChanceTimer = Make("timer", secondChance).AddComponent<RectTransform>();
        game.secondChanceTimer.sizeDelta = new Vector2(400, 40);
        game.lifeSymbols = Make("lifeSymbols", secondChance).transform;
        Make("twoLives", game.lifeSymbols);
        Make("threeLives", game.lifeSymbols);
        Label("reviveTitle", secondChance, "REVIVE", true);
        btShowVideo videoRevive = VideoButton("btVideoRevive", secondChance, "WATCH!");
        btShowVideo videoReviveBig = VideoButton("btVideoReviveBig", secondChance, "WATCH!");
        // Assignment runs right to left: only the big button gets isBigButton, and both get
        // revive.
        videoRevive.revive = videoReviveBig.revive = videoReviveBig.isBigButton = true;
        // The big video button starts hidden, and the small one keeps a reference to it.
        videoReviveBig.gameObject.SetActive(false);
        videoRevive.bigButton = videoReviveBig.gameObject;
        // The big gold button is made first so it can be handed to the small one; the big one
        // itself gets null.
        GameObject goldReviveBig = GoldButton("btGoldReviveBig", secondChance, true, null);
        goldReviveBig.SetActive(false);
        GoldButton("btGoldRevive", secondChance, false, goldReviveBig);

        // Gold chest window
        game.panelChest = Make("chest", canvas, active: false);
        Label("chestText", game.panelChest.transform, "Watch a video to open the gold chest!", true);
        VideoButton("btChestVideo", game.panelChest.transform, "WATCH!").goldChest = true;
        Button<btDisable>("btCloseChest", game.panelChest.transform, b => b.Disable(game.panelChest));

        // Settings
        GameObject settings = Make("settings", canvas);
        settings.AddComponent<Animation>();
        mainUI.panelSettings = settings;
        Label("settingsTitle", settings.transform, "SETTINGS", true);
        // GetChild(0) is the label Button made, which exists because a label text was given.
        mainUI.shadowsText = Button("btShadows", settings.transform, () => MainUI.manager.SwitchQuality(), "DISABLE\nSHADOWS", false).transform.GetChild(0).GetComponent<Text>();
        stSound sound = Button<stSound>("btSound", settings.transform, b => b.SoundSwitch(), "DISABLE\nAUDIO", false);
        // stSound works on the button's own Image, with the two sprites sound0 and sound1, and on
        // its label child.
        sound.OnOffImage = sound.GetComponent<Image>();
        sound.OnOffSprites = Sprites("sound", 2);
        sound.audioText = sound.transform.GetChild(0).GetComponent<Text>();
        Button("btReset", settings.transform, () => MainUI.manager.Reset());
        Button("btMoney", settings.transform, () => MainUI.manager.Money());
        Button("btAchievements", settings.transform, () => MainUI.manager.LoadAchievements());
        Button("btLeaderboards", settings.transform, () => MainUI.manager.LoadLeaderboards());
        Button("btRecord", settings.transform, () => MainUI.manager.StartRecording());
        Button("btPauseRecording", settings.transform, () => MainUI.manager.PauseRecording());
        Button("btStopRecording", settings.transform, () => MainUI.manager.StopRecording());
        Label("createdBy", settings.transform, "CREATED BY:", true);
        // The two developer buttons differ only in the index passed to SetDev: 0 and 1.
        Button<SetDeveloper>("btEvbetec", settings.transform, b => b.SetDev(0), "Evbetec");
        Button<SetDeveloper>("btTorverel", settings.transform, b => b.SetDev(1), "Torverel");
        Button("btLink", settings.transform, () => MainUI.manager.OpenURL("http://www.example.com/western"));
        Button("btCloseSettings", settings.transform, () => MainUI.manager.SwitchSettings());

        // Gift and chest rewards
        mainUI.giftReward = Make("giftReward", canvas);
        mainUI.giftReward.AddComponent<Animation>();
        mainUI.giftRewardText = Label("giftRewardText", mainUI.giftReward.transform, "");
    }

    // Level modules: child 0 the gate (label, open, closed), child 1 the first tile, then the tiles and
    // what stands on them, from map rows (z = 0 first, x = -2..2). Legend:
    // S first tile, E exit, # no tile; spawns: p pistol, m melee, d dual weapons, g shotgun, P police,
    // D dueller, c civilian, k banker, x cactus, b box, t tnt, l loot, T bear trap, C gold chest,
    // y coyote, q chicken, a rat, o piano; placed: w well, r rock, s safe, h horse (kick tile behind),
    // n snake (bite tile behind, no tile of its own), v dancer (no tile), e demo character, G gift safe
    // (gift trigger behind), J journal, $ purchase trigger, X tutorial target, 1-9 tutorial arrows.
    static void BuildModules(Level level)
    {
        // Exit flags go to the E cells in row order: the left exit gets "city", the middle gets ""
        // and no theme, and the right gets "character".
        level.hubModule = Module("Downtown", new[] { "..S..", "..1..", ".....", "G...J", "...$.", "E.E.E" }, "city", "", "character");
        // Each tutorial module passes one empty flag, so every exit in it has all theme flags
        // false.
        level.tutorialModules = new[]
        {
            Module("tutorial01", new[] { "#.S.#", "#21.#", "#3..#", "#.E.#" }, ""),
            Module("tutorial02", new[] { "#.S.#", "#...#", "#.X.#", "#...#", "#.X.#", "#.E.#" }, ""),
            Module("tutorial03", new[] { "#.S.#", "#...#", "#...#", "#...#", "#.p.#", "#.E.#" }, ""),
        };
        // The text hangs one unit up and one forward inside the first tutorial module.
        Transform text = Make("tutorialText", level.tutorialModules[0]).transform;
        text.localPosition = new Vector3(0, 1, 1);
        text.gameObject.AddComponent<TextMesh>().text = "SWIPE TO MOVE";
        // The renderer starts disabled, so Commands.Screen does not print this text until it is
        // enabled.
        text.gameObject.AddComponent<MeshRenderer>().enabled = false;
        text.gameObject.AddComponent<TutorialText>();
        text.gameObject.AddComponent<TranslateText>().isTextMesh = true;
        // The three exits take the flags in turn: in city01 the left goes to saloon, the middle to
        // bank, and the right gets none.
        level.cityModules = new[]
        {
            Module("city01", new[] { "w.S.e", ".T..C", "..l..", "h.t.c", "x.c.b", ".p.m.", "E.E.E" }, "saloon", "bank", ""),
            Module("city02", new[] { "..S..", "x...b", ".c.c.", "..l..", ".m.p.", "E.E.E" }, "desert", "city,saloon", ""),
        };
        level.saloonModules = new[]
        {
            Module("saloon01", new[] { "..S..", "..e..", "v.o.v", ".....", ".d.g.", "E.E.E" }, "mine", "city", ""),
            Module("saloon02", new[] { "..S..", "v...v", "..o..", ".d...", "E.E.E" }, "mine,desert", "saloon", ""),
        };
        level.mineModules = new[]
        {
            Module("mine01", new[] { "..S..", "r....", "..t.n", "a....", "..p..", "E.E.E" }, "desert", "city,desert", ""),
            Module("mine02", new[] { "..S..", "...r.", "a.t..", "..m..", "E.E.E" }, "city", "mine", ""),
        };
        level.desertModules = new[]
        {
            Module("desert01", new[] { "..S..", "x...y", "..q..", "x.p..", "E.E.E" }, "city", "bank", ""),
            Module("desert02", new[] { "..S..", ".x.x.", "y....", "...m.", "E.E.E" }, "saloon", "desert", ""),
        };
        level.bankModules = new[] { Module("bank01", new[] { "..S..", "k...k", "..s..", ".p.p.", "E.E.E" }, "desert", "city", "") };
        // Karma modules, like the tutorials and duels, pass one empty flag for all their exits.
        level.karmaModules = new[]
        {
            Module("karma01", new[] { "..S..", ".....", ".P.P.", "..p..", "E.E.E" }, ""),
            Module("karma02", new[] { "..S..", ".P...", "...P.", ".p...", "E.E.E" }, ""),
        };
        // The four duel modules share one map: a dueller straight ahead of the start, one row
        // before the exits.
        level.duelModules = new[] { "duelCity", "duelSaloon", "duelMine", "duelDesert" }
            .Select(n => Module(n, new[] { "..S..", ".....", ".....", "..D..", "E.E.E" }, "")).ToArray();
    }

    static Transform Module(string name, string[] rows, params string[] exits)
    {
        // Made under prefabs, the module is inactive in the hierarchy where it is built.
        Transform module = Make(name, prefabs).transform;
        // The gate stands one row past the last map row, at x 0. Being made first makes it child
        // 0.
        Transform gate = Make("gate", module, x: 0, z: rows.Length).transform;
        Make("label", gate).AddComponent<TextMesh>();
        Make("open", gate, active: false);
        Make("closed", gate);
        // FindIndex gives -1 when no row holds 'S', and rows[-1] then throws, so every map needs
        // an S. Only the first S gets the first tile; the loop skips every S.
        int start = Array.FindIndex(rows, r => r.Contains('S'));
        // Column index minus 2 gives x, so "..S.." puts the first tile at x 0, z 0. Made second,
        // it becomes child 1.
        Tile(module, rows[start].IndexOf('S') - 2, start).firstTile = true;
        var arrows = new SortedDictionary<char, TutorialArrow>();
        // exit counts the E cells seen so far. bankers counts every spawn cell, not only bankers.
        int exit = 0, bankers = 0;
        for (int z = 0; z < rows.Length; z++)
        {
            // x from -2 to 2 reads string indices 0 to 4, so every row needs at least five
            // characters.
            for (int x = -2; x <= 2; x++)
            {
                char c = rows[z][x + 2];
                // Every cell except S (made above), #, n and v gets a tile, so spawns, placed
                // objects, arrows and exits all stand on one.
                if ("S#nv".IndexOf(c) < 0)
                {
                    TileStatus tile = Tile(module, x, z);
                    // Only a gold chest cell blocks its tile.
                    tile.blockedTile = c == 'C';
                    if (c == 'E')
                    {
                        tile.lastTile = true;
                        // The modulo cycles the flags. With one flag, every E cell gets it; with
                        // three flags and three E cells, they go left to right, row by row.
                        Exit(tile.gameObject, exits[exit++ % exits.Length]);
                    }
                }
                if (char.IsDigit(c))
                {
                    // Only arrow 1 starts active; each arrow is a child of the module at its own
                    // cell.
                    GameObject arrow = Make("arrow" + c, module, active: c == '1', x: x, z: z);
                    // The SortedDictionary keys arrows by digit, so they chain in digit order
                    // wherever they stand: tutorial01 has 2 left of 1 and still chains 1, 2, 3. A
                    // repeated digit replaces the earlier entry, and that arrow stays out of the
                    // chain.
                    arrows[c] = arrow.AddComponent<TutorialArrow>();
                }
                else if ("pmdgPDcktxbTlCyqao".IndexOf(c) >= 0) Spawn(module, c, x, z, bankers++);
                else if (c != '.' && c != 'E' && c != 'S' && c != '#') Place(module, c, x, z);
            }
        }
        // With no digits the chain is empty and the loop does nothing.
        TutorialArrow[] chain = arrows.Values.ToArray();
        for (int i = 0; i < chain.Length; i++)
        {
            // The last arrow gets both lastArrow and openLevelGates.
            if (i + 1 < chain.Length) chain[i].nextArrow = chain[i + 1].gameObject;
            else chain[i].lastArrow = chain[i].openLevelGates = true;
        }
        return module;
    }

    // An exit whose flags choose the next module's theme.
    public static LastTile Exit(GameObject tile, string flags)
    {
        LastTile lastTile = tile.AddComponent<LastTile>();
        // Flags are matched as substrings, so "city,saloon" sets both newCity and newSaloon, and
        // "" sets none.
        lastTile.newCity = flags.Contains("city");
        lastTile.newSaloon = flags.Contains("saloon");
        lastTile.newMine = flags.Contains("mine");
        lastTile.newDesert = flags.Contains("desert");
        lastTile.newBank = flags.Contains("bank");
        lastTile.newCharacterLevel = flags.Contains("character");
        return lastTile;
    }

    static TileStatus Tile(Transform module, int x, int z)
    {
        return Make("tile", module, x: x, z: z).AddComponent<TileStatus>();
    }

    static void Spawn(Transform module, char c, int x, int z, int count)
    {
        GameObject spot = Make("spawn", module, x: x, z: z);
        // Turned 180 degrees about y, the spawn faces toward lower z, where the start row lies in
        // these maps.
        spot.transform.localRotation = Quaternion.Euler(0, 180, 0);
        Spawn spawn = spot.AddComponent<Spawn>();
        // Every letter in Module's spawn string has a case here.
        switch (c)
        {
            case 'p': spawn.singleWeaponEnemy = true; break;
            case 'm': spawn.meeleeEnemy = true; break;
            case 'd': spawn.dualWeaponsEnemy = true; break;
            case 'g': spawn.shotgunEnemy = true; break;
            case 'P': spawn.police = true; break;
            // The dueller also gets onlyAttack.
            case 'D': spawn.dueller = spawn.onlyAttack = true; break;
            case 'c': spawn.civilian = true; break;
            // count % 2 gives 0 or 1 from the spawn cells before this one. In bank01 the two k
            // cells are that map's first two spawns, so they get 0 and 1.
            case 'k': spawn.banker = true; spawn.bankerNumber = count % 2; break;
            case 'x': spawn.cactus = true; break;
            case 'b': spawn.box = true; break;
            case 't': spawn.tnt = true; break;
            case 'l': spawn.loot = true; break;
            case 'T': spawn.trap = true; break;
            case 'C': spawn.goldChest = true; break;
            case 'y': spawn.animal = true; spawn.animalNumber = 0; break;
            case 'q': spawn.animal = true; spawn.animalNumber = 1; break;
            case 'a': spawn.animal = true; spawn.animalNumber = 2; break;
            case 'o': spawn.piano = true; break;
        }
    }

    static void Place(Transform module, char c, int x, int z)
    {
        switch (c)
        {
            case 'w':
                Target(module, "well", 11, x, z).AddComponent<Animator>();
                break;
            case 'r':
                Target(module, "rock", 11, x, z);
                break;
            case 's':
                Target(module, "safe", 11, x, z);
                break;
            case 'h':
                GameObject horse = Target(module, "horse", 12, x, z);
                Make("horseMesh", horse.transform).AddComponent<Animator>();
                // kickTile is a child of the horse, one unit toward lower z in its local space. It
                // shares the horse's layer 12 and carries the Trap.
                Make("kickTile", horse.transform, 12, z: -1).AddComponent<Trap>();
                break;
            case 'n':
                // The snake is not a Target and has no tile of its own, since Module skips n. Its
                // bite tile sits one unit toward lower z.
                GameObject snake = Make("snake", module, x: x, z: z);
                Make("model", Make("snakeMesh", snake.transform).transform).AddComponent<Animator>();
                Make("biteTile", snake.transform, 22, z: -1).AddComponent<Trap>();
                break;
            case 'v':
                // The dancer has no tile and no BusyTile.
                GameObject dancer = Make("dancer", module, x: x, z: z);
                Make("dancerMesh", dancer.transform).AddComponent<Animator>();
                dancer.AddComponent<Dancer>();
                break;
            case 'e':
                GameObject demo = Target(module, "demoCharacter", 20, x, z);
                Make("demoMesh", demo.transform).AddComponent<Animator>();
                DemoChar demoChar = demo.AddComponent<DemoChar>();
                demoChar.timedAnimation = true;
                // "pistol03" is one of the names in sounds, so an AudioSource object by that name
                // exists under audio.
                demoChar.audioClipName = "pistol03";
                break;
            case 'G':
                // A gift cell makes two objects at the same spot: the giftSafe target, and the
                // gift with a hidden trigger one unit toward lower z and a hidden timer text.
                Target(module, "giftSafe", 11, x, z);
                GameObject gift = Make("gift", module, x: x, z: z);
                Make("giftMesh", gift.transform).AddComponent<Animator>();
                Make("giftTrigger", gift.transform, z: -1, active: false);
                Make("giftTimer", gift.transform, active: false).AddComponent<TextMesh>();
                gift.AddComponent<Gift>();
                break;
            case 'J':
                GameObject journal = Make("journal", module, x: x, z: z);
                Make("journalMesh", journal.transform);
                journal.AddComponent<JournalTrigger>();
                break;
            case '$':
                PurchaseTrigger trigger = Make("purchaseTrigger", module, x: x, z: z).AddComponent<PurchaseTrigger>();
                trigger.character = true;
                trigger.characterNumber = 5;
                break;
            case 'X':
                // The tutorial target's Animator is on targetMesh, and it also gets a board child.
                GameObject target = Target(module, "tutorialTarget", 21, x, z);
                Make("targetMesh", target.transform).AddComponent<Animator>();
                Make("board", target.transform);
                target.AddComponent<TutorialTarget>();
                break;
        }
    }

    // Something that holds its tile and can be hit.
    static GameObject Target(Transform parent, string name, int layer, float x = 0, float z = 0)
    {
        // Every target carries BusyTile; enemies, civilians, animals and props are all made
        // through here.
        GameObject go = Make(name, parent, layer, x: x, z: z);
        go.AddComponent<BusyTile>();
        return go;
    }

    static Transform Model(string name, Transform parent)
    {
        GameObject model = Make(name, parent);
        model.AddComponent<Animator>();
        // Builds a body, head and hat chain, nested in that order, with the Animator on the model
        // root.
        Make("hat", Make("head", Make("body", model.transform).transform).transform);
        return model.transform;
    }

    static Transform Enemy(string name, int weaponRange)
    {
        // Enemies are made under prefabs on layer 9, with the model nested under their mesh child.
        GameObject enemy = Target(prefabs, name, 9);
        Transform mesh = Make("mesh", enemy.transform).transform;
        Model(name + "Model", mesh);
        Transform bang = Make("bang", enemy.transform).transform;
        // Enemies get two bang children; the hero gets three.
        for (int i = 0; i < 2; i++) Make("bang" + i, bang, active: false);
        GameObject alert = Make("alert", enemy.transform, active: false);
        // The "!" alert starts hidden.
        alert.AddComponent<TextMesh>().text = "!";
        enemy.AddComponent<Enemy>().weaponRange = weaponRange;
        return enemy.transform;
    }

    static Transform Civilian(string name, bool female)
    {
        GameObject civilian = Target(prefabs, name, 20);
        // The Animator is on the model child of the mesh, not on the civilian.
        Make("model", Make("mesh", civilian.transform).transform).AddComponent<Animator>();
        civilian.AddComponent<Civilian>().female = female;
        return civilian.transform;
    }

    static Transform Animal(string name, bool coyote)
    {
        GameObject animal = Target(prefabs, name, 15);
        Make("model", animal.transform).AddComponent<Animator>();
        animal.AddComponent<Animal>().coyote = coyote;
        return animal.transform;
    }

    static GameObject Prop(string name, int layer, params string[] parts)
    {
        GameObject prop = Target(prefabs, name, layer);
        // Only part 0 starts active.
        for (int i = 0; i < parts.Length; i++) Make(parts[i], prop.transform, active: i == 0);
        return prop;
    }

    static Transform Effect(string name, int particles)
    {
        Transform effect = Make(name).transform;
        // Children are named after the effect plus an index: Effect("sparks", 1) makes sparks0.
        for (int i = 0; i < particles; i++) Make(name + i, effect).AddComponent<ParticleSystem>();
        return effect;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Sprites("bang", 3) gives sprites named bang0, bang1 and bang2; they carry a name only.
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    static GameObject Make(string name, Transform parent = null, int layer = 0, bool active = true, float x = 0, float z = 0)
    {
        var go = new GameObject(name) { layer = layer };
        // The parent is set before the position, so x and z are local to it. y is always 0, and a
        // null parent leaves the object at the root.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0, z);
        // The active state is applied last, after parenting and placement.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text, bool translate = false)
    {
        GameObject go = Make(name, parent);
        Text label = go.AddComponent<Text>();
        label.text = text;
        // When translate is set, TranslateText is added next to the Text.
        if (translate) go.AddComponent<TranslateText>();
        return label;
    }

    // A button, its label (translated unless said otherwise) and what it calls.
    static GameObject Button(string name, Transform parent, Action onClick, string label = null, bool translate = true)
    {
        GameObject go = Make(name, parent);
        // Image comes before Button. A given label becomes child 0, named name + "Text", which
        // BuildUI reads back through GetChild(0).
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // A null onClick leaves the button without a listener until Button<T> adds one.
        if (onClick != null) button.onClick.AddListener(onClick);
        if (label != null) Label(name + "Text", go.transform, label, translate);
        return go;
    }

    // A button that calls the script it carries.
    static T Button<T>(string name, Transform parent, Action<T> onClick, string label = null, bool translate = true) where T : Component, new()
    {
        GameObject go = Button(name, parent, null, label, translate);
        T script = go.AddComponent<T>();
        // The listener captures the script made on this very button, so a click always reaches
        // that instance.
        go.GetComponent<Button>().onClick.AddListener(() => onClick(script));
        return script;
    }

    static btShowVideo VideoButton(string name, Transform parent, string label)
    {
        // Every video button gets the same ShowVideo click and a translated label; callers set
        // flags on the returned script.
        return Button<btShowVideo>(name, parent, b => b.ShowVideo(), label);
    }

    static GameObject GoldButton(string name, Transform parent, bool big, GameObject bigButton)
    {
        // Each gold button is labelled "REVIVE". Its size flag and its link to the big button are
        // set after it is made.
        btGoldRevive gold = Button<btGoldRevive>(name, parent, b => b.Revive(), "REVIVE");
        gold.isBigButton = big;
        gold.bigButton = bigButton;
        return gold.gameObject;
    }
}
