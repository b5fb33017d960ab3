/*
 * Starts the game from the menu and checks what a launch shows: menu text in the machine's
 * language taken from LANG, with English as the fallback, the tutorial on a first launch and
 * Downtown once the tutorial is done, and the HUD and the hero's first step after Start.
 * InLanguage sets LANG only for the start and then restores it.
 */
using System;
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Theory]
    [InlineData("es_ES.UTF-8", "TOCA PARA INICIAR")]
    [InlineData("pt_BR.UTF-8", "TOQUE PARA INICIAR")]
    [InlineData("en_US.UTF-8", "TAP TO START")]
    [InlineData("de_DE.UTF-8", "TAP TO START")]
    public void Job25_TheMenuSpeaksTheMachinesLanguageElseEnglish(string lang, string tapText)
    {
        // German has no text of its own and falls back to English.
        InLanguage(lang, () => Play.Start());
        Assert.Equal(tapText, Level.manager.tapText.text);
    }

    [Theory]
    [InlineData(0, "OCULTAR\nSOMBRAS")]
    [InlineData(1, "MOSTRAR\nSOMBRAS")]
    public void Job25_TheShadowsLabelSpeaksItWithShadowsOnAndOff(int off, string label)
    {
        // A QualitySettings of 0 shows the label for turning shadows off, and 1 the label for
        // turning them on.
        InLanguage("es_ES.UTF-8", () => Play.Start(prefs: () => PlayerPrefs.SetInt("QualitySettings", off)));
        Assert.Equal(label, MainUI.manager.shadowsText.text);
        Assert.Equal(0, Debug.exceptionCount);
    }

    static void InLanguage(string lang, Action start)
    {
        // If LANG was unset, saved is null, and setting null removes the variable again in the
        // finally block, even if start throws.
        string saved = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", lang);
        try { start(); }
        finally { Environment.SetEnvironmentVariable("LANG", saved); }
    }

    [Fact]
    public void Job1_AFirstLaunchShowsTheTutorialThenDowntownAfter()
    {
        Play.Start();
        Assert.Equal("TAP TO START", Level.manager.tapText.text);
        Assert.Equal("TUTORIAL", Play.Find("tutorial01").transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text);

        // A second start with the tutorial marked done opens Downtown instead, at level count 0.
        Play.Start(prefs: () => PlayerPrefs.SetInt("tutorial", 1));
        Assert.Equal("Downtown", Play.Find("Downtown").transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal(0, Level.manager.levelCount);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void Job2_StartingShowsTheHudAndTutorialTextAndASwipeMovesTheHero()
    {
        Commands play = Play.Start();
        play.Run("click btStart");
        Assert.True(Game.manager.hasStarted);
        Assert.True(Game.manager.panelHUD.activeSelf);
        Assert.False(MainUI.manager.panelMenu.activeSelf);
        Assert.True(Play.Find("tutorialText").GetComponent<MeshRenderer>().enabled);

        // One swipe up moves the hero exactly one tile, from the origin to (0, 0, 1).
        play.Run("swipe up");
        Assert.Equal(new Vector3(0, 0, 1), Play.Hero);
        Assert.Equal(new Vector3(0, 0, 1), Player.controller.transform.position);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
