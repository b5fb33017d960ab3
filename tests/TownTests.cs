using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 7 to 12: townsfolk, traps, loot, karma, the duel and the eagle.
public class TownTests
{
    // A match walked from Downtown through its left exit into the named module (as a city, the
    // exits' theme unless set says otherwise).
    static Commands Enter(string module, int seed = 1, Action<Level> set = null)
    {
        Commands play = Play.Match(seed);
        Level level = Level.manager;
        Transform prefab = new[] { level.cityModules, level.saloonModules, level.mineModules, level.desertModules }.SelectMany(m => m).First(m => m.name == module);
        level.cityModules = new[] { prefab, prefab };
        set?.Invoke(level);
        Go(play, "up up up up left left up");
        return play;
    }

    static void Go(Commands play, string path)
    {
        foreach (string step in path.Split(' ', StringSplitOptions.RemoveEmptyEntries)) play.Run("swipe " + step);
    }

    static Enemy[] Enemies()
    {
        return Level.manager.targetList.Where(t => t.gameObject.layer == 9).Select(t => t.GetComponent<Enemy>()).ToArray();
    }

    static void KillEnemies()
    {
        foreach (Enemy enemy in Enemies()) enemy.TakeDamage(9);
    }

    // The Animator of an object or of its first descendant that has one.
    static Animator Anim(Transform t)
    {
        return t.GetComponent<Animator>() ?? Anim(t.GetChild(0));
    }

    static Transform Get<T>(string name)
    {
        return Engine.Objects.First(o => o.name == name && o.activeInHierarchy && o.GetComponent<T>() != null).transform;
    }

    static string Trigger<T>(string name)
    {
        return Anim(Get<T>(name)).lastTrigger;
    }

    static bool Playing(string sound)
    {
        return Engine.Objects.First(o => o.name == sound && o.GetComponent<AudioSource>() != null).GetComponent<AudioSource>().isPlaying;
    }

    [Fact]
    public void Job7_CiviliansPanicAtAShotAndCalmWhenTheLevelIsCleared_TheDemoCharacterActs()
    {
        Commands play = Enter("city01", 8);
        Game.manager.godMode = true;
        play.Run("aim down");
        play.Run("wait 1.5");
        Civilian runner = Level.manager.civillians.FirstOrDefault(c => Anim(c.transform).lastTrigger == "run");
        Assert.NotNull(runner);

        KillEnemies();
        Assert.Equal("walk", Anim(runner.transform).lastTrigger);
        Assert.Equal("attack", Trigger<DemoChar>("demoCharacter"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job7_DancersDanceUntilThePianoIsShotAndFalls()
    {
        Commands play = Enter("saloon02");
        play.Run("wait 1");
        Dancer[] dancers = Level.manager.dancers.ToArray();
        Assert.Equal(2, dancers.Length);
        Assert.All(dancers, d => Assert.Equal("dance", d.anim.lastTrigger));
        Assert.Equal("play", Trigger<Piano>("piano"));
        Assert.True(Playing("saloonTheme"));

        play.Run("tap");
        Assert.Equal("fall", Trigger<Piano>("piano"));
        Assert.All(dancers, d => Assert.Equal("idle", d.anim.lastTrigger));
        Assert.False(Playing("saloonTheme"));
        Assert.True(Playing("pianoFall"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    // Each trap catches the hero (counted in Stats), then, in a fresh match, an enemy that it is
    // moved under as the enemy steps (and that then stays, for the horse and the snake to strike).
    [Theory]
    [InlineData("city01", "bearTrap", "up left", 0, "100", "close")]
    [InlineData("city01", "kickTile", "up up left left", 2, "010", "kick")]
    [InlineData("mine01", "biteTile", "right right up", 2, "001", "attack")]
    [InlineData("city01", "kickTile", "up up left left", 2, "010", "kick", true)] // the enemy is shot dead before the kick
    public void Job8_TrapsCatchTheHeroAndEnemies(string module, string trap, string path, int lives, string counts, string trigger, bool shotFirst = false)
    {
        Commands play = Enter(module);
        KillEnemies();
        play.Run("wait 1");
        Go(play, path);
        play.Run("wait 1");
        Transform t = Get<Trap>(trap);
        Func<string> struck = () => Anim(trap == "bearTrap" ? t : t.parent).lastTrigger;
        Stats stats = Stats.manager;
        Assert.Equal(lives, Player.controller.lifeCount);
        Assert.Equal(counts, "" + stats.traps + stats.horseKicks + stats.snakeBites);
        Assert.Equal(trigger, struck());
        if (trap == "kickTile") Assert.Equal(t.position + Vector3.back, Play.Hero);

        play = Enter(module, 2);
        Game.manager.godMode = true;
        play.Run("wait 1");
        play.Run("swipe right");
        t = Get<Trap>(trap);
        Enemy enemy = null;
        for (int i = 0; i < 300 && enemy == null; i++)
        {
            play.Frames(1);
            enemy = Enemies().FirstOrDefault(e => e.transform.position != e.currentEnemyTile);
        }
        int enemies = Level.manager.enemyCount;
        t.position = enemy.currentEnemyTile;
        enemy.shouldMove = false;
        while (shotFirst && enemy.transform.position != enemy.currentEnemyTile) play.Frames(1);
        if (shotFirst) enemy.TakeDamage(9);
        play.Run("wait 1.5");
        Assert.Equal(0, enemy.lifeCount);
        Assert.Equal(enemies - 1, Level.manager.enemyCount);
        Assert.Equal(trigger, struck());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job9_TheHeroPicksUpABagForFiveDollarsAndACoinForOne()
    {
        Commands play = Play.Match();
        Level.manager.DropLoot(new Vector3(0, 0, 2), 0, 1);
        Level.manager.DropLoot(new Vector3(0, 0, 3), 1, 1);
        Go(play, "up up");
        Assert.Equal("$5", Level.manager.moneyCounter.text);
        Go(play, "up");
        Assert.Equal("$6", Level.manager.moneyCounter.text);
        Assert.Empty(Level.manager.lootInScene);
        Assert.Equal(0, Debug.exceptionCount);
    }

    // A horse, an innocent (the demo character), a coyote and the piano each raise karma by one;
    // at five WANTED! shows and the next level is a karma level.
    [Theory]
    [InlineData("city01", "up up left up", "aim left", "up up up left", 4)]
    [InlineData("city01", "", "aim right", "right up up up up up up up up up up up left", 4)]
    [InlineData("desert02", "left left", "aim up", "up up up up", 4)]
    [InlineData("saloon02", "", "tap", "right up up up left up", 4)]
    [InlineData("saloon02", "", "tap", "right up up up left up", 3)]
    [InlineData("city01", "", "aim right", "right up up up up up up up up up up up left", 4, false)] // a demo character with no timed animation
    public void Job10_KarmaRisesByShotsAndAtFiveLeadsToTheKarmaLevel(string module, string path, string shot, string exit, int karma, bool timed = true)
    {
        Commands play = Enter(module, 3, l =>
        {
            l.karma = karma;
            foreach (DemoChar d in Engine.Objects.Select(o => o.GetComponent<DemoChar>()).Where(d => d != null)) d.timedAnimation = timed;
        });
        KillEnemies();
        play.Run("wait 1");
        Go(play, path);
        play.Run(shot);
        Assert.Equal(karma + 1, Level.manager.karma);
        Assert.Equal(karma + 1 == 5, Level.manager.boxKarma.GetChild(5).gameObject.activeSelf);

        play.Run("wait 1");
        Go(play, exit);
        Assert.Equal(2, Level.manager.levelCount);
        Assert.Equal(karma + 1 == 5, Level.manager.lastModuleTheme == 99);
        Assert.Equal(0, Debug.exceptionCount);
    }

    // A duel comes only after level 3 has been played (levelCount > 2) and after a themed level (not
    // the bank): DUEL!, a countdown, and the dueller's first shot takes all three lives.
    [Theory]
    [InlineData(2, 0, false)]
    [InlineData(3, 0, true)]
    [InlineData(3, 97, false)]
    public void Job11_ADuelAfterLevelThreeWithItsCountdownAndTripleDamage(int levelCount, int lastTheme, bool duel)
    {
        Commands play = Enter("city02", 4, l => { l.levelCount = levelCount; l.lastModuleTheme = lastTheme; });
        Assert.Equal(duel, Level.manager.lastModuleTheme == 98);
        Assert.Equal(duel, Level.manager.troubleTime);
        if (duel)
        {
            Assert.Equal("DUEL!", Level.manager.troubleText.text);
            Assert.Equal("3", Level.manager.countdown.text);
            for (int i = 0; i < 150 && Player.controller.lifeCount == 3; i++) play.Frames(1);
            Assert.Equal(0, Player.controller.lifeCount);
        }
        Assert.Equal(0, Debug.exceptionCount);
    }

    // After the duel, even a city (as if one came between) is followed by no second duel.
    [Fact]
    public void Job11_OnlyOneDuelInAMatch()
    {
        Commands play = Enter("city02", 2, l => { l.levelCount = 3; l.lastModuleTheme = 0; });
        Assert.Equal(98, Level.manager.lastModuleTheme);
        Game.manager.godMode = true;
        play.Run("wait 3");
        play.Run("tap");
        play.Run("wait 1");
        Level.manager.lastModuleTheme = 0;
        Go(play, "up up up up");
        Assert.Equal(5, Level.manager.levelCount);
        Assert.NotEqual(98, Level.manager.lastModuleTheme);
        Assert.False(Level.manager.troubleTime);
        Assert.Equal(0, Debug.exceptionCount);
    }

    // Clearing level 1 sends the eagle over it when it is bright; not over a dark one, nor on level 2.
    [Theory]
    [InlineData("city02", 1, false, true)]
    [InlineData("city02", 2, false, false)]
    [InlineData("mine02", 1, true, false)]
    public void Job12_TheEagleFliesOverBrightLevelsEveryThreeLevels(string module, int level, bool dark, bool flies)
    {
        Commands play = Enter(module, set: l =>
        {
            foreach (LastTile t in Engine.Objects.Select(o => o.GetComponent<LastTile>()).Where(t => t != null)) { t.newCity = !dark; t.newMine = dark; }
        });
        Level.manager.levelCount = level;
        Assert.Equal(dark, Level.manager.isDark);
        KillEnemies();
        play.Run("wait 1");
        Transform eagle = Eagle.controller.transform.GetChild(0);
        Assert.Equal(flies, Playing("eagle"));
        Assert.Equal(flies, eagle.position.x < 6);
        if (flies) Assert.Equal(Play.Hero.z + 3, eagle.position.z);
        Assert.Equal(level == 1 ? 4 : 1, typeof(Level).GetField("nextEagleFlight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Level.manager));
        Assert.Equal(0, Debug.exceptionCount);
    }
}
