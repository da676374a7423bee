/*
 * Tests for achievements and adverts that drive the game through TestScene and read the results
 * from the game services stub and from what Debug.Log prints to Console.Out. Each test first calls
 * TestScene.Start. Achievement progress is then fed in one of two ways: AddPoints adds it
 * directly, or DieWithScore plays a run to its game over. Reported reads the achievement state
 * from PluginInterface.GameServicesInstance. Output captures the printed lines, such as the
 * OpenURL line an advert click logs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements (points at death, character unlocks, each reported once, kept in PlayerPrefs) and
/// the promo and house adverts on the game over.
/// </summary>
public class AchievementTests
{
    static bool Reported(string id)
    {
        // Reflects only reports made since the services were last created, so
        // PluginInterface.Reset makes every id read false again.
        return PluginInterface.GameServicesInstance.IsAchievementUnlocked(id);
    }

    static void AddPoints(float points)
    {
        // Adds GetPoints progress straight to the manager, with no run or game over involved.
        AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.GetPoints, points);
    }

    /// <summary>
    /// Starts a run, sets the score, kills the player and waits for the game over screen.
    /// </summary>
    static AVPromoAdRenderer DieWithScore(int score)
    {
        // The half second lets the run begin. Zero health then kills the player. The 2.5 seconds
        // cover the delay before the game over screen appears.
        MenuManager.Instance.StartGame();
        TestScene.Run(0.5f);
        GameData.score = score;
        GameData.playerHealth = 0;
        TestScene.Run(2.5f);
        Assert.True(MenuManager.Instance.gameOver.gameObject.activeInHierarchy);
        return MenuManager.Instance.gameOver.promoAd;
    }

    static string Output(Action action)
    {
        // Debug.Log writes to Console.Out, so redirecting it captures every line the action logs.
        // The finally block restores the console even if the action throws.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void DyingWithPointsReportsThePointsAchievementReached()
    {
        TestScene.Start();
        // 150000 passes the 100000 threshold but not the 1000000 one. The achievements button is
        // then expected to log the reached id.
        DieWithScore(150000);

        Assert.True(Reported("points_100000"));
        Assert.False(Reported("points_1000000"));
        Assert.Contains("points_100000", Output(MenuManager.Instance.gameOver.AchBtn_OnClick));
    }

    [Fact]
    public void UnlockingThreeCharactersReportsTheCharacterAchievement()
    {
        GameController gameController = TestScene.Start();
        SaveData.UnlockCharacter(gameController.characters[1].unlockReferenceName);
        SaveData.UnlockCharacter(gameController.characters[2].unlockReferenceName);
        // Two extra unlocks stay below this threshold; the third one crosses it, while
        // characters_all stays unreported.
        Assert.False(Reported("characters_3"));

        SaveData.UnlockCharacter(gameController.characters[3].unlockReferenceName);
        Assert.True(Reported("characters_3"));
        Assert.False(Reported("characters_all"));
    }

    [Fact]
    public void FirstGameOverShowsThePromoWhoseClickOpensTheStorePage()
    {
        TestScene.Start();
        AVPromoAdRenderer promo = DieWithScore(0);

        Assert.True(promo.gameObject.activeSelf);
        // The promo's click is expected to log an OpenURL line for its store page.
        Assert.Contains("OpenURL: market://details?id=com.torriro.smashymon", Output(promo.Click));
    }

    [Fact]
    public void TheHouseAdvertOpensItsDefaultStorePageAndCloses()
    {
        TestScene.Start();
        DieWithScore(0);
        AVAdRenderer houseAd = MenuManager.Instance.gameOver.houseAd.GetComponent<AVAdRenderer>();

        Assert.Contains("OpenURL: market://details?id=com.torriro.angrygranupupjump", Output(houseAd.Click));
        houseAd.Close();
        Assert.False(houseAd.gameObject.activeSelf);
    }

    [Fact]
    public void AnAchievementIsReportedOnlyOnce()
    {
        TestScene.Start();
        // 60000 alone stays below 100000; the second 60000 makes 120000 and crosses it.
        AddPoints(60000);
        Assert.False(Reported("points_100000"));
        AddPoints(60000);
        Assert.True(Reported("points_100000"));

        // Fresh services: a report already made is not made again.
        PluginInterface.Reset();
        AddPoints(60000);
        // The manager remembers that it already reported the id, so new services never hear of it.
        Assert.False(Reported("points_100000"));
    }

    [Fact]
    public void ProgressSurvivesAReload()
    {
        TestScene.Start();
        AddPoints(60000);

        // Dropping the singleton forces a new manager, which can only reach 120000 if it reloads
        // the first 60000 from saved progress.
        AVAchievementManager.m_Instance = null;
        AddPoints(60000);

        Assert.True(Reported("points_100000"));
    }

    [Fact]
    public void ThePromoStaysHiddenWhenItsCharacterIsUnlocked()
    {
        GameController gameController = TestScene.Start();
        SaveData.UnlockCharacter(gameController.characters[6].unlockReferenceName);

        AVPromoAdRenderer promo = DieWithScore(0);

        Assert.False(promo.gameObject.activeSelf);
    }
}
