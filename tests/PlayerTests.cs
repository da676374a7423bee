/*
 * Drives the built game scene through whole runs and checks what the player sees and what GameData
 * and SaveData hold after each step. Each test begins from TestScene.Start, usually through
 * StartRun, which picks a character and holds D for one frame so the menu moves into the game.
 * Tests then set GameData or SaveData fields directly, advance time with TestScene.Run, and read
 * the HUD objects that MenuManager.Instance holds. The state is static and shared, so order inside
 * a test matters: a tutorial flag set before a frame decides whether the world is frozen during
 * that frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The run through the built scene: steering, smashing, coins, cow and pumpkin modes, rampage,
/// threat, hearts, tutorials, pause, death and restart.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// The length of one simulated step, taken from TestScene so that waits of one or two frames
    /// here match its stepping.
    /// </summary>
    const float Frame = TestScene.Frame;

    /// <summary>
    /// The getter runs on every use, so it always reads whatever HUD MenuManager.Instance holds at
    /// that moment.
    /// </summary>
    static HUD Hud { get { return MenuManager.Instance.hud; } }

    /// <summary>
    /// The scene with the given character picked, on the start screen, then a tap on the right
    /// button starts the run.
    /// </summary>
    static Transform StartRun(string character = null)
    {
        GameController gameController = TestScene.Start();
        // With no character the default one from TestScene.Start is kept; otherwise the character
        // is unlocked before it is made current, and SetUpPlayer runs after both so the player
        // object matches the choice.
        if (character != null)
        {
            SaveData.UnlockCharacter(character);
            SaveData.CurrentCharacter = character;
            gameController.SetUpPlayer();
        }
        // One frame of D is the right-hand input that leaves the start screen, and the assert
        // makes sure the run really began before any test relies on it.
        TestScene.Hold(KeyCode.D, Frame);
        Assert.True(MenuManager.Instance.IsInGame());
        // The player is fetched only after the setup above, so it belongs to the chosen character.
        return gameController.GetPlayer().transform;
    }

    /// <summary>
    /// The first building on the first laid tile; tests move the player onto it to force a
    /// collision.
    /// </summary>
    static BuildingPiece StartTileBuilding()
    {
        return MenuManager.Instance.gameController.cityWorld.tiles[0].buildings[0];
    }

    /// <summary>
    /// Counts hearts by each child's own active flag, not its activeInHierarchy, so hidden hearts
    /// are those the HUD switched off; three at full health and one at health 1, as the hearts test
    /// shows.
    /// </summary>
    static int ActiveHearts()
    {
        Transform holder = Hud.heartHolder.transform;
        int count = 0;
        for (int i = 0; i < holder.childCount; i++)
        {
            if (holder.GetChild(i).gameObject.activeSelf)
                count++;
        }
        return count;
    }

    [Fact]
    public void HoldingAKeyStartsTheRunAndSteersTheMonster()
    {
        // Without StartRun the game is not yet in play, so after a second of idling the player
        // must still stand at the origin.
        GameController gameController = TestScene.Start();
        Transform player = gameController.GetPlayer().transform;
        TestScene.Run(1);
        Assert.Equal(Vector3.zero, player.position);

        // One second of the left arrow both starts the run and turns it: a yaw wrapped into 200 to
        // 300 degrees and a position with x below 0 and z above 5 show a left turn taken while
        // moving forward.
        TestScene.Hold(KeyCode.LeftArrow, 1);
        Assert.True(MenuManager.Instance.IsInGame());
        Assert.InRange(player.eulerAngles.y, 200f, 300f);
        Assert.True(player.position.x < 0 && player.position.z > 5);

        float yaw = player.eulerAngles.y;
        // Half a second of the on-screen right button adds 55 to 65 degrees, about 120 degrees a
        // second.
        Hud.RightBtn_OnDown();
        TestScene.Run(0.5f);
        Hud.RightBtn_OnUp();
        Assert.InRange(player.eulerAngles.y - yaw, 55f, 65f);
    }

    [Fact]
    public void RunningIntoBuildingsCollapsesThemAndTheHudCountsDollars()
    {
        Transform player = StartRun();
        BuildingPiece building = StartTileBuilding();
        player.position = building.transform.position;
        // The monster keeps walking during the two seconds and may hit more buildings, so score
        // and gauge are checked with at least, not equal.
        TestScene.Run(2);

        Assert.True(building.IsCollapsed());
        Assert.True(GameData.score >= building.value);
        Assert.True(GameData.rampageValue >= building.value);
        // The score text carries a dollar sign and is no longer $0 once something has been
        // smashed.
        Assert.StartsWith("$", Hud.scoreTxt.text);
        Assert.NotEqual("$0", Hud.scoreTxt.text);
    }

    [Fact]
    public void WalkingOverTheCoinOfACollapsedBuildingAddsToTheSavedCoins()
    {
        Transform player = StartRun();
        BuildingPiece building = StartTileBuilding();
        player.position = building.transform.position;
        // With the monster standing on the building, two frames are enough for the collapse, the
        // coin and its pickup.
        TestScene.Run(2 * Frame);

        Assert.True(building.IsCollapsed());
        Assert.True(SaveData.Coins >= 1);
        // The picked-up coin is switched off in place.
        Assert.False(building.coin.gameObject.activeSelf);
    }

    [Fact]
    public void CowModeCountsCowsAndPumpkinModeCountsPumpkins()
    {
        // The ufo character plays in cow mode; ?? keeps the first cow found across all laid tiles,
        // and if no tile has one, cow stays null and the next line throws.
        Transform player = StartRun("ufo");
        PropPiece cow = null;
        foreach (Tile tile in MenuManager.Instance.gameController.cityWorld.tiles)
            cow = cow ?? tile.props.Find(p => p.IsCow);
        player.position = cow.transform.position;
        // One frame on the cow scores exactly one, turns off its collider and updates the cow
        // counter.
        TestScene.Run(Frame);
        Assert.Equal(1, GameData.cowScore);
        Assert.False(cow.GetComponentInChildren<Collider>().enabled);
        Assert.Equal("1", Hud.cowScore.text);

        // A second StartRun switches to the death character, which counts pumpkins; one pumpkin
        // from the FX pool placed four units ahead is picked up within a frame.
        player = StartRun("death");
        Pumpkin pumpkin = FXManager.Instance.GetPumpkin();
        pumpkin.transform.position = player.position + new Vector3(0, 0, 4);
        TestScene.Run(Frame);
        Assert.Equal(1, GameData.pumpkinScore);
        Assert.Equal("1", Hud.pumpkinScore.text);
    }

    [Fact]
    public void AFullGaugeAndTheRampageButtonStartARampageThatLastsItsDuration()
    {
        StartRun();
        // Both earlier tutorials are marked seen, so the rampage tutorial is the one a full gauge
        // brings up, along with the button.
        SaveData.DestroyBuildingTutorial = true;
        SaveData.RearDamageTutorial = true;
        GameData.rampageValue = GameData.rampageLimit;
        TestScene.Run(Frame);
        Assert.True(Hud.rampageTutorial.activeSelf);
        Assert.True(Hud.rampageBtn.gameObject.activeSelf);

        // The rampage button also closes its tutorial.
        Hud.RampageBtn_OnClick();
        TestScene.Run(2 * Frame);
        Assert.False(Hud.rampageTutorial.activeSelf);
        Assert.True(GameData.inRampage);
        // Starting a rampage empties the gauge to 0.
        Assert.Equal(0, GameData.rampageValue);

        // Checked half a second before and after rampageDuration, so the rampage ends within a
        // one-second window around its length.
        TestScene.Run(GameData.rampageDuration - 0.5f);
        Assert.True(GameData.inRampage);
        TestScene.Run(1);
        Assert.False(GameData.inRampage);
    }

    [Fact]
    public void ThreatStarsRiseWithTheDamage()
    {
        StartRun();
        Assert.DoesNotContain(Hud.threatStars, s => s.activeSelf);
        // A score of 200000 lights the first two of the five stars, in order.
        GameData.score = 200000;
        TestScene.Run(Frame);
        Assert.Equal(new[] { true, true, false, false, false }, System.Array.ConvertAll(Hud.threatStars, s => s.activeSelf));
    }

    [Fact]
    public void HeartsShowTheHealth()
    {
        StartRun();
        TestScene.Run(Frame);
        Assert.Equal(3, ActiveHearts());
        // Health set directly shows on the next frame.
        GameData.playerHealth = 1;
        TestScene.Run(Frame);
        Assert.Equal(1, ActiveHearts());
    }

    [Fact]
    public void ATutorialShowsOnceFreezesTheWorldAndClosesByATapAfterOneSecond()
    {
        Transform player = StartRun();
        // A destroyed building together with a fifth of the gauge brings up the building tutorial.
        GameData.destroyedBuilding = true;
        GameData.rampageValue = GameData.rampageLimit / 5;
        TestScene.Run(Frame);
        Assert.True(Hud.damageBuildingsTutorial.activeSelf);
        Vector3 frozen = player.position;

        // A tap before one second is ignored: the tutorial stays and the player stays frozen.
        Hud.EndTutorial();
        TestScene.Run(0.5f);
        Assert.True(Hud.damageBuildingsTutorial.activeSelf);
        Assert.Equal(frozen, player.position);
        // 0.5 + 0.6 = 1.1 seconds passes the one-second mark, the tap hint appears, and now a tap
        // closes the tutorial and the monster moves again.
        TestScene.Run(0.6f);
        Assert.True(Hud.tapText.activeSelf);
        Hud.EndTutorial();
        TestScene.Run(Frame);
        Assert.False(Hud.damageBuildingsTutorial.activeSelf);
        Assert.NotEqual(frozen, player.position);

        // After a restart the same trigger shows nothing, since the tutorial counts as seen.
        MenuManager.Instance.RestartGame();
        TestScene.Hold(KeyCode.D, Frame);
        GameData.destroyedBuilding = true;
        GameData.rampageValue = GameData.rampageLimit / 5;
        TestScene.Run(Frame);
        Assert.False(Hud.damageBuildingsTutorial.activeSelf);
    }

    [Fact]
    public void EscapePausesAndFreezesTheWorld()
    {
        Transform player = StartRun();
        // The key is held for one frame and released, a single press.
        Input.SetKey(KeyCode.Escape, true);
        TestScene.Run(Frame);
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(GameData.IsPaused);
        Assert.True(MenuManager.Instance.pauseScreen.gameObject.activeSelf);
        Vector3 frozen = player.position;
        TestScene.Run(1);
        Assert.Equal(frozen, player.position);
    }

    [Fact]
    public void AtZeroHealthTheMonsterStopsAndTheGameOverFollowsTwoSecondsLater()
    {
        Transform player = StartRun();
        // Half a second of running first gives the monster speed that the death has to stop.
        TestScene.Run(0.5f);
        GameData.playerHealth = 0;
        TestScene.Run(Frame);
        Vector3 stopped = player.position;
        // The game over is still hidden at 1.8 seconds and shown by 2.2, so it arrives two seconds
        // after death within that 0.4-second window.
        TestScene.Run(1.8f);
        Assert.Equal(stopped, player.position);
        Assert.False(MenuManager.Instance.gameOver.gameObject.activeSelf);
        TestScene.Run(0.4f);
        Assert.True(MenuManager.Instance.gameOver.gameObject.activeSelf);
    }

    [Fact]
    public void RestartClearsEveryEffectAndPutsTheMonsterBackAtTheStart()
    {
        Transform player = StartRun();
        TestScene.Run(1);
        GameObject fountain = FXManager.Instance.GetFountain();
        Coin coin = FXManager.Instance.GetMoney();
        // The coin sits 50 to the side, beyond the pickup reach, so it is still active when the
        // restart comes.
        coin.transform.position = player.position + new Vector3(50, 0, 0);
        GameObject explosion = FXManager.Instance.GetBigExplosion();

        // RestartGame acts at once, without a frame: pooled effects are off, the player is back at
        // the origin, the score is 0 and the start screen is back.
        MenuManager.Instance.RestartGame();
        Assert.False(fountain.activeSelf || coin.gameObject.activeSelf || explosion.activeSelf);
        Assert.Equal(Vector3.zero, MenuManager.Instance.gameController.GetPlayer().transform.position);
        Assert.Equal(0, GameData.score);
        Assert.False(MenuManager.Instance.IsInGame());
    }

    [Fact]
    public void RampageNeedsAFullGaugeAndItsTimerStopsWhileTheWorldIsFrozen()
    {
        StartRun();
        // One short of rampageLimit the button does nothing.
        GameData.rampageValue = GameData.rampageLimit - 1;
        Hud.RampageBtn_OnClick();
        TestScene.Run(Frame);
        Assert.False(GameData.inRampage);

        // The rampage tutorial is marked seen so it cannot be what freezes the world here.
        SaveData.RampageTutorial = true;
        GameData.rampageValue = GameData.rampageLimit;
        Hud.RampageBtn_OnClick();
        TestScene.Run(Frame);
        Assert.True(GameData.inRampage);
        // After StopAnimations a whole second passes and rampageTime stays exactly where it was.
        MenuManager.Instance.StopAnimations();
        float left = GameData.rampageTime;
        TestScene.Run(1);
        Assert.Equal(left, GameData.rampageTime);
    }

    [Fact]
    public void ThreatFollowsTheDamageUpToTenAndNeverFalls()
    {
        StartRun();
        // Score 120000 gives threat 3; a hand-set 7 survives a frame because the score's level, 3,
        // is lower and threat never drops; a score of 1000000 lifts it to the cap of 10.
        GameData.score = 120000;
        TestScene.Run(Frame);
        Assert.Equal(3f, GameData.threatLevel, 3);
        GameData.threatLevel = 7;
        TestScene.Run(Frame);
        Assert.Equal(7f, GameData.threatLevel, 3);
        GameData.score = 1000000;
        TestScene.Run(Frame);
        Assert.Equal(10f, GameData.threatLevel, 3);
    }

    [Fact]
    public void ACoinIsPickedUpWithinEightUnitsAcrossAndCountsOnlyInGame()
    {
        // Before the run starts coins are still collected, but SaveData.Coins stays 0.
        GameController gameController = TestScene.Start();
        Coin near = FXManager.Instance.GetMoney();
        // Reach is measured across the ground only: the near coin, 30 up but about 7.07 across
        // from sqrt(5² + 5²), is taken, while the far coin at exactly 8 stays, so the reach lies
        // below 8.
        near.transform.position = new Vector3(5, 30, 5);
        Coin far = FXManager.Instance.GetMoney();
        far.transform.position = new Vector3(8, 0, 0);
        TestScene.Run(Frame);
        Assert.False(near.gameObject.activeSelf);
        Assert.True(far.gameObject.activeSelf);
        Assert.Equal(0, SaveData.Coins);

        TestScene.Hold(KeyCode.D, Frame);
        Coin coin = FXManager.Instance.GetMoney();
        // Six units ahead of the player during the run adds one to the saved coins.
        coin.transform.position = gameController.GetPlayer().transform.position + new Vector3(0, 0, 6);
        TestScene.Run(Frame);
        Assert.Equal(1, SaveData.Coins);
    }

    [Fact]
    public void TheBuildingTutorialComesBeforeTheRampageTutorial()
    {
        StartRun();
        // With both triggers at once the building tutorial wins and the rampage one waits.
        GameData.destroyedBuilding = true;
        GameData.rampageValue = GameData.rampageLimit;
        TestScene.Run(Frame);
        Assert.True(Hud.damageBuildingsTutorial.activeSelf);
        Assert.False(Hud.rampageTutorial.activeSelf);

        // 1.1 seconds passes the one-second lock; closing the building tutorial lets the rampage
        // tutorial show on the next frame.
        TestScene.Run(1.1f);
        Hud.EndTutorial();
        TestScene.Run(Frame);
        Assert.False(Hud.damageBuildingsTutorial.activeSelf);
        Assert.True(Hud.rampageTutorial.activeSelf);
    }
}
