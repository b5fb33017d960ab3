/*
 * Drives the game's pause, settings, shop, purchase, credits and game over screens through
 * scripted commands and checks scene state, saved preferences, platform calls and console output.
 * Each test gets a freshly loaded scene from Play.Start or Play.Match, feeds it command strings
 * such as "click", "key", "swipe", "tap" and "wait", and then reads the static managers
 * (Game.manager, MainUI.manager, Level.manager, Stats.manager, Player.controller) that the loaded
 * scene set. Log captures what is written to Console.Out during one action, so link, sign-in,
 * store and recording calls can be checked by their text. Most tests end by requiring
 * Debug.exceptionCount to still be zero, a counter Play.Start resets.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    // What the game logs while the action runs.
    internal static string Log(Action action)
    {
        TextWriter saved = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(saved); }
        return log.ToString();
    }

    /// <summary>
    /// Commands run in order, each to completion, so every line sees the state the earlier ones
    /// left.
    /// </summary>
    static void Run(Commands play, params string[] lines)
    {
        foreach (string line in lines) play.Run(line);
    }

    // From Downtown's first tile: past the arrow that opens the gates, onto the middle exit.
    static readonly string[] toTheExit = { "swipe up", "swipe up", "swipe up", "swipe up", "swipe up" };

    // The hero falls, the second chance is refused with Escape, the game over screen follows.
    static void Die(Commands play)
    {
        // Three damage at once. The default character has 3 lives, per the character theory's
        // first row, so this empties them.
        Player.controller.TakeDamage(3);
        // The two-second wait comes before Escape so the key lands on the second-chance offer. The
        // five-second wait lets the game over screen appear before the caller checks it.
        Run(play, "wait 2", "key escape", "wait 5");
    }

    /// <summary>
    /// Read through MainUI.manager on every access, so it follows whichever scene is currently
    /// loaded.
    /// </summary>
    static Animation Papers { get { return MainUI.manager.papers.GetComponent<Animation>(); } }

    /// <summary>
    /// Escape pauses and shows the pause and quest panels. btResume hides the pause panel but keeps
    /// the game paused behind a countdown that starts at "3".
    /// </summary>
    [Fact]
    public void Job19_PauseShowsTheQuestsAndResumesAfterA321CountdownAndTheBackgroundPauses()
    {
        Commands play = Play.Match();
        play.Run("key escape");
        Assert.True(Game.manager.isPaused);
        Assert.True(Game.manager.panelPause.activeSelf);
        Assert.True(MainUI.manager.panelQuests.activeSelf);

        play.Run("click btResume");
        Assert.False(Game.manager.panelPause.activeSelf);
        Assert.True(Game.manager.countdown.activeSelf);
        Assert.Equal("3", Level.manager.countdown.text);
        Assert.True(Game.manager.isPaused);

        // Pressing pause while the countdown runs does not reopen the pause panel, and the
        // countdown still ends within the next 2.5 seconds.
        play.Run("click btPause");
        Assert.False(Game.manager.panelPause.activeSelf);
        play.Run("wait 2.5");
        Assert.False(Game.manager.isPaused);
        Assert.False(Game.manager.countdown.activeSelf);

        // Sending the app to the background pauses the game and opens the pause panel, as Escape
        // did.
        play.Run("background");
        Assert.True(Game.manager.isPaused);
        Assert.True(Game.manager.panelPause.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// Unlike btResume from the pause panel in the test above, resuming from the journal tile's
    /// pause unpauses at once with no countdown.
    /// </summary>
    [Fact]
    public void Job19_TheJournalTilePausesWithTheQuestsAndResumesWithoutCountdown()
    {
        Commands play = Play.Match();
        Run(play, "swipe right", "swipe right", "swipe up", "swipe up", "swipe up");
        // The hero starts on (0,0,0). Two right swipes give x = 2 and three up swipes give z = 3,
        // the journal tile.
        Assert.Equal(new Vector3(2, 0, 3), Play.Hero);
        Assert.True(Game.manager.isPaused);
        Assert.True(MainUI.manager.panelQuests.activeSelf);
        Assert.False(Level.manager.journal.GetChild(0).gameObject.activeSelf);

        play.Run("click btResume");
        Assert.False(Game.manager.isPaused);
        Assert.False(Game.manager.countdown.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job20_SettingsOpenAndCloseAndShadowsAndSoundAreKeptAcrossARestart()
    {
        // With "tutorial" set to 1, btStart later goes straight into a match.
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        play.Run("click btSettings");
        Assert.True(MainUI.manager.darkBG.activeSelf);
        // The animation names show the slide direction: the panel opens with PanelRightCenter and
        // closes with PanelCenterRight.
        Assert.Equal("PanelRightCenter", MainUI.manager.panelSettings.GetComponent<Animation>().lastPlayed);
        Assert.True(Game.manager.isPaused);
        // With settings open, Escape closes the panel instead of quitting.
        Run(play, "click btShadows", "click btSound", "key escape");
        Assert.False(MainUI.manager.darkBG.activeSelf);
        Assert.Equal("PanelCenterRight", MainUI.manager.panelSettings.GetComponent<Animation>().lastPlayed);
        Assert.False(play.quit);

        // Restarting from pause returns to the menu, and the earlier toggles still hold: Fastest
        // quality, volume 0, and both buttons offering to enable.
        Run(play, "click btStart", "click btPause", "click btPauseRestart");
        Assert.False(Game.manager.hasStarted);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal(LanguageDictionary.stringList["ENABLE\nSHADOWS"], MainUI.manager.shadowsText.text);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(LanguageDictionary.stringList["ENABLE\nAUDIO"], Play.Find("btSound").GetComponent<stSound>().audioText.text);

        // Toggling again gives Fast quality and volume 1. Both keys then read 0, which is the
        // stored form of shadows and sound on, or the unset default, since GetInt also returns 0
        // for a missing key.
        Run(play, "click btSettings", "click btShadows", "click btSound");
        Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("QualitySettings"));
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job20_ExtraMoneyTheLinkAndResetThenEscapeClosesSettingsElseQuits()
    {
        Commands play = Play.Start(prefs: () => { PlayerPrefs.SetInt("tutorial", 1); PlayerPrefs.SetInt("ltBandits", 7); });
        // Each btMoney click adds 50 gold, so two give 100. The saved balance is that amount times
        // CharDetails.standardSaveMultiplier, while Stats keeps the plain 100.
        Run(play, "click btSettings", "click btMoney", "click btMoney");
        Assert.Equal(100 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(100, Stats.manager.totalBankBalance); // what the next save writes
        // btLink's only checked effect is an "Opening URL" line written to the console.
        Assert.Contains("Opening URL: http://www.example.com/western", Log(() => play.Run("click btLink")));

        // SaveStats runs after the reset to prove it cleared the in-memory stats too. Otherwise
        // the save would write back the 7 bandits and the bank balance.
        play.Run("click btReset");
        Stats.manager.SaveStats();
        Assert.Equal(0, PlayerPrefs.GetInt("ltBandits"));
        Assert.Equal(0, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        Assert.Equal(0, PlayerPrefs.GetInt("ql"));
        Assert.True(Play.Find("pianoFall").GetComponent<AudioSource>().isPlaying);

        // The first Escape closes settings. The second, now on the menu, quits.
        play.Run("key escape");
        Assert.False(MainUI.manager.darkBG.activeSelf);
        Assert.False(play.quit);
        play.Run("key escape");
        Assert.True(play.quit);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job21_AchievementsAndLeaderboardsFromPlayAndTheirScreensAskForSignInWhenSignedOut()
    {
        // The platform instance is not reset by Play.Start, so recorded achievements and scores
        // from earlier tests are cleared here.
        PlayGamesPlatform.Instance.achievements.Clear();
        PlayGamesPlatform.Instance.scores.Clear();
        Commands play = Play.Match();
        // This shooting sequence counts 5 hard hits, which reports the achievement at 100 percent.
        Run(play, "swipe left", "swipe left", "aim up", "tap", "tap", "tap", "tap", "swipe right", "swipe right");
        Assert.Equal(5, Stats.manager.hardHits);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["YOUR_ACHIEVEMENT_ID"]);
        Run(play, toTheExit);
        Assert.Equal(1, Stats.manager.completedLevels);
        Die(play);
        // One completed level posts a score of 1 to the general board and to leaderboard index 0,
        // the default character's board.
        Assert.Equal(1, PlayGamesPlatform.Instance.scores[Leaderboard.general]);
        Assert.Equal(1, PlayGamesPlatform.Instance.scores[CharDetails.leaderboard[0]]);

        Run(play, "key escape", "click btSettings");
        Assert.Contains("Achievements: YOUR_ACHIEVEMENT_ID 100%", Log(() => play.Run("click btAchievements")));
        Assert.Contains("Leaderboards: YOUR_GENERAL_LEADERBOARD_ID 1, YOUR_SHERIFF_LEADERBOARD_ID 1", Log(() => play.Run("click btLeaderboards")));
        // After a sign-out, each button signs the player in instead of showing its list. The log
        // then has the sign-in line and no IDs.
        foreach (string button in new[] { "btAchievements", "btLeaderboards" })
        {
            PlayGamesPlatform.Instance.SignOut();
            string log = Log(() => play.Run("click " + button));
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
            Assert.Contains("Player authenticated!", log);
            Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID", log);
            Assert.DoesNotContain("YOUR_GENERAL_LEADERBOARD_ID", log);
        }
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job22_BackToTheMenuSavesStatsAndGameOverSwitchesPapersThenEscapeReloads()
    {
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        // Searched without an active filter, because Play.Find returns only active objects and the
        // shop starts hidden.
        GameObject shop = Engine.Objects.First(o => o.name == "shop");
        play.Run("click btShop");
        Assert.True(shop.activeSelf);
        play.Run("click btCloseShop");
        Assert.False(shop.activeSelf);
        Assert.False(Game.manager.isPaused);

        play.Run("click btStart");
        Run(play, toTheExit);
        // Going back to the menu from pause saves stats, so the level completed by the exit walk
        // shows in "ltLevels".
        Run(play, "click btPause", "click btPauseMenu");
        Assert.Equal(1, PlayerPrefs.GetInt("ltLevels"));
        Assert.True(MainUI.manager.panelMenu.activeSelf);
        Assert.False(Game.manager.hasStarted);

        play.Run("click btStart");
        Die(play);
        Assert.True(Game.manager.panelGameOver.activeSelf);
        // At game over the keys a and d, right and left swipes, and btSwitch each choose which
        // paper is shown.
        play.Run("key a");
        Assert.Equal("ShowQuests", Papers.lastPlayed);
        play.Run("key d");
        Assert.Equal("ShowStats", Papers.lastPlayed);
        play.Run("swipe right");
        Assert.Equal("ShowQuests", Papers.lastPlayed);
        play.Run("swipe left");
        Assert.Equal("ShowStats", Papers.lastPlayed);
        play.Run("click btSwitch");
        Assert.Equal("ShowQuests", Papers.lastPlayed);
        play.Run("tap"); // no swipe: the last one's direction is not taken again
        Assert.Equal("ShowQuests", Papers.lastPlayed);

        // Kept so that the reference check below proves Escape loaded a new scene with a new Game,
        // not just a reset of the old one.
        Game over = Game.manager;
        play.Run("key escape");
        Assert.NotSame(over, Game.manager);
        Assert.False(Game.manager.isOver);
        Assert.True(MainUI.manager.panelMenu.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// Each row gives a character index, then its lives, weapon power, weapon range and attack
    /// sound. For example, character 2 has 2 lives, power 1, range 1 and plays "kiss".
    /// </summary>
    [Theory]
    [InlineData(0, 3, 1, 4, "pistol01")]
    [InlineData(1, 3, 2, 1, "knifeSwing")]
    [InlineData(2, 2, 1, 1, "kiss")]
    [InlineData(4, 3, 2, 3, "tomahawk")]
    [InlineData(10, 3, 3, 1, "hammer")]
    public void Job23_EachCharacterGivesTheHeroItsLivesPowerRangeHatAndSound(int n, int lives, int power, int range, string attack)
    {
        Commands play = Play.Match(prefs: () => PlayerPrefs.SetInt("chosenChar", n));
        Player hero = Player.controller;
        Assert.Equal(n, hero.chosenChar);
        Assert.Equal(lives, hero.lifeCount);
        Assert.Equal(power, hero.weaponPower);
        Assert.Equal(range, hero.weaponRange);
        Assert.Equal("Weapon range: " + range, Play.Find("weaponRange").GetComponent<Text>().text);
        Assert.Equal(CharDetails.hasHat[n], hero.hat != null);

        play.Run("tap");
        // Only a sound object parented to Audio.manager counts, not another object with the same
        // name.
        AudioSource sound = Engine.Objects.First(o => o.name == attack && o.transform.parent == Audio.manager.transform).GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job23_ALockedCharacterIsOnlySelectedAndGoldBuysItThenAnOwnedOneIsPlayed()
    {
        // The player has 349 gold, one short of the 350 price for character index 3.
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt(CharDetails.bankBalance, 349 * CharDetails.standardSaveMultiplier));
        Player sheriff = Player.controller;
        // A locked character is only selected. Index 3 maps to the key "char04" (index plus one),
        // and the hero is not replaced.
        Run(play, "click btShop", "click char3");
        Assert.Equal(3, SelectCharacter.currentSelectedCharacter);
        Assert.Equal("char04", IAPmanager.characterToPurchase);
        Assert.Same(sheriff, Player.controller);
        Assert.Equal("350 GOLD\n$1.99", Play.Find("priceText").GetComponent<Text>().text);

        // 349 < 350, so the purchase does nothing: no unlock and no gold spent.
        play.Run("click btBuy");
        Assert.Same(sheriff, Player.controller);
        Assert.Equal(0, PlayerPrefs.GetInt("char04"));
        Assert.Equal(349 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));

        // btMoney adds 50, giving 399, and the purchase takes 350, leaving 49. The character is
        // unlocked, played and checked.
        Run(play, "click btSettings", "click btMoney", "click btBuy");
        Assert.Equal(49 * CharDetails.standardSaveMultiplier, PlayerPrefs.GetInt(CharDetails.bankBalance));
        Assert.Equal(1, PlayerPrefs.GetInt("char04"));
        Assert.Equal(3, Player.controller.chosenChar);
        Assert.True(SelectCharacter.manager.characterChecks[3].activeSelf);
        Assert.False(SelectCharacter.manager.characterChecks[4].activeSelf);

        Run(play, "click btShop", "click char5");
        GameObject box = Play.Find("boxMoney");
        // Index 5 costs 450 gold, shown with its store price below.
        Assert.Equal("450 GOLD\n$1.99", Play.Find("priceText").GetComponent<Text>().text);
        // Selecting an owned character closes the price box immediately. The hero is swapped only
        // after the next frame.
        SelectCharacter.manager.SelectThis(0); // what char0 calls: owned, played at once
        Assert.False(box.activeSelf);
        play.Frames(1);
        Assert.Equal(0, Player.controller.chosenChar);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// Play.Start leaves UnityPurchasing.storePays false, so both the buy button and the purchase
    /// trigger are declined.
    /// </summary>
    [Fact]
    public void Job23_TheStoreDeclinesMoneyPurchasesFromTheBuyButtonAndAPurchaseTrigger()
    {
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        Run(play, "click btShop", "click char5", "click btBuyMoney");
        Assert.Equal(0, PlayerPrefs.GetInt("char06"));
        Assert.Equal(0, PlayerPrefs.GetInt("chosenChar"));
        Assert.False(SelectCharacter.manager.characterChecks[5].activeSelf);

        Run(play, "click btCloseShop", "click btStart", "swipe right", "swipe up", "swipe up", "swipe up", "swipe up");
        // One right and four up swipes reach the purchase tile at (1,0,4). The trigger fires and
        // is removed from the trigger list, yet nothing is unlocked.
        Assert.Equal(new Vector3(1, 0, 4), Play.Hero);
        Assert.True(Stats.manager.IAPcharacterTriggered);
        Assert.Empty(Level.manager.triggerList);
        Assert.Equal(0, PlayerPrefs.GetInt("char06"));
        Assert.Equal(0, Player.controller.chosenChar);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job23_APaidPurchaseUnlocksTheCharacterAndRestoringIsNotNeededHere()
    {
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        Assert.Equal("$1.99", IAPmanager.instance.characterPrice(5));
        // With the store paying, buying index 5 stores "char06" as 1, plays the character and
        // leaves no active purchase trigger.
        UnityPurchasing.storePays = true;
        Run(play, "click btShop", "click char5", "click btBuyMoney");
        Assert.Equal(1, PlayerPrefs.GetInt("char06"));
        Assert.Equal(5, Player.controller.chosenChar);
        Assert.True(SelectCharacter.manager.characterChecks[5].activeSelf);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "purchaseTrigger" && o.activeInHierarchy);

        string log = Log(() => Run(play, "click btShop", "click btRestore"));
        // Restoring only writes a not-supported line to the log on this platform.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job23_APaidPurchaseFromATriggerPlaysTheTriggersCharacter()
    {
        Commands play = Play.Match();
        UnityPurchasing.storePays = true;
        // This is the same walk to the purchase tile as above. Here the paid purchase unlocks and
        // plays the trigger's character, index 5.
        Run(play, "swipe right", "swipe up", "swipe up", "swipe up", "swipe up");
        Assert.Equal(1, PlayerPrefs.GetInt("char06"));
        Assert.Equal(5, Player.controller.chosenChar);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// Each developer button plays its character with weapon range 6 and reports its achievement.
    /// Game over then stores 0 as the chosen character, so a restart plays character 0.
    /// </summary>
    [Theory]
    [InlineData("btEvbetec", 12, "YOUR_FIRST_DEVELOPER_ACHIEVEMENT_ID")]
    [InlineData("btTorverel", 13, "YOUR_SECOND_DEVELOPER_ACHIEVEMENT_ID")]
    public void Job24_ADeveloperFromTheCreditsIsPlayedThenSheriffAfterGameOver(string button, int n, string achievement)
    {
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        Run(play, "click btSettings", "click " + button);
        Assert.Equal(n, Player.controller.chosenChar);
        Assert.Equal(6, Player.controller.weaponRange);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements[achievement]);

        play.Run("click btStart");
        Die(play);
        Assert.Equal(0, PlayerPrefs.GetInt("chosenChar"));
        play.Run("click btRestart");
        Assert.Equal(0, Player.controller.chosenChar);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// From 500 gold the shop button shows sprites[1] after one second and sprites[0] again after
    /// two. At 499 it stays on sprites[0].
    /// </summary>
    [Theory]
    [InlineData(500, true)]
    [InlineData(499, false)]
    public void Job26_TheShopBlinksFrom500Gold(int gold, bool blinks)
    {
        Commands play = Play.Start(prefs: () => PlayerPrefs.SetInt(CharDetails.bankBalance, gold * CharDetails.standardSaveMultiplier));
        GameObject shop = Play.Find("btShop");
        Sprite[] sprites = shop.GetComponent<SwitchSprite>().sprites;
        play.Run("wait 1");
        Assert.Same(blinks ? sprites[1] : sprites[0], shop.GetComponent<Image>().sprite);
        play.Run("wait 1");
        Assert.Same(sprites[0], shop.GetComponent<Image>().sprite);
    }

    [Fact]
    public void Job26_TheThirdPersonCameraRidesOnTheHeroAndTheRecordingCallsLog()
    {
        Commands play = Play.Start();
        // The scene is rebuilt with thirdPerson set before any frame runs. The two frames then
        // parent a perspective camera with a 95-degree field of view to the hero and disable
        // CameraController.
        Engine.LoadScene(() =>
        {
            GameplayScene.Build();
            Engine.Objects.First(o => o.name == "player").GetComponent<Player>().thirdPerson = true;
        });
        play.Frames(2);
        Camera camera = Level.manager.mainCamera;
        Assert.Same(Player.controller.transform, camera.transform.parent);
        Assert.False(camera.orthographic);
        Assert.Equal(95, camera.fieldOfView);
        Assert.False(camera.GetComponent<CameraController>().enabled);

        // The recording, pause-recording and stop buttons each write their own line to the
        // console.
        string log = Log(() => Run(play, "click btSettings", "click btRecord", "click btPauseRecording", "click btStopRecording"));
        Assert.Contains("Recording gameplay for Everyplay", log);
        Assert.Contains("Pause Everyplay's gameplay recording", log);
        Assert.Contains("Stop Everyplay's gameplay recording", log);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
