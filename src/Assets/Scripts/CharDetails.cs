/*
 * Holds per-character data as parallel arrays indexed by character number, plus PlayerPrefs key
 * names and save constants. Each per-character array has fourteen entries in the same order, so
 * one index reads a character's stats, sounds, save keys and starting theme together. Adding a
 * character means extending every one of those arrays at the same index.
 */
using UnityEngine;

// Tabela dos personagens, na ordem dos nomes do LanguageDictionary
public static class CharDetails
{
    //Chaves do PlayerPrefs
    public static string bankBalance = "bb";
    public static string overallBestLevel = "obl";

    //Multiplicadores para salvar os valores
    public static int standardSaveMultiplier = 7;
    /// <summary>
    /// Holds one entry per character index, fourteen primes in all, none of them equal to the
    /// standard multiplier of 7.
    /// </summary>
    public static int[] saveMultipliers = { 3, 5, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53 };

    public static int reviveCost = 50;

    //Cor da interface nas fases claras
    public static Color darkUI = new Color32(66, 45, 31, 255);

    //Os dois desenvolvedores
    public static int[] devNumber = { 12, 13 };

    /// <summary>
    /// For example, index 10 reads Blacksmith, with price 700, power 3, range 1, fire rate 0.6 and
    /// first theme 2 (mine).
    /// </summary>
    public static string[] name = { "Sheriff", "Machete", "Dancer", "Butcher", "Tomahawk", "Gunslinger", "Cowboy", "Cowgirl", "Chief", "Blondie", "Blacksmith", "Miner", "Evbetec", "Torverel" };
    public static bool[] isMale = { true, true, false, true, true, true, true, false, true, false, true, true, true, true };
    /// <summary>
    /// SelectCharacter.isOwned treats a price of 0 as owned from the start, which covers indexes 0,
    /// 12 and 13. Every other character needs its charLockName key set to 1.
    /// </summary>
    public static int[] price = { 0, 250, 300, 350, 400, 450, 500, 550, 600, 650, 700, 750, 0, 0 };

    //Mesmas chaves que o IAPmanager.Unlock salva
    public static string[] charLockName = { "char01", "char02", "char03", "char04", "char05", "char06", "char07", "char08", "char09", "char10", "char11", "char12", "char13", "char14" };

    //Atributos
    public static int[] initialLifeCount = { 3, 3, 2, 3, 3, 3, 3, 2, 3, 2, 3, 3, 3, 3 };
    public static int[] weaponPower = { 1, 2, 1, 2, 2, 1, 1, 1, 2, 1, 3, 2, 3, 3 };
    public static int[] weaponRange = { 4, 1, 1, 1, 3, 4, 5, 4, 5, 4, 1, 1, 6, 6 };
    public static float[] fireRate = { 0.4f, 0.3f, 0.3f, 0.5f, 0.5f, 0.25f, 0.5f, 0.4f, 0.6f, 0.3f, 0.6f, 0.5f, 0.2f, 0.2f };
    public static bool[] hasHat = { true, true, false, false, false, true, true, true, false, true, false, true, true, true };
    public static bool[] hasBullet = { true, false, false, false, false, true, true, true, true, true, false, false, true, true };
    public static bool[] dualWeapons = { false, false, false, false, false, true, false, false, false, true, false, false, true, true };
    public static int[] bangSprite = { 0, 1, 2, 1, 1, 0, 0, 0, 0, 0, 1, 1, 0, 0 };

    //Sons
    public static string[] attackSound = { "pistol01", "knifeSwing", "kiss", "cleaver", "tomahawk", "pistol02", "rifle", "pistol01", "bow", "pistol02", "hammer", "pickaxe", "pistol01", "pistol02" };
    /// <summary>
    /// Eight entries are null, so code that reads a hit sound from here must allow for a missing
    /// one.
    /// </summary>
    public static string[] hitSound = { null, "stab", "slap", "stab", "stab", null, null, null, null, null, "hammerHit", "stab", null, null };
    public static string[] ricochetSound = { "ricochet", "ricochetBladeMelee", "ricochetBladeMelee", "ricochetBladeMelee", "ricochetBladeMelee", "ricochet", "ricochet02", "ricochet", "ricochetArrow", "ricochet", "ricochetBladeMelee", "ricochetBladeMelee", "ricochet", "ricochet" };

    //Recordes
    public static string[] bestLevel = { "bl00", "bl01", "bl02", "bl03", "bl04", "bl05", "bl06", "bl07", "bl08", "bl09", "bl10", "bl11", "bl12", "bl13" };
    public static string[] leaderboard = { "YOUR_SHERIFF_LEADERBOARD_ID", "YOUR_MACHETE_LEADERBOARD_ID", "YOUR_DANCER_LEADERBOARD_ID", "YOUR_BUTCHER_LEADERBOARD_ID", "YOUR_TOMAHAWK_LEADERBOARD_ID", "YOUR_GUNSLINGER_LEADERBOARD_ID", "YOUR_COWBOY_LEADERBOARD_ID", "YOUR_COWGIRL_LEADERBOARD_ID", "YOUR_CHIEF_LEADERBOARD_ID", "YOUR_BLONDIE_LEADERBOARD_ID", "YOUR_BLACKSMITH_LEADERBOARD_ID", "YOUR_MINER_LEADERBOARD_ID", "YOUR_EVBETEC_LEADERBOARD_ID", "YOUR_TORVEREL_LEADERBOARD_ID" };

    // 0 = cidade, 1 = saloon, 2 = mina, 3 = deserto
    public static int[] firstLevelTheme = { 0, 3, 1, 0, 3, 0, 3, 0, 3, 1, 2, 2, 0, 0 };
}
