/*
 * Tests lives, the second chance and its costs, what game over saves and shows, quest goals and
 * payouts, the timed bank gift, the gold chest and doubled gold. Prefs are prepared through
 * actions passed to Play.Match, such as Gold and SavedQuests, and gold is always stored multiplied
 * by CharDetails.standardSaveMultiplier. DieForGood is the common way to reach the game over
 * screen, declining a second chance if one is offered. NoVideo uses up the video so that every
 * offer that needs one is withheld, and the "video watch" and "video skip" commands decide how a
 * shown video ends.
 */
using System;
using System.Reflection;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using Xunit;

// Jobs 13 to 18: lives and second chance, game over and records, quests, bank gift, gold chest, double gold.
public class LifeTests
{
    /// <summary>
    /// Both getters read the manager on each use, so they follow a restart.
    /// </summary>
    static Game game { get { return Game.manager; } }
    static Stats stats { get { return Stats.manager; } }

    static Action Gold(int gold, Action more = null)
    {
        // Gold(70) stores 70 times the save multiplier; more runs afterwards, so it can add
        // further prefs or overwrite this one.
        return () => { PlayerPrefs.SetInt(CharDetails.bankBalance, gold * CharDetails.standardSaveMultiplier); more?.Invoke(); };
    }

    // Saved quests, as a former match leaves them.
    static void SavedQuests(int first, int second, int third)
    {
        // hadQuests marks quests as saved, and fQ, sQ and tQ hold each quest's index: at quest
        // level 1, index 5 is "Clear 3 scenarios", 0 is "Kill 5 bandits" and 1 is "Destroy 3
        // cactus".
        PlayerPrefs.SetInt("hadQuests", 1);
        PlayerPrefs.SetInt("fQ", first);
        PlayerPrefs.SetInt("sQ", second);
        PlayerPrefs.SetInt("tQ", third);
    }

    // The video fetched at the start is used up, so none is available.
    static void NoVideo()
    {
        // The listener is cleared before Show, so no earlier handler reacts to this showing.
        HZIncentivizedAd.SetDisplayListener(null);
        HZIncentivizedAd.Show();
    }

    // The hero loses his lives; when a second chance comes, Escape turns it down; then the game over screen.
    static void DieForGood(Commands play, params string[] meanwhile)
    {
        // All remaining lives go at once.
        Player.controller.TakeDamage(Player.controller.lifeCount);
        // 1.5 seconds is when the tests expect the second chance to show.
        play.Run("wait 1.5");
        if (game.secondChance.activeSelf) play.Run("key escape");
        // Extra commands run after the refusal and before the game over screen, while quests are
        // being paid.
        foreach (string command in meanwhile) play.Run(command);
        play.Run("wait 7");
    }

    // From Downtown to city01, the city module with the gold chest (Level keeps the last city module in a static
    // field, never city01 first); gives the chest's spot, two tiles right and one up from the hero's.
    static Vector3 ToCityWithChest(Commands play)
    {
        // The field is private and static, so it is set by reflection; if it were renamed,
        // GetField would return null and SetValue would throw.
        typeof(Level).GetField("lastCityModule", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        // The seven steps lead from Downtown through its exit into the next module.
        foreach (string step in new[] { "up", "up", "left", "up", "up", "left", "up" }) play.Run("swipe " + step);
        play.Run("wait 1");
        return Play.Hero + new Vector3(2, 0, 1);
    }

    [Fact]
    public void Job13_DamageTakesLivesAndHatThenAVideoRevivesOnceWithGodModeThenDeathIsFinal()
    {
        Commands play = Play.Match();
        Player hero = Player.controller;
        // One hit takes one life and the hat.
        hero.TakeDamage(1);
        Assert.Equal(2, hero.lifeCount);
        Assert.False(hero.hat.activeSelf);

        // The last two lives go, and with a video available the second chance appears.
        hero.TakeDamage(2);
        play.Run("wait 1.5");
        Assert.True(game.secondChance.activeSelf);
        // A video revive restores 3 lives and the hat and costs no gold.
        play.Run("click btVideoReviveBig");
        Assert.False(game.secondChance.activeSelf);
        Assert.Equal(3, hero.lifeCount);
        Assert.True(hero.hat.activeSelf);
        Assert.True(stats.revivedWithVideo);
        Assert.Equal(0, stats.totalBankBalance);
        // Right after a revive god mode ignores damage; it has ended two seconds later.
        hero.TakeDamage(3);
        Assert.Equal(3, hero.lifeCount);
        play.Run("wait 2");
        Assert.False(game.godMode);

        // A second death in the same match brings no second chance: the game is over, and its
        // panel shows three seconds later.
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
        // 49 gold is one short of the revive cost, so without a video no second chance comes; with
        // 50, or with a video, it does.
        Commands play = Play.Match(1, Gold(gold));
        if (!video) NoVideo();
        Player.controller.TakeDamage(3);
        play.Run("wait 1.5");
        Assert.Equal(button != null, game.secondChance.activeSelf);
        Assert.Equal(button == null, game.isOver);
        if (button != null) Assert.NotNull(Play.Find(button));
        else
        {
            play.Run("key escape");
            // Escape with no second chance leaves the match.
            Assert.False(Game.manager.hasStarted);
        }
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
        // From 100 gold, a gold revive leaves 50 and a video revive leaves 100, and after the
        // final death the same amount is saved.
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
        // A 70 gold balance, character 12, 4 lifetime bandits and saved quests are set up before
        // the match.
        Commands play = Play.Match(1, Gold(70, () => { PlayerPrefs.SetInt("chosenChar", 12); PlayerPrefs.SetInt("ltBandits", 4); SavedQuests(2, 4, 6); }));
        // The scores are cleared so that only this game over's report is checked.
        PlayGamesPlatform.Instance.scores.Clear();
        stats.killedBandits = 2;
        stats.completedLevels = 30;
        stats.ChangeBalance(5);
        DieForGood(play);
        // The saved balance is 70 + 5 = 75; lifetime bandits are 4 + 2 = 6.
        Assert.Equal(75 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(6, PlayerPrefs.GetInt("ltBandits"));
        // The best level of 30 is saved with character 12's own multiplier, the overall best with
        // the standard one, and it is also reported to character 12's leaderboard.
        Assert.Equal(30 * CharDetails.saveMultipliers[12], PlayerPrefs.GetInt(CharDetails.bestLevel[12]));
        Assert.Equal(30 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.overallBestLevel));
        Assert.Equal(30, PlayGamesPlatform.Instance.scores[CharDetails.leaderboard[12]]);
        Assert.True(game.panelGameOver.activeSelf);
        Assert.Equal("BUT BROKE A RECORD!", stats.bestLevelTitle.text);
        Assert.Equal("The Evbetec killed <color=#FF4C4CFF>2 bandits</color>, <color=#FF4C4CFF>no innocents</color> and got <color=#93d161>$5</color>. The Evbetec was a good man!", stats.statsNote.text);
        // After game over the chosen character is back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("chosenChar"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(5, 3, 5, "BUT HAD BEEN TO", 0, 0)]
    [InlineData(5, 6, 6, "BUT BROKE A RECORD!", 0, 6)]
    [InlineData(5, 6, 6, "BUT BROKE A RECORD!", 9, 9)] // another character's overall best stays
    public void TheBestLevelIsSavedOnlyWhenBeatenAndLifetimeCountsAddUp(int best, int levels, int saved, string title, int overall, int overallSaved)
    {
        string[] lifetime = { "ltCactus", "ltBarrels", "ltBoxes", "ltBandits", "ltTraps", "ltBosses" };
        Commands play = Play.Match(1, () =>
        {
            // Every lifetime count starts at 10, and each match count below is 1, so each should
            // become 11.
            foreach (string key in lifetime) PlayerPrefs.SetInt(key, 10);
            PlayerPrefs.SetInt(CharDetails.bestLevel[0], best * CharDetails.saveMultipliers[0]);
            PlayerPrefs.SetInt(CharDetails.overallBestLevel, overall * CharDetails.standardSaveMultiplier);
        });
        stats.destroyedCactus = stats.explodedBarrels = stats.destroyedBoxes = stats.killedBandits = stats.traps = stats.killedBosses = 1;
        stats.completedLevels = levels;
        DieForGood(play);
        foreach (string key in lifetime) Assert.Equal(11, PlayerPrefs.GetInt(key));
        Assert.Equal(levels, PlayerPrefs.GetInt("ltLevels"));
        // The best level changes only when beaten: a best of 5 with 3 levels stays 5, while 6
        // levels saves 6; an overall best of 9 stays above 6.
        Assert.Equal(saved * CharDetails.saveMultipliers[0], PlayerPrefs.GetInt(CharDetails.bestLevel[0]));
        Assert.Equal(overallSaved * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.overallBestLevel));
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
        // ShowStats is called directly, without dying, to build the verdict text.
        stats.ShowStats();
        string name = CharDetails.name[character];
        Assert.StartsWith("The " + name + " killed <color=#FF4C4CFF>" + banditsText + "</color>", stats.statsNote.text);
        // From the rows: no bandits makes a coward, 1 bandit with 1 innocent an incompetent, 2
        // bandits with 3 innocents a monster, 11 bandits a hero and 3 a good man; character 7 gets
        // the female words.
        Assert.EndsWith("The " + name + " was " + verdict + "!", stats.statsNote.text);
    }

    [Fact]
    public void Job15_QuestsShowTheirGoalsPayAtGameOverAndStayForTheNextMatch()
    {
        Commands play = Play.Match(1, () => SavedQuests(5, 0, 1));
        Quests quests = Quests.manager;
        Assert.Equal(new[] { "Clear 3 scenarios", "Kill 5 bandits", "Destroy 3 cactus" }, Array.ConvertAll(quests.questTitle, t => t.text));
        stats.completedLevels = 3;
        stats.killedBandits = 2;
        DieForGood(play);
        // Progress is counted against each goal: 3 of 3 scenarios, 2 of 5 bandits and no cactus.
        Assert.Equal(new[] { "3/3", "2/5", "0/3" }, Array.ConvertAll(quests.progressText, t => t.text));
        // The bars scale to a width of 500 when full, so 2 of 5 gives 200.
        Assert.Equal(new[] { 500, 200, 0 }, Array.ConvertAll(quests.progressBar, b => (int)b.sizeDelta.x));
        Assert.True(quests.trace[0].activeSelf);
        // The finished first quest pays 20.
        Assert.Equal(20, stats.totalBankBalance);

        play.Run("click btRestart");
        play.Run("click btStart");
        // The restart makes a new manager, so it is fetched again.
        quests = Quests.manager;
        // The paid 20 is kept into the next match, along with the same quests and the done mark.
        Assert.Equal("$20", stats.moneyCounter.text);
        Assert.Equal(new[] { "Clear 3 scenarios", "Kill 5 bandits", "Destroy 3 cactus" }, Array.ConvertAll(quests.questTitle, t => t.text));
        Assert.Equal("3/3", quests.progressText[0].text);
        Assert.True(quests.trace[0].activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(1, 0, 1, 2, "Kill 5 bandits", "Destroy 3 cactus", "Die on a bear trap")]
    [InlineData(2, 3, 4, 5, "Destroy 4 boxes", "Explode 2 barrels", "Clear 6 scenarios")]
    [InlineData(3, 6, 0, 1, "Get kicked by a horse", "Kill 15 bandits", "Destroy 9 cactus")]
    public void QuestGoalsGrowWithTheQuestLevel(int level, int first, int second, int third, params string[] titles)
    {
        Play.Match(1, () => { SavedQuests(first, second, third); PlayerPrefs.SetInt("ql", level); });
        // Goals scale with the quest level: "Kill 5 bandits" at level 1 becomes 15 at level 3, and
        // "Clear 3 scenarios" becomes 6 at level 2.
        Assert.Equal(titles, Array.ConvertAll(Quests.manager.questTitle, t => t.text));
    }

    [Fact]
    public void AQuestPaysOnceAndTheThirdDoneRaisesTheQuestLevelForNewQuests()
    {
        // The second and third quests are already marked done, so only the first is newly finished
        // here.
        Commands play = Play.Match(1, () => { SavedQuests(5, 0, 1); PlayerPrefs.SetInt("sQc", 1); PlayerPrefs.SetInt("tQc", 1); });
        stats.completedLevels = 3;
        stats.killedBandits = 5;
        NoVideo();
        string log = MenuTests.Log(() => DieForGood(play, "key d", "key a", "key d", "key a")); // papers switched while the bar fills
        // Only the first quest pays its 20; the done second quest pays nothing again, although 5
        // bandits were killed.
        Assert.Equal(20, stats.totalBankBalance);
        Assert.Equal(2, PlayerPrefs.GetInt("ql"));
        // The switching keys must not repeat the all-done message or the game over screen.
        Assert.Single(log.Split('\n'), l => l.Contains("ALL QUESTS COMPLETED!"));
        Assert.Single(log.Split('\n'), l => l.Contains("Showing Game Over"));

        play.Run("click btRestart");
        // All three done raises the quest level to 2; after the restart, the done marks are
        // cleared and no trace is shown.
        Assert.Equal(2, Quests.manager.questLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("aQc"));
        Assert.Equal(0, PlayerPrefs.GetInt("sQc"));
        Assert.DoesNotContain(Quests.manager.trace, t => t.activeSelf);
    }

    [Theory]
    [InlineData("watch", "Kill 5 bandits")]
    [InlineData("skip", "Die on a bear trap")]
    public void AWatchedVideoGivesNewQuestsAndASkippedOneNothing(string viewer, string first)
    {
        Commands play = Play.Match(1, () => SavedQuests(2, 4, 6));
        DieForGood(play);
        play.Run("video " + viewer);
        play.Run("click btSwitch");
        play.Run("click btNewQuests");
        play.Run("wait 1");
        Assert.Equal(first, Quests.manager.questTitle[0].text);
        // A watched video replaces the quests, so index 0 ("Kill 5 bandits") is first; a skipped
        // one keeps index 2 ("Die on a bear trap").
        Assert.Equal(viewer == "watch" ? 0 : 2, PlayerPrefs.GetInt("fQ"));
    }

    [Fact]
    public void Job16_TheFirstBankGiftPays500AndShowsTheTimeToTheNext()
    {
        Commands play = Play.Match();
        // The four steps bump the gift safe.
        foreach (string step in new[] { "up", "up", "left", "left" }) play.Run("swipe " + step);
        Assert.Equal("+ $500", MainUI.manager.giftRewardText.text);
        Assert.Equal(500 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        // The first gift pays 500, sets the gift level to 1, removes the safe and starts a timer
        // of just under five minutes.
        Assert.Equal(1, PlayerPrefs.GetInt("gl"));
        Assert.Null(Level.manager.gift);
        Assert.StartsWith("0:05:", Play.Find("giftTimer").GetComponent<TextMesh>().text);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ALaterGiftPays100To149()
    {
        Commands play = Play.Match(1, () =>
        {
            PlayerPrefs.SetInt("hfg", 100);
            PlayerPrefs.SetInt("gl", 3);
            // lts holds a DateTime as its ToBinary text; seven hours ago means the next gift is
            // due.
            PlayerPrefs.SetString("lts", DateTime.Now.AddHours(-7).ToBinary().ToString());
        });
        foreach (string step in new[] { "up", "up", "left", "left" }) play.Run("swipe " + step);
        // The payout lies between 100 and 149, the text shows the same amount, and the gift level
        // goes from 3 to 4.
        Assert.InRange(stats.totalBankBalance, 100, 149);
        Assert.Equal("+ $" + stats.totalBankBalance, MainUI.manager.giftRewardText.text);
        Assert.Equal(4, PlayerPrefs.GetInt("gl"));
    }

    [Theory]
    [InlineData(1, "0:05:")]
    [InlineData(2, "0:29:")]
    [InlineData(3, "0:59:")]
    [InlineData(4, "2:59:")]
    [InlineData(5, "5:59:")]
    public void TheNextGiftWaitsLongerByGiftLevel(int level, string timer)
    {
        Play.Match(1, () =>
        {
            PlayerPrefs.SetInt("hfg", 100);
            PlayerPrefs.SetInt("gl", level);
            // Setting lts to now makes each level's whole wait show: level 2 waits under 30
            // minutes, so the timer starts with "0:29:".
            PlayerPrefs.SetString("lts", DateTime.Now.ToBinary().ToString());
        });
        Assert.Null(Level.manager.gift);
        Assert.StartsWith(timer, Play.Find("giftTimer").GetComponent<TextMesh>().text);
    }

    [Theory]
    [InlineData("watch", true)]
    [InlineData("skip", false)]
    public void Job17_BumpingTheGoldChestOffersAVideoThatOpensItFor25To49(string viewer, bool opened)
    {
        Commands play = Play.Match(2);
        ToCityWithChest(play);
        Animator chest = Level.manager.goldChest.GetChild(0).GetComponent<Animator>();
        // The three steps bump the chest, which opens its window.
        foreach (string step in new[] { "right", "up", "right" }) play.Run("swipe " + step);
        Assert.True(game.panelChest.activeSelf);
        play.Run("video " + viewer);
        play.Run("click btChestVideo");
        play.Run("wait 1");
        Assert.Equal(opened, chest.lastTrigger == "open");
        // A watched video opens the chest for 25 to 49; a skipped one opens nothing and pays
        // nothing.
        if (opened) Assert.InRange(stats.totalBankBalance, 25, 49);
        else Assert.Equal(0, stats.totalBankBalance);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheGoldChestStandsOnlyWhenAVideoIsAvailableAndItsWindowCloses(bool video)
    {
        Commands play = Play.Match(2);
        if (!video) NoVideo();
        Vector3 spot = ToCityWithChest(play);
        // Without a video no chest is placed.
        Assert.Equal(video, Level.manager.goldChest != null);
        foreach (string step in new[] { "right", "up", "right" }) play.Run("swipe " + step);
        Assert.Equal(video, game.panelChest.activeSelf);
        // With the chest, the hero stops one tile left of its spot; without it, he walks onto the
        // spot.
        Assert.Equal(video ? spot - Vector3.right : spot, Play.Hero);
        if (!video) return;
        play.Run("click btCloseChest");
        Assert.False(game.panelChest.activeSelf);
        // Closing the window also unpauses the game.
        Assert.False(game.isPaused);
    }

    [Theory]
    [InlineData("watch", 60)]
    [InlineData("skip", 30)]
    public void Job18_AVideoAtGameOverDoublesTheMatchGoldAndASkippedOneNothing(string viewer, int gold)
    {
        Commands play = Play.Match(1, () => SavedQuests(2, 4, 6));
        // 30 gold is earned in the match.
        stats.ChangeBalance(30);
        DieForGood(play);
        play.Run("video " + viewer);
        play.Run("click btDoubleGold");
        play.Run("wait 3");
        // A watched video doubles it to 60, while a skipped one leaves 30; the saved balance
        // matches in both cases.
        Assert.Equal(gold, stats.totalBankBalance);
        Assert.Equal(gold * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(0, Debug.exceptionCount);
    }
}
