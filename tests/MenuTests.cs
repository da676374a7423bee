/*
 * Tests for the menu screens: start, pause, settings, game over, gift, hatching, character select,
 * trial and purchase. Each test first calls TestScene.Start, plays through TestScene.Run and held
 * keys, then presses the screens' button handlers directly. Results are read from SaveData,
 * PlayerPrefs, the game services leaderboards and the objects' activeSelf flags. PlayAndDie is the
 * shared way to reach a game over: one tap starts a run, then score and health are set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static MenuManager Menus => MenuManager.Instance;

    static GameController Begin()
    {
        return TestScene.Start();
    }

    /// <summary>
    /// Input only copies held keys at the start of each frame, so a key must stay held for at least
    /// one frame to be seen. The default RightArrow tap is what starts a run.
    /// </summary>
    static void Tap(KeyCode key = KeyCode.RightArrow) => TestScene.Hold(key, TestScene.Frame);

    // A run that ends with that score; the game over shows two seconds after death.
    static GameOver PlayAndDie(int score = 0)
    {
        Tap();
        GameData.score = score;
        GameData.playerHealth = 0;
        TestScene.Run(2.5f);
        // activeSelf here checks the game over screen's own flag, not whether its parents are
        // active.
        Assert.True(Menus.gameOver.gameObject.activeSelf);
        return Menus.gameOver;
    }

    /// <summary>
    /// Board 0 holds the normal best score and board 2 the medieval one, as
    /// EachModeKeepsItsOwnBestScoreAndBoard shows.
    /// </summary>
    static long Board(int i) => PluginInterface.GameServicesInstance.GetLeaderboardScore(PluginInterface.GameServicesInstance.leaderBoardList[i]);

    [Fact]
    public void StartScreenButtonsOpenTheirScreensAndATapStartsARun()
    {
        Begin();
        StartScreen start = Menus.startScreen;
        // No fantasy or pumpkin character played yet: the try button shows.
        Assert.True(start.tryBtn.activeSelf);
        Assert.False(start.characterNotice.gameObject.activeSelf);

        // Unlocking these two characters is expected to hide the try button once the start screen
        // refreshes on returning from the select screen.
        SaveData.UnlockCharacter("knight");
        SaveData.UnlockCharacter("death");
        SaveData.Coins = 100;
        start.CharacterBtn_OnClick();
        Assert.True(Menus.characterSelect.gameObject.activeSelf);
        Assert.False(start.gameObject.activeSelf);
        Menus.characterSelect.BackBtn_OnClick();
        Assert.False(start.tryBtn.activeSelf);
        // A legendary character is locked and 100 coins can hatch.
        Assert.True(start.characterNotice.gameObject.activeSelf);

        start.SettingsBtn_OnClick();
        Assert.True(Menus.settingsScreen.gameObject.activeSelf);
        Assert.False(Menus.hud.gameObject.activeSelf);
        Menus.settingsScreen.BackBtn_OnClick();
        Assert.True(start.gameObject.activeSelf);

        // The HUD's side buttons are on screen under the start screen.
        Menus.hud.LeftBtn_OnDown();
        TestScene.Run(TestScene.Frame);
        Assert.True(Menus.IsInGame());
        // Pressing the side button both starts the run and counts it as the first play.
        Assert.Equal(1, SaveData.TotalPlays);
        Assert.True(Menus.hud.pauseBtn.activeSelf);
    }

    [Fact]
    public void EscapePausesTheRunSavesTheTogglesAndResumeGoesOn()
    {
        GameController gc = Begin();
        Tap();
        GameData.score = 40000;
        TestScene.Run(1);
        // One frame of Escape is enough to pause the run mid-game.
        TestScene.Hold(KeyCode.Escape, TestScene.Frame);
        PauseScreen pause = Menus.pauseScreen;
        Assert.True(pause.gameObject.activeSelf);
        Assert.True(Menus.hud.gameObject.activeSelf);
        Assert.True(Menus.AnimationsStopped);
        Vector3 at = gc.GetPlayer().transform.position;
        TestScene.Run(1);
        // While paused, a full second of frames must leave the player exactly where it was.
        Assert.Equal(at, gc.GetPlayer().transform.position);

        pause.MuteBtn_OnClick();
        pause.QualityBtn_OnClick();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(LightShadows.None, pause.gameLight.shadows);
        // The GetInt defaults are the opposite of the expected values, so these asserts only pass
        // if the toggles actually wrote their keys.
        Assert.Equal(1, PlayerPrefs.GetInt("Muted", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("HighQuality", 1));

        string shown = Menus.hud.scoreTxt.text;
        pause.ResumeBtn_OnClick();
        Assert.Equal(shown, Menus.hud.scoreTxt.text);
        // Checks that the 40000 score reached the HUD, so the equality above compares a real score
        // rather than an empty one.
        Assert.NotEqual("$0", shown);
        Assert.True(Menus.IsInGame());
        Assert.False(pause.gameObject.activeSelf);
        TestScene.Run(0.5f);
        // Half a second after resuming, the player is expected to have moved again.
        Assert.NotEqual(at, gc.GetPlayer().transform.position);
    }

    [Fact]
    public void SettingsFromTheGameOverToggleAndGoBackThere()
    {
        Begin();
        GameOver over = PlayAndDie();
        // Waits for the game over's buttons, which become usable about 1.5 seconds after it shows.
        TestScene.Run(1.5f);
        over.SettingsBtn_OnClick();
        SettingsScreen settings = Menus.settingsScreen;
        settings.MuteBtn_OnClick();
        settings.QualityBtn_OnClick();
        Assert.True(SaveData.Muted);
        Assert.False(SaveData.HighQuality);
        // The flag is set first so that resetting the tutorial has something to clear.
        SaveData.RampageTutorial = true;
        settings.ResetTutorial_OnClick();
        Assert.False(SaveData.RampageTutorial);
        settings.RestoreBtn_OnClick();
        // Restoring with no purchase on record is expected to unlock nothing.
        Assert.False(SaveData.CharacterUnlocked("jawz"));
        settings.LeftHandModeBtn_OnClick();
        Assert.Equal(settings.radiobuttonPress, settings.leftHandModeSprite.sprite);

        settings.BackBtn_OnClick();
        Assert.True(over.gameObject.activeSelf);
        Assert.False(settings.gameObject.activeSelf);
        over.RetryBtn_OnClick();
        Tap();
        Assert.True(Menus.hud.gaugeLeft.activeSelf);
        // Left-hand mode, set in settings, carries into the next run: the left gauge shows in
        // place of the normal one.
        Assert.False(Menus.hud.gauge.activeSelf);
    }

    [Fact]
    public void GameOverPrintsTheScoreKeepsTheBestAndRetryGoesToTheStart()
    {
        GameController gc = Begin();
        GameOver over = PlayAndDie(12345);
        // The headline must be one of the first character's headlines, upper-cased.
        Assert.Contains(over.headline.text, gc.GetCharacterPrefabs()[0].headlines.Select(h => h.ToUpper()));
        // The score is shown with a dollar sign and a thousands separator, so 12345 prints as
        // $12,345.
        Assert.Contains("$12,345", over.subText.text);
        Assert.Equal(12345, SaveData.BestScore);
        Assert.Equal(12345, Board(0));
        Assert.Equal("Best:$12,345", over.bestScore.text);

        TestScene.Run(1.5f);
        Assert.True(over.retryBtn.activeSelf);
        over.RetryBtn_OnClick();
        Assert.True(Menus.startScreen.gameObject.activeSelf);
        Assert.False(Menus.IsInGame());
        // Retry goes back to the start screen and puts the player at the origin.
        Assert.Equal(Vector3.zero, gc.GetPlayer().transform.position);
    }

    [Fact]
    public void EachModeKeepsItsOwnBestScoreAndBoard()
    {
        GameController gc = Begin();
        SaveData.BestScore = 500;
        SaveData.UnlockCharacter("knight");
        SaveData.CurrentCharacter = "knight";
        // SetUpPlayer is needed so the new CurrentCharacter applies before the run starts.
        gc.SetUpPlayer();
        PlayAndDie(9000).RetryBtn_OnClick();
        PlayAndDie(100);
        // The knight runs score 9000 and then 100. The medieval best keeps 9000, because the lower
        // score does not replace it.
        Assert.Equal(9000, SaveData.BestMedievalScore);
        Assert.Equal(9000, Board(2));
        Assert.Equal(500, SaveData.BestScore);
        // The preset 500 was never submitted, so board 0 stays at 0 even though the normal best is
        // 500.
        Assert.Equal(0, Board(0));
    }

    [Fact]
    public void TheFirstGameOverShowsOnlyTheGiftBarAndALaterOneTheBuyPanel()
    {
        Begin();
        GameOver over = PlayAndDie();
        // Of the three slide-in bars, only the second one, the gift bar, shows at the first game
        // over.
        Assert.Equal(new[] { false, true, false }, over.slideInBars.Select(b => b.gameObject.activeSelf));
        Assert.False(over.buyCharacterPanel.gameObject.activeSelf);

        over.RetryBtn_OnClick();
        SaveData.TotalPlays = 10;
        SaveData.GameTime = 400;
        RetentionSaveData.ClaimGift();
        PlayAndDie();
        Assert.True(over.buyCharacterPanel.gameObject.activeSelf);
        Assert.True(over.newspaper.activeSelf);
        // The run after the count was set to 10 makes TotalPlays 11, and the buy panel records
        // that count when it shows.
        Assert.Equal(11, SaveData.LastBuyPanelPlays);
    }

    [Fact]
    public void AfterANewCharacterTheGameOverOffersTheRatePrompt()
    {
        Begin();
        SaveData.UnlockCharacter("knight");
        GameOver over = PlayAndDie();
        Assert.True(over.slideInBars[0].gameObject.activeSelf);
        // After a new character has been unlocked, the first bar and the rate panel are both
        // expected to show.
        Assert.True(over.ratePanel.activeSelf);
        over.RateBtn_OnClick();
        Assert.True(SaveData.Rated);
    }

    static void GiftDueIn(double seconds)
    {
        // Backdates the last gift by six hours minus the given seconds, so the next gift falls due
        // that many seconds from now. For example, 90 gives a last gift 5 h 58 min 30 s ago. The
        // following frame refreshes the countdown text.
        PlayerPrefs.SetString("LastGiftTime", DateTime.UtcNow.AddSeconds(seconds - 6 * 3600).Ticks.ToString());
        TestScene.Run(TestScene.Frame);
    }

    [Fact]
    public void TheGiftCountdownShowsSecondsMinutesOrHours()
    {
        Begin();
        GameOver over = PlayAndDie();
        Assert.True(over.giftBtn.activeSelf);
        Assert.Equal("Free Gift", over.giftTxt.text);
        GiftDueIn(30.9);
        // 30.9 seconds shows as 30S, dropping the fraction; 90 seconds below shows as 2M, rounding
        // up; six hours shows as 6H.
        Assert.Equal("Free Gift: 30S", over.giftTxt.text);
        Assert.False(over.giftBtn.activeSelf);
        GiftDueIn(90);
        Assert.Equal("Free Gift: 2M", over.giftTxt.text);
        GiftDueIn(6 * 3600);
        Assert.Equal("Free Gift: 6H", over.giftTxt.text);
    }

    [Fact]
    public void TheGiftCreditsItsCoinsAndTheNextOneWaits()
    {
        Begin();
        GameOver over = PlayAndDie();
        GiftPanel gift = over.giftPanel;
        over.GiftBtn_OnClick();
        Assert.True(gift.gameObject.activeSelf);
        Assert.False(gift.mainGameOver.activeSelf);
        gift.TouchArea_OnClick();
        int coins = SaveData.Coins;
        // The first gift is expected to give between 100 and 119 coins.
        Assert.InRange(coins, 100, 119);
        TestScene.Run(1);
        // The video doubles the gift.
        Assert.True(gift.doubleBtn.activeSelf);
        gift.DoubleClick();
        Assert.False(gift.doubleBtn.activeSelf);
        // Doubling gives exactly twice the first amount, and PlayerPrefs saves the same total
        // under Coins.
        Assert.Equal(2 * coins, SaveData.Coins);
        Assert.Equal(SaveData.Coins, PlayerPrefs.GetInt("Coins", 0));
        gift.ResumeBtn_OnClick();
        Assert.True(gift.mainGameOver.activeSelf);
        Assert.False(gift.gameObject.activeSelf);
        Assert.False(over.giftBtn.activeSelf);
        Assert.Equal("Earned " + coins, over.giftTxt.text);
        Assert.False(RetentionSaveData.IsGiftReady());
        // The next gift is due six hours later, with a minute of slack for the time the test takes
        // to run.
        Assert.InRange(RetentionSaveData.GetTimeToNextGift(), 6 * 3600 - 60, 6 * 3600);
    }

    [Fact]
    public void GiftAmountsFollowTheGiftCount()
    {
        Begin();
        GameOver over = PlayAndDie();
        SaveData.GiftCount = 2;
        over.GiftBtn_OnClick();
        over.giftPanel.TouchArea_OnClick();
        // A gift count of 2 gives exactly 89 coins, starting from none.
        Assert.Equal(89, SaveData.Coins);
        TestScene.Run(1.5f);
        GiftBox box = over.giftPanel.giftBox;
        Assert.False(box.boxExplode.activeSelf);
        SaveData.GiftCount = 20;
        over.GiftBtn_OnClick();
        over.giftPanel.TouchArea_OnClick();
        // A gift count of 20 gives a random amount between 70 and 119 on top of the earlier 89.
        Assert.InRange(SaveData.Coins - 89, 70, 119);
        // The box bursts open again on a second gift.
        TestScene.Run(TestScene.Frame);
        Assert.True(box.boxExplode.activeSelf);
    }

    [Fact]
    public void TheSelectScreenGreysLockedOnesOffersThemAndPicksUnlockedOnes()
    {
        GameController gc = Begin();
        Menus.startScreen.CharacterBtn_OnClick();
        LanrotiaCharacterSelectScreen select = Menus.characterSelect;
        LanrotiaCharacterButton[] buttons = select.buttonHolder.GetComponentsInChildren<LanrotiaCharacterButton>();
        // There is one button per character prefab, in the same order, and only the first one is
        // white.
        Assert.Equal(gc.GetCharacterPrefabs(), buttons.Select(b => b.monster));
        Assert.Equal(Color.white, buttons[0].GetComponent<Image>().color);
        Assert.All(buttons.Skip(1), b => Assert.Equal(Color.grey, b.GetComponent<Image>().color));

        buttons[2].MyClick();
        Assert.True(select.buyBtn.activeSelf);
        select.BuyBtn_OnClick();
        // Buying the knight at index 2 with no paid answer from billing leaves it locked and keeps
        // the default character.
        Assert.False(SaveData.CharacterUnlocked("knight"));
        Assert.Equal("unlockeddefault", SaveData.CurrentCharacter);

        SaveData.UnlockCharacter("knight");
        select.BackBtn_OnClick();
        Menus.startScreen.CharacterBtn_OnClick();
        // Reopening the select screen recolours the newly unlocked button white.
        Assert.Equal(Color.white, buttons[2].GetComponent<Image>().color);
        buttons[2].MyClick();
        Assert.False(select.buyBtn.activeSelf);
        select.BackBtn_OnClick();
        Tap();
        Assert.Equal("knight", gc.GetPlayer().unlockReferenceName);
        Assert.True(gc.fantasyWorld.gameObject.activeSelf);
        // Playing as the knight runs in the fantasy world and hides the city.
        Assert.False(gc.cityWorld.gameObject.activeSelf);
    }

    [Fact]
    public void AnInstalledPromotedGameGrantsItsCharacterOnTheSelectScreen()
    {
        Begin();
        PluginInterface.NativeInstance.MarkAppInstalled("com.torriro.smashymon");
        Menus.RestartGame();
        // A restart notices the installed game, grants its character, selects it and shows it on
        // the select screen as free.
        Assert.True(SaveData.CharacterUnlocked("jawz"));
        Assert.Equal("jawz", SaveData.CurrentCharacter);
        Assert.True(Menus.characterSelect.gameObject.activeSelf);
        Assert.Equal("FREE!", Menus.characterSelect.monsterText.text);
    }

    [Fact]
    public void HatchingTakesAHundredCoinsAndDoesNothingWithFewer()
    {
        Begin();
        GameOver over = PlayAndDie();
        SaveData.Coins = 100;
        // One frame lets the game over show the hatch button for the new coin total.
        TestScene.Run(TestScene.Frame);
        Assert.True(over.characterBtn.activeSelf);
        over.CharacterBtn_OnClick();
        Assert.Equal(0, SaveData.Coins);
        Assert.Equal(2, SaveData.CharactersUnlocked);
        Assert.True(over.characterPanel.monsterIcon.gameObject.activeSelf);
        // The hatch costs all 100 coins and makes two characters unlocked, the default plus the
        // new one.
        Assert.True(RetentionSaveData.RecievedFreeCharacter);

        over.CharacterBtn_OnClick();
        Assert.Equal(2, SaveData.CharactersUnlocked);
        Assert.False(over.characterPanel.monsterIcon.gameObject.activeSelf);
        // The second hatch has no coins to spend, so nothing unlocks and the panel asks for the
        // full 100.
        Assert.Equal("You need 100 more coins", over.characterPanel.text.text);
    }

    [Fact]
    public void ATrialAfterAVideoLastsThreeRunsEachEndingOnTheBuyPanel()
    {
        GameController gc = Begin();
        StartScreen start = Menus.startScreen;
        start.TryBtnPressed();
        Assert.True(start.tryPanel.gameObject.activeSelf);
        start.tryPanel.WatchVideoBtn_OnClick();
        string tried = GameData.TrialCharacter;
        Assert.True(GameData.InTrial);
        Assert.False(SaveData.CharacterUnlocked(tried));
        Assert.Equal(tried, gc.GetPlayer().unlockReferenceName);
        Assert.False(start.tryPanel.gameObject.activeSelf);

        for (int run = 1; run <= 3; run++)
        {
            GameOver over = PlayAndDie();
            Assert.True(over.buyCharacterPanel.gameObject.activeSelf);
            Assert.Contains(tried.ToUpper(), over.buyCharacterPanel.text.text);
            // The trial stays on after runs 1 and 2 and ends with run 3. Buying on each panel
            // without a paid billing answer unlocks nothing.
            Assert.Equal(run < 3, GameData.InTrial);
            over.buyCharacterPanel.BuyBtn_OnClick();
            over.RetryBtn_OnClick();
        }
        Assert.False(SaveData.CharacterUnlocked(tried));
        Assert.Equal("unlockeddefault", gc.GetPlayer().unlockReferenceName);
    }

    [Fact]
    public void APaidPurchaseUnlocksTheCharacterAndShowsItOnTheSelectScreen()
    {
        GameController gc = Begin();
        Menus.startScreen.CharacterBtn_OnClick();
        LanrotiaCharacterSelectScreen select = Menus.characterSelect;
        LanrotiaCharacterButton knight = select.buttonHolder.GetComponentsInChildren<LanrotiaCharacterButton>()[2];
        knight.MyClick();
        // The billing stub answers paid, so this purchase succeeds, unlike the unpaid one in the
        // select-screen test.
        PluginInterface.BillingInstance.SetAnswerPaid(true);
        select.BuyBtn_OnClick();
        Assert.True(SaveData.CharacterUnlocked("knight"));
        Assert.True(select.gameObject.activeSelf);
        Assert.Equal(knight.monster.spriteicon, select.monsterIcon.sprite);
        Assert.Equal("UNLOCKED!", select.monsterText.text);
        Assert.False(select.buyBtn.activeSelf);
        Assert.Equal("knight", gc.GetPlayer().unlockReferenceName);
    }
}
