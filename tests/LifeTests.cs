using System;
using System.Reflection;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using Xunit;

// Jobs 13 to 18: lives and second chance, game over and records, quests, bank gift, gold chest, double gold.
public class LifeTests
{
    static Game game { get { return Game.manager; } }
    static Stats stats { get { return Stats.manager; } }

    static Action Gold(int gold, Action more = null)
    {
        return () => { PlayerPrefs.SetInt(CharDetails.bankBalance, gold * CharDetails.standardSaveMultiplier); more?.Invoke(); };
    }

    // Saved quests, as a former match leaves them.
    static void SavedQuests(int first, int second, int third)
    {
        PlayerPrefs.SetInt("hadQuests", 1);
        PlayerPrefs.SetInt("fQ", first);
        PlayerPrefs.SetInt("sQ", second);
        PlayerPrefs.SetInt("tQ", third);
    }

    // The video fetched at the start is used up, so none is available.
    static void NoVideo()
    {
        HZIncentivizedAd.SetDisplayListener(null);
        HZIncentivizedAd.Show();
    }

    // The hero loses his lives; when a second chance comes, Escape turns it down; then the game over screen.
    static void DieForGood(Commands play)
    {
        Player.controller.TakeDamage(Player.controller.lifeCount);
        play.Run("wait 1.5");
        if (game.secondChance.activeSelf) play.Run("key escape");
        play.Run("wait 7");
    }

    // From Downtown to the city module with the gold chest; gives the chest's spot (two right, one up).
    static Vector3 ToCityWithChest(Commands play)
    {
        typeof(Level).GetField("lastCityModule", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        foreach (string step in new[] { "up", "up", "left", "up", "up", "left", "up" }) play.Run("swipe " + step);
        return Play.Hero + new Vector3(2, 0, 1);
    }

    [Fact]
    public void Job13_DamageTakesLivesAndHatThenAVideoRevivesOnceWithGodModeThenDeathIsFinal()
    {
        Commands play = Play.Match();
        Player hero = Player.controller;
        hero.TakeDamage(1);
        Assert.Equal(2, hero.lifeCount);
        Assert.False(hero.hat.activeSelf);

        hero.TakeDamage(2);
        play.Run("wait 1.5");
        Assert.True(game.secondChance.activeSelf);
        play.Run("click btVideoReviveBig");
        Assert.False(game.secondChance.activeSelf);
        Assert.Equal(3, hero.lifeCount);
        Assert.True(hero.hat.activeSelf);
        Assert.True(stats.revivedWithVideo);
        Assert.Equal(0, stats.totalBankBalance);
        hero.TakeDamage(3);
        Assert.Equal(3, hero.lifeCount);
        play.Run("wait 2");
        Assert.False(game.godMode);

        hero.TakeDamage(3);
        play.Run("wait 1.5");
        Assert.False(game.secondChance.activeSelf);
        Assert.True(game.isOver);
        play.Run("wait 3");
        Assert.True(game.panelGameOver.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(49, false, null)]
    [InlineData(50, false, "btGoldReviveBig")]
    [InlineData(0, true, "btVideoReviveBig")]
    public void ASecondChanceComesOnlyWithReviveCostInGoldOrAVideo(int gold, bool video, string button)
    {
        Commands play = Play.Match(1, Gold(gold));
        if (!video) NoVideo();
        Player.controller.TakeDamage(3);
        play.Run("wait 1.5");
        Assert.Equal(button != null, game.secondChance.activeSelf);
        Assert.Equal(button == null, game.isOver);
        if (button != null) Assert.NotNull(Play.Find(button));
    }

    [Theory]
    [InlineData("btGoldRevive", 50)]
    [InlineData("btVideoRevive", 100)]
    public void RevivingByGoldCostsReviveCostAndByVideoNothing(string button, int left)
    {
        Commands play = Play.Match(1, Gold(100));
        Player.controller.TakeDamage(3);
        play.Run("wait 1.5");
        play.Run("click " + button);
        Assert.Equal(3, Player.controller.lifeCount);
        Assert.Equal(left, stats.totalBankBalance);
        Assert.Equal(left == 50, stats.revivedWithCurrency);
        Assert.Equal(left == 100, stats.revivedWithVideo);
        play.Run("wait 2");
        DieForGood(play);
        Assert.Equal(left * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
    }

    [Theory]
    [InlineData("wait 5")]
    [InlineData("key escape")]
    public void UnrevivedTheGameIsOverWhenTheTimerEndsOrOnEscape(string command)
    {
        Commands play = Play.Match();
        Player.controller.TakeDamage(3);
        play.Run("wait 1.5");
        Assert.False(game.isOver);
        play.Run(command);
        Assert.True(game.isOver);
        Assert.False(game.secondChance.activeSelf);
        play.Run("wait 3");
        Assert.True(game.panelGameOver.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job14_GameOverSavesTheRecordsShowsTheVerdictAndADeveloperFallsBackToSheriff()
    {
        Commands play = Play.Match(1, Gold(70, () => { PlayerPrefs.SetInt("chosenChar", 12); PlayerPrefs.SetInt("ltBandits", 4); SavedQuests(2, 4, 6); }));
        stats.killedBandits = 2;
        stats.completedLevels = 30;
        stats.ChangeBalance(5);
        DieForGood(play);
        Assert.Equal(75 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(6, PlayerPrefs.GetInt("ltBandits"));
        Assert.Equal(30 * CharDetails.saveMultipliers[12], PlayerPrefs.GetInt(CharDetails.bestLevel[12]));
        Assert.Equal(30 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.overallBestLevel));
        Assert.Equal(30, PlayGamesPlatform.Instance.scores[CharDetails.leaderboard[12]]);
        Assert.True(game.panelGameOver.activeSelf);
        Assert.Equal("BUT BROKE A RECORD!", stats.bestLevelTitle.text);
        Assert.Equal("The Evbetec killed <color=#FF4C4CFF>2 bandits</color>, <color=#FF4C4CFF>no innocents</color> and got <color=#93d161>$5</color>. The Evbetec was a good man!", stats.statsNote.text);
        Assert.Equal(0, PlayerPrefs.GetInt("chosenChar"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(5, 3, 5, "BUT HAD BEEN TO")]
    [InlineData(5, 6, 6, "BUT BROKE A RECORD!")]
    public void TheBestLevelIsSavedOnlyWhenBeatenAndLifetimeCountsAddUp(int best, int levels, int saved, string title)
    {
        string[] lifetime = { "ltCactus", "ltBarrels", "ltBoxes", "ltBandits", "ltTraps", "ltBosses" };
        Commands play = Play.Match(1, () =>
        {
            foreach (string key in lifetime) PlayerPrefs.SetInt(key, 10);
            PlayerPrefs.SetInt(CharDetails.bestLevel[0], best * CharDetails.saveMultipliers[0]);
        });
        stats.destroyedCactus = stats.explodedBarrels = stats.destroyedBoxes = stats.killedBandits = stats.traps = stats.killedBosses = 1;
        stats.completedLevels = levels;
        DieForGood(play);
        foreach (string key in lifetime) Assert.Equal(11, PlayerPrefs.GetInt(key));
        Assert.Equal(levels, PlayerPrefs.GetInt("ltLevels"));
        Assert.Equal(saved * CharDetails.saveMultipliers[0], PlayerPrefs.GetInt(CharDetails.bestLevel[0]));
        Assert.Equal(levels == saved ? saved * CharDetails.standardSaveMultiplier : 0, PlayerPrefs.GetInt(CharDetails.overallBestLevel));
        Assert.Equal(title, stats.bestLevelTitle.text);
    }

    [Theory]
    [InlineData(0, 0, 0, "no bandits", "a coward")]
    [InlineData(1, 1, 0, "a bandit", "an incompetent")]
    [InlineData(2, 3, 0, "2 bandits", "a monster")]
    [InlineData(11, 0, 0, "11 bandits", "a hero")]
    [InlineData(11, 0, 7, "11 bandits", "a heroine")]
    [InlineData(3, 0, 0, "3 bandits", "a good man")]
    [InlineData(3, 0, 7, "3 bandits", "a good woman")]
    public void TheVerdictFollowsTheBanditsAndInnocentsKilled(int bandits, int innocents, int character, string banditsText, string verdict)
    {
        Play.Match(1, () => PlayerPrefs.SetInt("chosenChar", character));
        stats.killedBandits = bandits;
        stats.killedInnocents = innocents;
        stats.ShowStats();
        string name = CharDetails.name[character];
        Assert.StartsWith("The " + name + " killed <color=#FF4C4CFF>" + banditsText + "</color>", stats.statsNote.text);
        Assert.EndsWith("The " + name + " was " + verdict + "!", stats.statsNote.text);
    }
}
