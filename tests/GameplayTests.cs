/*
 * Drives whole matches through Play and Commands scripts of swipes, taps, aims, clicks and waits.
 * It then checks the level, the hero, the stats and the saved prefs, covering the tutorial run,
 * tile-by-tile movement, what shots do by kind and range, enemies and the gate, object reuse,
 * free-tile rules, the themes of new levels and barrel blasts. Spawn places a Spawn component on
 * the current module and returns what it made one frame later, Open reads a module's gate, and
 * HasText looks for a shown label. Many tests end by asserting that no exception was logged.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// A getter, so every use reads Level.manager afresh and sees whatever level object is current
    /// at that moment.
    /// </summary>
    static Level L { get { return Level.manager; } }

    /// <summary>
    /// Commands run one after another in the given order; an empty list runs nothing.
    /// </summary>
    static void Run(Commands play, params string[] commands)
    {
        foreach (string command in commands) play.Run(command);
    }

    // What a module's Spawn does, on a tile of the current module: flags as Spawn names them.
    static Transform Spawn(Commands play, float x, float z, params string[] flags)
    {
        GameObject spot = new GameObject("spawn");
        // The spot is parented to whatever holds the active tile at firstTilePosition, so it
        // belongs to that module and goes away with it; First throws if no such tile is active.
        spot.transform.parent = Engine.Objects.First(o => o.activeInHierarchy && o.GetComponent<TileStatus>() != null && o.transform.position == L.firstTilePosition).transform.parent;
        // Offsets are in tiles from the first tile, with +z the way a swipe up moves the hero: (0,
        // 4) is four tiles up, and (-2, 0) is two to the left.
        spot.transform.position = L.firstTilePosition + new Vector3(x, 0, z);
        spot.transform.rotation = Quaternion.Euler(0, 180, 0);
        Spawn spawn = spot.AddComponent<Spawn>();
        // Each flag must name a public field of Spawn, which is set to true; a misspelled flag
        // makes GetField return null, so SetValue throws.
        foreach (string flag in flags) typeof(Spawn).GetField(flag).SetValue(spawn, true);
        // Spawn's result is read only after one frame has run.
        play.Frames(1);
        // newObject is private, so it is read by reflection; it can be an object already used
        // before, which Job27 checks with Assert.Same.
        return (Transform)typeof(Spawn).GetField("newObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawn);
    }

    /// <summary>
    /// The gate is the module's first child; it counts as open only with its child 1 shown and its
    /// child 2 hidden, so having both or neither shown is not open.
    /// </summary>
    static bool Open(Transform module)
    {
        Transform gate = module.GetChild(0);
        return gate.GetChild(1).gameObject.activeSelf && !gate.GetChild(2).gameObject.activeSelf;
    }

    /// <summary>
    /// Only active TextMesh objects with exactly this text count, so a hidden label never matches.
    /// </summary>
    static bool HasText(string text)
    {
        return Engine.Objects.Any(o => o.activeInHierarchy && o.GetComponent<TextMesh>() != null && o.GetComponent<TextMesh>().text == text);
    }

    [Fact]
    public void Job3_TheTutorialLeadsThroughItsThreeModulesToLevel1AndIsSavedAsDone()
    {
        Commands play = Play.Start(3);
        play.Run("click btStart");
        GameObject first = Play.Find("arrow1");
        // The first swipe hides arrow1 and hands the next arrow to arrow2.
        play.Run("swipe up");
        Assert.False(first.activeSelf);
        Assert.Equal(Play.Find("arrow2").transform, Tutorial.controller.nextArrow);
        Run(play, "swipe left", "swipe up", "wait 1");
        Assert.True(Open(Play.Find("tutorial01").transform));
        Run(play, "swipe right", "swipe up", "wait 1");
        Transform targets = Play.Find("tutorial02").transform;
        // The second tutorial module counts two enemies, and the tutorial is not yet marked done.
        Assert.Equal(2, L.enemyCount);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        Run(play, "tap", "wait 1", "tap", "wait 1");
        // Every child named tutorialTarget must have had "hit" triggered on its first child's
        // Animator after the two shots.
        Assert.All(Enumerable.Range(0, targets.childCount).Select(targets.GetChild).Where(t => t.name == "tutorialTarget"),
            t => Assert.Equal("hit", t.GetChild(0).GetComponent<Animator>().lastTrigger));
        Assert.True(Open(targets));
        // Leaving the second module marks the tutorial as done in prefs and leaves one enemy
        // counted.
        Run(play, "swipe up", "swipe up", "swipe up", "swipe up", "swipe up", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        Assert.Equal(1, L.enemyCount);
        Run(play, "tap", "wait 1", "tap", "wait 1");
        Assert.Equal(0, L.enemyCount);
        Assert.True(Open(Play.Find("tutorial03").transform));
        Assert.Equal(0, Stats.manager.completedLevels); // the tutorial is no level
        // Only leaving the third module builds a real level: levelCount and completedLevels both
        // go from 0 to 1.
        Run(play, "swipe up", "swipe up", "swipe up", "swipe up", "swipe up", "wait 1");
        Assert.Equal(1, L.levelCount);
        Assert.Equal(1, Stats.manager.completedLevels);
        Assert.True(HasText("Level 1"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job4_SwipesStepTileByTileBlockedTilesStopAndAnOpenExitBuildsTheNextLevel()
    {
        Commands play = Play.Match();
        // Two steps up and two left land on (-2, 0, 2), one tile per swipe.
        Run(play, "swipe up", "swipe up", "swipe left", "swipe left");
        Assert.Equal(new Vector3(-2, 0, 2), Play.Hero);
        Run(play, "swipe up", "swipe left"); // the gift safe, then no tile
        Assert.Equal(new Vector3(-2, 0, 2), Player.controller.transform.position);
        // Walking on through the city exit builds level 1, where the hero stands at z 13.
        Run(play, "swipe right", "swipe up", "swipe up", "swipe left", "swipe up", "wait 2"); // the city exit
        Assert.Equal(new Vector3(-2, 0, 13), Play.Hero);
        // Theme 0 is the one the theme test expects for the "city" flag.
        Assert.Equal(0, L.lastModuleTheme);
        Assert.Equal(1, L.levelCount);
        Assert.Equal(1, Stats.manager.completedLevels);
        Assert.True(HasText("Level 1"));
        // The camera trails the hero by 6 on z: 13 - 6 = 7.
        Assert.Equal(13 - 6, L.mainCamera.transform.position.z);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job5_WhatIsShotReactsByKind()
    {
        Commands play = Play.Match();
        // The cactus stands four tiles ahead in the tap's line, the box two to the right and the
        // animal two to the left.
        Transform cactus = Spawn(play, 0, 4, "cactus");
        Transform box = Spawn(play, 2, 0, "box");
        Transform coyote = Spawn(play, -2, 0, "animal");
        play.Run("tap");
        Assert.False(cactus.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, Stats.manager.destroyedCactus);
        Random.InitState(1); // loot: a bag, one time in three
        play.Run("aim right");
        Assert.True(box.GetChild(1).gameObject.activeSelf);
        // A broken box frees its tile, and its loot lies where the box stood.
        Assert.Contains(box.position, L.freeTiles);
        Assert.Contains(L.lootInScene, t => t.name == "lootBag" && t.position == box.position);
        play.Run("aim left");
        // Shooting the animal makes it fall and raises karma to 1.
        Assert.Equal("fall", coyote.GetChild(0).GetComponent<Animator>().lastTrigger);
        Assert.Equal(1, L.karma);
        Run(play, "swipe up", "swipe up", "swipe left", "swipe left", "aim up"); // the gift safe: a prop
        // Shooting the prop makes sparks play, plays the ricochet sound and counts one hard hit.
        Assert.True(Player.controller.sparks.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Play.Find("ricochet").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Stats.manager.hardHits);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void Job5_APenetratorBulletGoesThroughWhatAStandardOneStopsAt(bool penetrator, int cacti)
    {
        Commands play = Play.Match();
        // Two cacti stand in line, two and four tiles ahead.
        Spawn(play, 0, 2, "cactus");
        Spawn(play, 0, 4, "cactus");
        // Clicking btBullet switches to the penetrator before the shot.
        if (penetrator) play.Run("click btBullet");
        play.Run("tap");
        Assert.Equal(penetrator ? "Penetrator bullet" : "Standard bullet", Play.Find("btBulletText").GetComponent<UnityEngine.UI.Text>().text);
        // A standard bullet stops at the first cactus (1 destroyed); a penetrator goes on to the
        // second (2 destroyed).
        Assert.Equal(cacti, Stats.manager.destroyedCactus);
    }

    [Theory]
    [InlineData(0, 4, true)]
    [InlineData(0, 5, false)]
    [InlineData(1, 1, true)]
    [InlineData(1, 2, false)]
    public void Job5_AShotReachesTheCharactersRange(int character, int distance, bool hit)
    {
        // The chosen character is set in prefs before the match, so its range applies: character 0
        // reaches 4 tiles but not 5, and character 1 reaches 1 but not 2.
        Commands play = Play.Match(prefs: () => PlayerPrefs.SetInt("chosenChar", character));
        Spawn(play, 0, distance, "cactus");
        play.Run("tap");
        Assert.Equal(hit ? 1 : 0, Stats.manager.destroyedCactus);
    }

    [Fact]
    public void Job6_AnEnemyClosesInAndStabsThenFallsWithBloodAndTheLastBanditOpensTheGate()
    {
        Commands play = Play.Match(7);
        Transform police = Spawn(play, 2, 4, "police");
        Transform bandit = Spawn(play, 0, 3, "meeleeEnemy");
        Assert.Equal(1, L.enemyCount); // police are not counted
        // Within three seconds the bandit walks from three tiles ahead to (0, 0, 1), next to the
        // hero, and stabs.
        play.Run("wait 3");
        Assert.True(bandit.position == new Vector3(0, 0, 1), bandit.position.ToString());
        Assert.Equal("attack", bandit.GetChild(0).GetChild(0).GetComponent<Animator>().lastTrigger);
        Assert.True(Player.controller.lifeCount < 3);
        Transform downtown = Play.Find("Downtown").transform;
        Assert.False(Open(downtown));
        // A tap shoots straight ahead, so it hits the bandit but not the policeman standing off
        // that line at (2, 4).
        Run(play, "tap", "wait 1");
        Assert.Equal("fall", bandit.GetChild(0).GetChild(0).GetComponent<Animator>().lastTrigger);
        Assert.Equal(1, Stats.manager.killedBandits);
        // The blood pool comes from ObjectPool's available objects and lies on the tile where the
        // bandit fell.
        Assert.Contains(ObjectPool.manager.availableObjects, t => t.name == "bloodPool" && t.position == bandit.position);
        Assert.True(police.GetComponent<Enemy>().lifeCount > 0);
        // The gate opens after the last counted enemy falls, even though the policeman still
        // stands.
        Assert.True(Open(downtown));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job6_AShotPolicemanNeitherCountsNorOpensTheGate()
    {
        Commands play = Play.Match(7);
        Transform police = Spawn(play, 0, 2, "police");
        Spawn(play, 2, 4, "meeleeEnemy");
        // Here the policeman stands in the line of the tap and dies.
        Run(play, "tap", "wait 1");
        Assert.Equal(0, police.GetComponent<Enemy>().lifeCount);
        // His death lowers no count, so the bandit still holds the gate shut.
        Assert.Equal(1, L.enemyCount);
        Assert.False(Open(Play.Find("Downtown").transform));
    }

    [Fact]
    public void Job6_AnOnlyAttackEnemyStaysAndKeepsShootingAhead()
    {
        Commands play = Play.Match(4);
        // The enemy stands one column to the side of the hero, so its shots ahead do not reach
        // him.
        Transform enemy = Spawn(play, 1, 3, "singleWeaponEnemy", "onlyAttack");
        Animator animator = enemy.GetChild(0).GetChild(0).GetComponent<Animator>();
        play.Run("wait 2");
        Assert.Equal("attack", animator.lastTrigger);
        // The trigger is cleared so that the next assertion proves a fresh attack rather than the
        // old one.
        animator.lastTrigger = null;
        play.Run("wait 2");
        Assert.Equal("attack", animator.lastTrigger);
        // onlyAttack keeps the enemy on its spawn tile, and the hero keeps all 3 lives.
        Assert.True(enemy.position == new Vector3(1, 0, 3));
        Assert.Equal(3, Player.controller.lifeCount);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job27_ObjectsFarBehindTheHeroAreReusedOthersNot()
    {
        Commands play = Play.Match();
        Transform box = Spawn(play, 1, 1, "box");
        Transform police = Spawn(play, 2, 3, "police");
        // The first box is not behind the hero yet, so a second spawn makes a new object.
        Assert.NotSame(box, Spawn(play, 2, 1, "box")); // the first is not behind
        // The walk ends on the next level at (-2, 0, 13), leaving the first box far behind.
        Run(play, "swipe up", "swipe up", "swipe up", "swipe up", "swipe left", "swipe left", "swipe up", "wait 4");
        Assert.True(Play.Hero == new Vector3(-2, 0, 13), Play.Hero.ToString());
        Assert.True(police == null); // went with its module
        // The far-behind box is handed out again, shown again, and its new tile is taken.
        Assert.Same(box, Spawn(play, 0, 1, "box"));
        Assert.True(box.GetChild(0).gameObject.activeSelf);
        Assert.DoesNotContain(box.position, L.freeTiles);
        Transform newPolice = Spawn(play, 2, 1, "police");
        // The old policeman was destroyed with his module, so a new one is made.
        Assert.True(newPolice != null);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Rule_IsTileFreeForTheHeroAndForNPCs()
    {
        Commands play = Play.Match();
        // The exit is five tiles up from the first tile, and the gift safe is two left and three
        // up.
        Vector3 first = L.firstTilePosition, exit = first + new Vector3(0, 0, 5), gift = first + new Vector3(-2, 0, 3);
        // The second argument asks on behalf of NPCs; a plain tile next to the start is free for
        // both the hero and NPCs.
        Assert.True(L.isTileFree(first + Vector3.right) && L.isTileFree(first + Vector3.right, true));
        Assert.True(L.isTileFree(first) && !L.isTileFree(first, true)); // the hero's, and the first tile
        Assert.False(L.isTileFree(gift) || L.isTileFree(gift, true));
        // Three tiles to the right is off the board for everyone.
        Assert.False(L.isTileFree(first + new Vector3(3, 0, 0)) || L.isTileFree(first + new Vector3(3, 0, 0), true));
        // The exit is blocked while its gates are shut.
        Assert.False(L.isTileFree(exit));
        play.Run("swipe up");
        play.Run("wait 1"); // the arrow opens the gates
        // Once open, the exit is free for the hero but never for NPCs.
        Assert.True(L.isTileFree(exit) && !L.isTileFree(exit, true));
        // The hero's own tile is taken for both.
        Assert.False(L.isTileFree(Play.Hero) || L.isTileFree(Play.Hero, true));
        Assert.True(L.isTileFree(first) && !L.isTileFree(first, true));
    }

    [Theory]
    [InlineData("", 2, 3, 3)]
    [InlineData("city", 1, 0, 0)]
    [InlineData("saloon", 1, 1, 1)]
    [InlineData("mine", 1, 2, 2)]
    [InlineData("desert", 1, 3, 3)]
    [InlineData("city,desert", 1, 0, 0)]
    [InlineData("city,desert", 2, 3, 3)]
    [InlineData("city,saloon", 1, 0, 0)]
    [InlineData("city,saloon", 2, 1, 1)]
    [InlineData("mine,desert", 1, 3, 3)]
    [InlineData("mine,desert", 2, 2, 2)]
    [InlineData("character", 2, 0, 0)]
    [InlineData("bank,city", 1, 97, 4)]
    [InlineData("hub,bank", 1, 100, 0)]
    public void Rule_TheNextThemeFromTheExitsFlagsTheBankAndTheHub(string flags, int seed, int theme, int colour)
    {
        Commands play = Play.Match();
        // The flags set the theme that the next level will take.
        GameplayScene.Exit(new GameObject("exit"), flags).SetNewTheme();
        // With hub, levelCount becomes -1, so the next level is Downtown (theme 100) rather than
        // level 1.
        if (flags.Contains("hub")) L.levelCount = -1;
        L.newModulePosition = new Vector3(0, 0, 20);
        // The seed picks between two flagged themes: "city,desert" gives city (0) with seed 1 and
        // desert (3) with seed 2.
        Random.InitState(seed);
        L.NewLevel();
        play.Run("wait 10");
        Assert.Equal(theme, L.lastModuleTheme);
        Assert.True(HasText(theme == 100 ? "Downtown" : "Level 1"));
        // The colour index selects both the background colour and the light intensity; colours 1,
        // 2 and 4 are dark, so bank (theme 97, colour 4) is dark while city is not.
        Assert.Equal(L.backgroundColor[colour], L.mainCamera.backgroundColor);
        Assert.Equal(L.lightIntensity[colour], L.mainLight.intensity);
        Assert.Equal(colour == 1 || colour == 2 || colour == 4, L.isDark);
    }

    [Fact]
    public void Rule_ABarrelHitsWhatIsWithinOneTileAndTheHeroThere()
    {
        Commands play = Play.Match();
        // One barrel stands three tiles ahead, with a cactus diagonal to it and another two tiles
        // to its side.
        Spawn(play, 0, 3, "tnt");
        Transform near = Spawn(play, 1, 4, "cactus");
        Transform far = Spawn(play, 2, 3, "cactus");
        Transform barrel = Spawn(play, 1, 0, "tnt");
        // The shot ahead blows up the barrel at (0, 3), destroying the cactus within one tile but
        // not the one two tiles away, and the hero three tiles off is unhurt.
        Run(play, "tap", "wait 1");
        Assert.False(near.GetChild(0).gameObject.activeSelf);
        Assert.True(far.GetChild(0).gameObject.activeSelf);
        Assert.Equal(3, Player.controller.lifeCount);
        // The barrel right beside the hero costs him two lives, 3 to 1, and a second explosion is
        // counted.
        Run(play, "aim right", "wait 1");
        Assert.True(barrel.GetChild(1).gameObject.activeSelf);
        Assert.Equal(1, Player.controller.lifeCount);
        Assert.Equal(2, Stats.manager.explodedBarrels);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
