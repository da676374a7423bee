/*
 * Runs the game-over screen. Each time it opens, it picks a headline and tagline for the character
 * that was played. It records a new best score for the current mode and posts it to the matching
 * leaderboard. It then chooses one of four things to show: the try-character panel, the
 * buy-character panel, the trial's buy panel, or the slide-in bars. The newspaper scales in with
 * iTween while RotateNewsPaper spins it, reveals the scores and buttons, and slides the bottom
 * button holder up. MyUpdate keeps the coin countdown, the character bar and the gift timer text
 * current every frame.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class GameOver : Menu
{
    /// <summary>
    /// Set once the promo ad has been shown, so MyEnable shows it at most once for each instance of
    /// this screen.
    /// </summary>
    private bool shownPromo = false;

    public AVPromoAdRenderer promoAd;

    public GameController gameController;
    public GameObject retryBtn;
    public GameObject shareBtn;
    public GameObject settingsBtn;
    public GameObject leaderBtn;
    public GameObject achBtn;
    public RectTransform baseButtonHolder;
    public RenderTexture renderTexture;
    public Camera newsPaperCamera;
    public GameObject newspaper;
    public RectTransform[] slideInBars;
    public GameObject videoBtn;
    public GameObject giftBtn;
    public GameObject characterBtn;
    public TextMeshProUGUI videoText;
    public TextMeshProUGUI giftTxt;
    public TextMeshProUGUI moneyToPrizeTxt;
    public GiftPanel giftPanel;
    public HatchCharacterPanel characterPanel;

    public TextMeshProUGUI headline;
    public TextMeshProUGUI subText;
    /// <summary>
    /// Set when the gift is claimed on this showing. It stops MyUpdate from re-enabling the gift
    /// button or overwriting the "Earned" text. MyEnable clears it.
    /// </summary>
    private bool earnedThisTime = false;
    public TryCharacterPanel tryCharacterPanel;
    public BuyCharacterPanel buyCharacterPanel;
    public GameObject ratePanel;
    public GameObject videoPanel;
    public TextMeshProUGUI currentScore;
    public TextMeshProUGUI bestScore;
    public GameObject rateBtn;

    /// <summary>
    /// Open positions of the share buttons, captured in MyStart. The closed position is the anchor
    /// origin.
    /// </summary>
    public Vector2 fbStart;
    public Vector2 twitterStart;
    public RectTransform facebookBtn;
    public RectTransform twitterBtn;
    /// <summary>
    /// True while MoveShareButtons runs. Show, hide and toggle all return early until it finishes,
    /// so two slides never move the buttons at once.
    /// </summary>
    private bool movingShareBtns = false;

    public GameObject cowIcon;
    public GameObject pumpkinIcon;

    enum ShareType
    {
        FACEBOOK,
        TWITTER,
    }

    /// <summary>
    /// Tells ShareBtn_OnClick which way to toggle. It is set before the slide starts.
    /// </summary>
    private bool showingShareButtons = false;

    public GameObject houseAd;
    public GameObject httpHouseAd;

    /// <summary>
    /// Reads the editor-placed anchored positions as the open targets before collapsing both
    /// buttons to the local origin. The order matters: collapsing first would store the origin as
    /// the open position. Also subscribes VideoWatched to rewarded-video results.
    /// </summary>
    public override void MyStart()
    {
        fbStart = facebookBtn.anchoredPosition;
        twitterStart = twitterBtn.anchoredPosition;

        facebookBtn.transform.localPosition = new Vector3(0, 0, facebookBtn.transform.localPosition.z);
        twitterBtn.transform.localPosition = new Vector3(0, 0, twitterBtn.transform.localPosition.z);

        giftPanel.gameObject.SetActive(false);
        characterPanel.gameObject.SetActive(false);

        PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;

    }

    public void AchBtn_OnClick()
    {
        PluginInterface.GameServicesInstance.ShowAchievements();
    }

    public void TwitterBtn_OnClick()
    {
    }

    public void FacebookBtn_OnClick()
    {
    }


    public void LeaderBtn_OnClick()
    {

        PluginInterface.GameServicesInstance.ShowLeaderboards();

    }

    public void SettingsBtn_OnClick()
    {
        MenuManager.Instance.ShowSettingsScreen();
    }

    /// <summary>
    /// Marking the game as rated makes SlideInBars skip the rate panel on later game overs.
    /// </summary>
    public void RateBtn_OnClick()
    {
        Debug.Log("RATE_CLiCK");
        SaveData.Rated = true;
        PluginInterface.NativeInstance.OpenStoreToRate();
    }

    public void ShareBtn_OnClick()
    {
        if (movingShareBtns)
            return;

        if (showingShareButtons)
        {
            HideShareBtns();
        }
        else
        {
            ShowShareBtns();
        }
    }
    public void HideShareBtns()
    {
        if (movingShareBtns)
            return;

        showingShareButtons = false;
        // Both targets are zero, the closed position the buttons start from.
        MenuManager.Instance.StartCoroutine(MoveShareButtons(Vector2.zero, Vector2.zero));
    }
    public void ShowShareBtns()
    {
        if (movingShareBtns)
            return;

        showingShareButtons = true;
        MenuManager.Instance.StartCoroutine(MoveShareButtons(fbStart, twitterStart));
    }

    /// <summary>
    /// Slides both share buttons from their current positions to the given anchored positions. Time
    /// grows by four times the unscaled delta, so the slide takes about a quarter second. The
    /// locals shadow the fields, so the slide starts from where the buttons are now, not from the
    /// stored open positions.
    /// </summary>
    IEnumerator MoveShareButtons(Vector2 fb, Vector2 twitter)
    {
        movingShareBtns = true;
        Vector2 fbStart = facebookBtn.anchoredPosition;
        Vector2 twitterStart = twitterBtn.anchoredPosition;
        float time = 0.0f;
        while (time < 1.0f)
        {
            time += Time.unscaledDeltaTime * 4.0f;
            if (time > 1.0f)
            {
                time = 1.0f;
            }
            // Each step is applied after the end-of-frame wait, so the position for time 1 is set
            // on the last pass before the loop exits.
            yield return new WaitForEndOfFrame();
            facebookBtn.anchoredPosition = Vector2.Lerp(fbStart, fb, time);
            twitterBtn.anchoredPosition = Vector2.Lerp(twitterStart, twitter, time);
        }
        movingShareBtns = false;
    }

    /// <summary>
    /// Builds the path to p.png inside the app's persistent data folder.
    /// </summary>
    private string OurTempSquareImageLocation()
    {
        return Application.persistentDataPath + "/p.png";
    }

    /// <summary>
    /// Opening the character panel marks the free character as received, which lets SlideInBars
    /// show all three bars on later showings. With fewer than 200 coins, bar 2 is pushed right by
    /// its own width.
    /// </summary>
    public void CharacterBtn_OnClick()
    {
        if (SaveData.Coins < 200)
        {
            slideInBars[2].anchoredPosition = new Vector2(slideInBars[2].sizeDelta.x, slideInBars[2].anchoredPosition.y);
        }
        RetentionSaveData.RecievedFreeCharacter = true;
        characterPanel.gameObject.SetActive(true);
        characterPanel.MyEnable();
    }

    /// <summary>
    /// The gift panel picks the coin amount and hides the game-over view. The coins are only added
    /// later, when the box is tapped in GiftPanel. earnedThisTime keeps MyUpdate from replacing the
    /// "Earned" text with the countdown.
    /// </summary>
    public void GiftBtn_OnClick()
    {
        giftPanel.gameObject.SetActive(true);
        giftBtn.gameObject.SetActive(false);
        int coins = giftPanel.AnimateAmount();
        giftTxt.text = "Earned " + coins;
        earnedThisTime = true;
        RetentionSaveData.ClaimGift();
    }

    /// <summary>
    /// Acts only on the "gift" placement; other placements, such as the gift panel's "giftdouble",
    /// are ignored here. The reward is 40 coins with the coin doubler and 20 otherwise. It is saved
    /// at once and the video button is hidden.
    /// </summary>
    private void VideoWatched(string placement)
    {
        if (placement.Equals("gift"))
        {
            PluginInterface.GoogleAnalyticsInstance.LogEvent("WatchVideo", string.Empty, string.Empty, 0);
            if (GameData.CoinDoubler)
            {
                SaveData.Coins += 40;
                videoText.text = "Earned 40";
            }
            else
            {
                SaveData.Coins += 20;
                videoText.text = "Earned 20";
            }
            SaveData.SaveCoins();
            videoBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs each time the screen opens, so all per-showing state is reset here.
    /// </summary>
    public override void MyEnable()
    {
        facebookBtn.anchoredPosition = Vector2.zero;
        twitterBtn.anchoredPosition = Vector2.zero;
        // A trial run takes its text from the trial character; otherwise it uses the saved current
        // character. Taglines are format strings whose {0} receives the score with group
        // separators, for example 12345 becomes "12,345" where the culture groups with commas. Cow
        // mode uses cowScore instead of score.
        if (GameData.InTrial)
        {
            string[] headlines = gameController.GetCharacterPrefabForId(GameData.TrialCharacter).headlines;
            string[] taglines = gameController.GetCharacterPrefabForId(GameData.TrialCharacter).taglines;

            if (GameData.CanSpawnCows)
            {
                headline.text = (headlines[Random.Range(0, headlines.Length)]).ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.cowScore.ToString("N0"));
            }
            else
            {
                headline.text = (headlines[Random.Range(0, headlines.Length)]).ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.score.ToString("N0"));
            }
        }
        else
        {
            string[] headlines = gameController.GetCharacterPrefabForId(SaveData.CurrentCharacter).headlines;
            string[] taglines = gameController.GetCharacterPrefabForId(SaveData.CurrentCharacter).taglines;

            if (GameData.CanSpawnCows)
            {
                headline.text = (headlines[Random.Range(0, headlines.Length)]).ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.cowScore.ToString("N0"));
            }
            else
            {
                headline.text = (headlines[Random.Range(0, headlines.Length)]).ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.score.ToString("N0"));
            }
        }


        PluginInterface.GoogleAnalyticsInstance.LogPageView("Game Over Screen");

        // Only one best score is checked per run, in the same order as the display below: cows,
        // pumpkins, fantasy environment, then default. Each mode posts to its own leaderboardList
        // slot: 1 for cows, 3 for pumpkins, 2 for fantasy, 0 for default. A score equal to the
        // best is not posted.
        if (GameData.CanSpawnCows)
        {
            if (GameData.cowScore > SaveData.BestCowScore)
            {
                SaveData.BestCowScore = GameData.cowScore;

                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[1], SaveData.BestCowScore);
            }
        }
        else if (GameData.CanSpawnPumpkins)
        {
            if (GameData.pumpkinScore > SaveData.BestPumpkinScore)
            {
                SaveData.BestPumpkinScore = GameData.pumpkinScore;

                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[3], SaveData.BestPumpkinScore);
            }
        }
        else if (gameController.GetEnvironment() == PlayerController.Environment.FANTASY)
        {
            if (GameData.score > SaveData.BestMedievalScore)
            {
                SaveData.BestMedievalScore = GameData.score;

                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[2], SaveData.BestMedievalScore);
            }

        }
        else
        {
            if (GameData.score > SaveData.BestScore)
            {
                SaveData.BestScore = GameData.score;

                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[0], SaveData.BestScore);
            }
        }

        // Cow and pumpkin modes show an icon and a plain count. The other two modes prefix the
        // score with a dollar sign.
        if (GameData.CanSpawnCows)
        {
            cowIcon.SetActive(true);
            pumpkinIcon.SetActive(false);
            currentScore.text = GameData.cowScore.ToString("N0");
            bestScore.text = "Best:" + SaveData.BestCowScore.ToString("N0");
        }
        else if (GameData.CanSpawnPumpkins)
        {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(true);
            currentScore.text = GameData.pumpkinScore.ToString("N0");
            bestScore.text = "Best:" + SaveData.BestPumpkinScore.ToString("N0");
        }
        else if (gameController.GetEnvironment() == PlayerController.Environment.FANTASY)
        {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(false);
            currentScore.text = "$" + GameData.score.ToString("N0");
            bestScore.text = "Best:$" + SaveData.BestMedievalScore.ToString("N0");
        }
        else
        {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(false);
            currentScore.text = "$" + GameData.score.ToString("N0");
            bestScore.text = "Best:$" + SaveData.BestScore.ToString("N0");
        }

        // Every panel and bar is hidden and each bar is moved right by its width. SlideInBar can
        // then bring a bar in from x = width to x = 0.
        tryCharacterPanel.gameObject.SetActive(false);
        buyCharacterPanel.gameObject.SetActive(false);
        characterPanel.gameObject.SetActive(false);
        giftPanel.gameObject.SetActive(false);
        for (int i = 0; i < slideInBars.Length; i++)
        {
            slideInBars[i].anchoredPosition = new Vector2(slideInBars[i].sizeDelta.x, slideInBars[i].anchoredPosition.y);
        }

        earnedThisTime = false;

        // The newspaper grows from zero to full scale in 0.5 s through iTween while
        // RotateNewsPaper spins it; both start in the same frame.
        newspaper.transform.localScale = new Vector3(0, 0, 0);
        AudioManager.Instance.PlaySound(AudioManager.Instance.newspaperSpinSound, true, 1);
        StartCoroutine(RotateNewsPaper());
        Hashtable scale = new Hashtable();
        scale.Add("time", 0.5f);
        scale.Add("isLocal", true);
        scale.Add("x", 1.0f);
        scale.Add("y", 1.0f);
        scale.Add("z", 1.0f);
        iTween.ScaleTo(newspaper, scale);


        // The try panel needs all of these: not in a trial, at least 3 characters unlocked, more
        // than 5 plays and more than 300 GameTime since it last showed, more than 10 characters
        // still locked, under 100 coins, and no gift ready. For example, with 40 total plays
        // LastTryPanelPlays must be 34 or less.
        bool showBuy = false;
        bool showTry = false;
        if (!GameData.InTrial && SaveData.CharactersUnlocked >= 3 && SaveData.TotalPlays > SaveData.LastTryPanelPlays + 5 && SaveData.GameTime > SaveData.LastTryTime + 300 && SaveData.CharactersUnlocked + 10 < gameController.GetCharacterPrefabs().Length && SaveData.Coins < 100 && !RetentionSaveData.IsGiftReady())
        {
            showTry = true;
            SaveData.LastTryPanelPlays = SaveData.TotalPlays;
            SaveData.LastTryTime = SaveData.GameTime;
        }

        // The buy panel's test is looser: more than 4 plays and 300 GameTime since the last buy
        // panel, more than 2 characters still locked, under 100 coins, and no gift ready. Its
        // counters are stamped only if it wins the choice below.
        if (SaveData.TotalPlays > SaveData.LastBuyPanelPlays + 4 && SaveData.GameTime > SaveData.LastBuyTime + 300 && SaveData.CharactersUnlocked + 2 < gameController.GetCharacterPrefabs().Length && SaveData.Coins < 100 && !RetentionSaveData.IsGiftReady())
        {
            showBuy = true;
        }


        // Exactly one of trial, try, buy or bars is shown, in that order of priority. A trial
        // always shows the buy panel and uses up one trial run; once TrialCount reaches 0, later
        // runs are no longer trials. The try panel is the only case that hides the newspaper.
        if (GameData.InTrial)
        {
            SaveData.LastTryPanelPlays = SaveData.TotalPlays;
            GameData.TrialCount--;
            if (GameData.TrialCount <= 0)
                GameData.InTrial = false;
            ShowBuyCharacterPanel();
            newspaper.gameObject.SetActive(true);
        }
        else if (showTry)
        {
            ShowTryPanel();
            newspaper.gameObject.SetActive(false);
        }
        else if (showBuy)
        {
            SaveData.LastBuyPanelPlays = SaveData.TotalPlays;
            SaveData.LastBuyTime = SaveData.GameTime;
            ShowBuyCharacterPanel();
            newspaper.gameObject.SetActive(true);
        }
        else
        {
            SlideInBars();
            newspaper.gameObject.SetActive(true);
        }
        videoText.text = "Earn";
        videoBtn.gameObject.SetActive(false);

        // Shows how far the player is from 100 coins, for example 30 coins gives "70 To go". At
        // 100 or more, the character button replaces the text.
        moneyToPrizeTxt.text = (100 - SaveData.Coins).ToString() + " To go";

        if (SaveData.Coins >= 100)
        {
            characterBtn.gameObject.SetActive(true);
            moneyToPrizeTxt.gameObject.SetActive(false);
        }
        else
        {
            characterBtn.gameObject.SetActive(false);
            moneyToPrizeTxt.gameObject.SetActive(true);
        }

        // Parks the button holder below view. RotateNewsPaper later calls MoveInBase to slide it
        // up.
        HideBottomBase();

        if (!shownPromo)
        {
            shownPromo = true;
            promoAd.Show();
        }
    }

    private void ShowBuyCharacterPanel()
    {
        buyCharacterPanel.gameObject.SetActive(true);
        buyCharacterPanel.SetUp();
    }

    private void ShowTryPanel()
    {
        tryCharacterPanel.gameObject.SetActive(true);
        tryCharacterPanel.SetUp(false);
    }

    /// <summary>
    /// Decides which of the three bars to show; the fixed arrays below give one flag per
    /// slideInBars entry. Bar 1 starts visible. Bar 2 needs the first gift to have been received,
    /// and bar 0 also needs the free character. Bar 2 is dropped when at most one character remains
    /// locked.
    /// </summary>
    void SlideInBars()
    {
        bool[] showBars = new bool[slideInBars.Length];

        if (!RetentionSaveData.RecievedFirstGift)
        {
            showBars = new bool[] { false, true, false };
        }
        else if (!RetentionSaveData.RecievedFreeCharacter)
        {
            showBars = new bool[] { false, true, true };
        }
        else
        {
            showBars = new bool[] { true, true, true };
        }

        if (showBars[2])
        {
            if (SaveData.CharactersUnlocked + 1 >= gameController.GetCharacterPrefabs().Length)
            {
                showBars[2] = false;
            }
        }
        // A pending rate request forces bar 0 on and shows the rate panel in it. The video panel
        // is hidden in both branches.
        if (GameData.ShowRate && !SaveData.Rated)
        {
            Debug.Log("showing rate");
            showBars[0] = true;
            ratePanel.SetActive(true);
            videoPanel.SetActive(false);
        }
        else
        {
            ratePanel.SetActive(false);
            videoPanel.SetActive(false);
        }


        // Without a rate request, bar 0 shows only when GameTime exceeds NextVideoTime + 60 and
        // there have been at least 2 plays since LastVideoPlayCount.
        if (showBars[0] && !GameData.ShowRate)
        {
            if (SaveData.GameTime <= SaveData.NextVideoTime + 60 || SaveData.TotalPlays < SaveData.LastVideoPlayCount + 2)
            {
                showBars[0] = false;
            }
        }
        // While the next gift is more than 20 away, ToShowMiddleBar counts down, and bar 1 shows
        // only when the count reaches 0 or a rate request is pending. Counting from 3, it shows on
        // every third showing and then resets to 3. A gift within 20 always shows the bar and
        // resets the count.
        if (showBars[1])
        {
            if (RetentionSaveData.GetTimeToNextGift() > 20)
            {

                GameData.ToShowMiddleBar--;
                if (GameData.ToShowMiddleBar > 0 && !GameData.ShowRate)
                {
                    showBars[1] = false;
                }
                else
                {
                    GameData.ToShowMiddleBar = 3;
                }
            }
            else
            {

                GameData.ToShowMiddleBar = 3;

            }

        }

        // Bar 2 uses the same every-third count, but only while coins are under 100; at 100 or
        // more it always shows.
        if (showBars[2])
        {
            if (SaveData.Coins < 100)
            {
                GameData.ToShowBottomBar--;
                if (GameData.ToShowBottomBar > 0 && !GameData.ShowRate)
                {
                    showBars[2] = false;
                }
                else
                {
                    GameData.ToShowBottomBar = 3;
                }
            }
        }



        // The rate request is used up here, so it affects only this one showing.
        GameData.ShowRate = false;

        // Visible bars are staggered: the first starts after 0.5 s, the next after 0.75 s, then
        // 1.0 s. Hidden bars are deactivated, and MyUpdate checks that state to bring bar 2 in
        // later.
        float time = 0.5f;
        for (int i = 0; i < slideInBars.Length; i++)
        {
            slideInBars[i].anchoredPosition = new Vector2(slideInBars[i].sizeDelta.x, slideInBars[i].anchoredPosition.y);
            if (showBars[i])
            {
                slideInBars[i].gameObject.SetActive(true);
                MenuManager.Instance.StartCoroutine(SlideInBar(time, slideInBars[i]));
                time += 0.25f;
            }
            else
            {
                slideInBars[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Waits the delay in scaled time. It then moves the bar's x from its current value to 0 in
    /// about a third of a second of unscaled time, keeping y.
    /// </summary>
    IEnumerator SlideInBar(float delay, RectTransform bar)
    {
        yield return new WaitForSeconds(delay);
        float time = 0;
        Vector2 start = bar.anchoredPosition;
        while (time < 1)
        {
            time += Time.unscaledDeltaTime * 3;
            if (time > 1)
            {
                time = 1;
            }
            bar.anchoredPosition = new Vector2(start.x * (1 - time), start.y);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Spins the newspaper for half a second of scaled time. The angle is 5 + time × 2160, so it
    /// starts at 1085 degrees and falls to 5, which is three full turns. It then snaps to 5
    /// degrees, plays the landing sound and shows both scores. After another 0.5 s it shows retry
    /// and settings, hides share, leaderboard and achievements, and slides the base in.
    /// </summary>
    IEnumerator RotateNewsPaper()
    {
        float time = 0.5f;
        while (time >= 0.0f)
        {
            newspaper.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5.0f + time * 2160));
            time -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        AudioManager.Instance.PlaySound(AudioManager.Instance.newspaperLandSound, true, 1);
        newspaper.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5));
        bestScore.gameObject.SetActive(true);
        currentScore.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        retryBtn.gameObject.SetActive(true);
        settingsBtn.gameObject.SetActive(true);
        shareBtn.gameObject.SetActive(false);
        leaderBtn.gameObject.SetActive(false);
        achBtn.gameObject.SetActive(false);
        MoveInBase();
    }

    void MoveInBase()
    {
        MenuManager.Instance.StartCoroutine(ShowBase());
    }

    /// <summary>
    /// Raises the holder from one height below its anchor to y = 0 over about a third of a second
    /// of unscaled time; x stays as it is.
    /// </summary>
    IEnumerator ShowBase()
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.unscaledDeltaTime * 3;
            if (time > 1)
            {
                time = 1;
            }
            baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, -baseButtonHolder.sizeDelta.y * (1.0f - time));
            yield return new WaitForEndOfFrame();
        }
    }

    void HideBottomBase()
    {
        baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, -baseButtonHolder.sizeDelta.y);
    }

    /// <summary>
    /// Restores the holder's resting y when the screen is disabled.
    /// </summary>
    void OnDisable()
    {
        baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, 0);
    }

    /// <summary>
    /// Called every frame while the screen is shown. The countdown text updates only while the
    /// character button is hidden; at 100 coins the button appears and the text is hidden.
    /// </summary>
    public override void MyUpdate()
    {
        if (!characterBtn.gameObject.activeSelf)
        {
            if (SaveData.Coins >= 100)
            {
                characterBtn.gameObject.SetActive(true);
                moneyToPrizeTxt.gameObject.SetActive(false);
            }
            else
            {
                moneyToPrizeTxt.text = (100 - SaveData.Coins).ToString() + " To go";
            }
        }
        // The bar is inactive only when hidden by SlideInBars, so this slides it in once after the
        // 100-coin mark, unless at most one character is left to unlock.
        if (SaveData.Coins >= 100 && !slideInBars[2].gameObject.activeSelf && SaveData.CharactersUnlocked + 1 < gameController.GetCharacterPrefabs().Length)
        {
            slideInBars[2].gameObject.SetActive(true);
            MenuManager.Instance.StartCoroutine(SlideInBar(0, slideInBars[2]));
        }
        gameController.MyUpdate(true);
        // Treats the value as seconds: 0 or below shows the gift button. Under 60 shows whole
        // seconds. Under 3600 shows minutes truncated plus one, so 125 gives "3M". Above that it
        // shows hours the same way, so 3700 gives "2H".
        double time = RetentionSaveData.GetTimeToNextGift();

        if (time <= 0 && !earnedThisTime)
        {
            giftBtn.gameObject.SetActive(true);
            giftTxt.text = "Free Gift";
        }
        else if (!earnedThisTime)
        {
            giftBtn.gameObject.SetActive(false);
            if (time < 60)
            {
                giftTxt.text = "Free Gift: " + (int)time + "S";
            }
            else if (time < 3600)
            {
                giftTxt.text = "Free Gift: " + ((int)(time / 60.0) + 1) + "M";
            }
            else
            {
                giftTxt.text = "Free Gift: " + ((int)(time / 60.0 / 60.0) + 1) + "H";
            }
        }
    }

    public void RetryBtn_OnClick(){
		MenuManager.Instance.RestartGame();
	}
}
