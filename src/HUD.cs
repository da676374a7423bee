/*
 * Drives the in-game heads-up display: each MyUpdate call advances the GameController, then copies
 * shared GameData values into the UI (hearts, threat stars, score counters, the rage gauge and the
 * rampage buttons) and may open one-time tutorials gated by SaveData flags. Starting a rampage
 * takes two steps: RampageBtn_OnClick only records a pending request, and ShouldStartRampage
 * consumes it and resets GameData.rampageValue. Steering is read through IsLeftDown and
 * IsRightDown, which merge flags set by the on-screen button handlers with keyboard keys.
 * EnterStartMode and EnterGameMode switch which widgets are visible, and Start must cache the rage
 * bar RectTransforms before MyUpdate resizes them.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUD : Menu
{
    public UnityEngine.UI.Button rampageBtn;
    /// <summary>
    /// Set and cleared by the on-screen button down/up handlers, and also cleared in OnDisable so a
    /// press held while the HUD turns off does not stay latched.
    /// </summary>
    bool leftDown = false;
    bool rightDown = false;
    public TextMeshProUGUI scoreTxt;
    public TextMeshProUGUI cowScore;
    public TextMeshProUGUI pumpkinScore;
    /// <summary>
    /// Seconds counted while playerHealth is at or below zero; once past 2 the game-over menu opens
    /// and the count restarts from zero.
    /// </summary>
    float deathTime = 0;
    public GameController gameController;
    public GameObject[] threatStars;
    public UnityEngine.UI.Image rageBar;
    public UnityEngine.UI.Image rageBarLeft;
    /// <summary>
    /// Cached in Start because MyUpdate resizes both bars on every call.
    /// </summary>
    RectTransform rageRect, rageRectLeft;
    /// <summary>
    /// Pending rampage request; ShouldStartRampage consumes it, and MyUpdate also reads it to close
    /// the rampage tutorial.
    /// </summary>
    bool startRampage = false;
    public GameObject damageBuildingsTutorial;
    public GameObject rampageTutorial;
    public GameObject rearDamageTutorial;
    /// <summary>
    /// True while a tutorial overlay is shown; it blocks pausing, Escape and the start of any other
    /// tutorial.
    /// </summary>
    public bool inTutorial = false;
    public GameObject gameRoot;
    /// <summary>
    /// Countdown in seconds after a tutorial opens; at zero the tap prompt appears and EndTutorial
    /// starts to take effect.
    /// </summary>
    float tutorialTime = 0;
    public GameObject tapText;
    public GameObject rampageBtn2;
	public GameObject rampageBtn2Left;
    public GameObject pauseBtn;
	public HeartHolder heartHolder;
	public Image monsterIcon;
    public Image monsterIconLeft;
	public Image flashIcon;
	public Image flashIconLeft;
    public GameObject scoreHolder;
    public GameObject gauge;
    public GameObject gaugeLeft;
    public UnityEngine.UI.Image leftBtnSprite;
    public UnityEngine.UI.Image rightBtnSprite;
    /// <summary>
    /// Money value shown on screen, which counts up toward GameData.score instead of jumping to it.
    /// </summary>
    int displayScore;

    public void SetCharacter(PlayerController playerController)
    {
        monsterIcon.sprite = playerController.spriteicon;
        monsterIconLeft.sprite = playerController.spriteicon;
    }


    private void OnDisable()
    {
        leftDown = false;
        rightDown = false;
    }

    void Start()
    {
        rageRect = rageBar.GetComponent<RectTransform>();
        rageRectLeft = rageBarLeft.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Toggles pause only while the player is alive and no tutorial is shown. Pausing hides the
    /// steering button sprites by zeroing their alpha; unpausing here does not restore them.
    /// </summary>
    public void PauseBtn_OnClick()
    {
        if (GameData.playerHealth>0)
            if(inTutorial==false)
        {
            GameData.IsPaused = !GameData.IsPaused;
            if (GameData.IsPaused == true)
            {
                MenuManager.Instance.StopAnimations();
                MenuManager.Instance.ShowPause();

                Color c = leftBtnSprite.color;
                c.a = 0;
                leftBtnSprite.color = c;
                rightBtnSprite.color = c;
            }
        }
    }

    public void RampageBtn_OnClick()
    {
        // The request is recorded only when the rage is full and the player is alive at click
        // time.
        if (GameData.rampageValue >= GameData.rampageLimit)
            if (GameData.playerHealth > 0)
                {
            startRampage = true;
               
        }
    }

    /// <summary>
    /// Returns true once per request, clearing the flag and emptying the rage so one click cannot
    /// start two rampages. Health is checked again because the player may have died since the
    /// click; in that case the flag stays set.
    /// </summary>
    public bool ShouldStartRampage()
    {
        if(startRampage)
            if (GameData.playerHealth > 0)
        {
            startRampage = false;
            GameData.rampageValue = 0;
            return true;
        }
        return false;
    }

    public void EnterStartMode()
    {

        pauseBtn.SetActive(false);

        
        gauge.SetActive(false);
        gaugeLeft.SetActive(false);
        scoreHolder.SetActive(false);
        scoreTxt.gameObject.SetActive(false);


        // The steering buttons are shown fully opaque before play; FadeButtons later fades them
        // out.
        Color c = leftBtnSprite.color;
        c.a = 1;
        leftBtnSprite.color = c;
        rightBtnSprite.color = c;

        for (int i = 0; i < threatStars.Length; i++)
        {
            threatStars[i].SetActive(false);
        }
    }

    public void EnterGameMode()
    {

        pauseBtn.SetActive(true);
        // Left-handed players get the mirrored gauge.
        if (SaveData.LeftHand)
        {
            gaugeLeft.SetActive(true);
        }
        else
        {
            gauge.SetActive(true);
        }
        
        scoreHolder.SetActive(true);
                

        heartHolder.SetHearts(GameData.playerHealth, GameData.playerMaxHealth);
        StartCoroutine( FadeButtons() );

        // Only one counter is shown: cows win over pumpkins, and the money score is used when
        // neither can spawn.
        if (GameData.CanSpawnCows)
        {
            cowScore.gameObject.SetActive(true);
            scoreTxt.gameObject.SetActive(false);
            pumpkinScore.gameObject.SetActive(false);
        }
        else if (GameData.CanSpawnPumpkins)
        {
            cowScore.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(false);
            pumpkinScore.gameObject.SetActive(true);
        }
        else
        {
            cowScore.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(true);
            pumpkinScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades the steering sprites over about one second with alpha = 1 - elapsed (after 0.25 s the
    /// alpha is 0.75). After the loop the alpha is pinned at 0, because the last step can overshoot
    /// below it.
    /// </summary>
    IEnumerator FadeButtons()
    {
        float time = 0;
        Color c = leftBtnSprite.color;
        while (time<1)
        {
            
            time += Time.deltaTime;
            c.a = 1 - (time);
            leftBtnSprite.color = c;
            rightBtnSprite.color = c;
            yield return new WaitForEndOfFrame();
        }
        c.a = 0;
        leftBtnSprite.color = c;
        rightBtnSprite.color = c;

    }

    public override void MyEnable()
    {
        base.MyEnable();

        // Resets the shown counters so a new run does not count up from the previous score.
        displayScore = 0;
        scoreTxt.text = "$0";
        cowScore.text = "0";
        pumpkinScore.text = "0";
    }

    public override void MyUpdate()
    {
        // Escape works like the pause button, except during a tutorial.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(inTutorial == false)
                PauseBtn_OnClick();
        }
        
        if(tutorialTime>0)
        {
            tutorialTime -=  Time.deltaTime;
            if(tutorialTime<=0)
                tapText.SetActive(true);
        }

        // The game simulation advances before the HUD reads GameData, so the values drawn below
        // come from this call's update.
        gameController.MyUpdate(true);
        
        if(GameData.playerHealth <= 0 )
        {
            deathTime += Time.deltaTime;
            if (deathTime>2)
            {
                // Reports the run's score as achievement progress, shows game over and saves
                // coins.
                AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.GetPoints, GameData.score);

                MenuManager.Instance.ShowGameOverMenu();
                SaveData.SaveCoins();
                deathTime = 0;
            }
        }


        
        for (int i = 0; i < threatStars.Length; i++)
        {
                  
            // One star is lit per two threat levels, rounded down: a threatLevel of 5 gives
            // (int)2.5 = 2 stars.
            if ( i < (int)(GameData.threatLevel/2f))
            {
                    threatStars[i].SetActive(true);

            } else
            {
                    threatStars[i].SetActive(false);
            }
        }

        pauseBtn.SetActive(GameData.playerHealth>0);
        rampageBtn.gameObject.SetActive(GameData.rampageValue >= GameData.rampageLimit);
        rampageBtn2.SetActive(GameData.rampageValue >= GameData.rampageLimit);
        rampageBtn2Left.SetActive(GameData.rampageValue >= GameData.rampageLimit);

		if (GameData.rampageValue >= GameData.rampageLimit)
        {
			// The icon pulses white to red with |sin(3t)|, which repeats about every 1.05 s
			// (pi/3).
			float flashPercentage = Mathf.Abs(Mathf.Sin(Time.time * 3));
			flashIcon.color = Color.Lerp(Color.white, Color.red, flashPercentage);
            flashIconLeft.color = flashIcon.color;
		}
        else
        {
			flashIcon.color = Color.white;
            flashIconLeft.color = flashIcon.color;
        }
		
        // At most one tutorial opens per call, checked in the order buildings, rampage, rear
        // damage. Each one sets its SaveData flag at once, so it does not open again while that
        // flag stays set.
        if (inTutorial == false)
        {
            tapText.SetActive(false);
            // Waits until the rage exceeds a tenth of the limit; with a rampageLimit of 100,
            // rampageValue must be above 10.
            if (GameData.destroyedBuilding == true && SaveData.DestroyBuildingTutorial == false && GameData.rampageValue >  GameData.rampageLimit/10)
            {
                SaveData.DestroyBuildingTutorial = true;
                damageBuildingsTutorial.gameObject.SetActive(true);
                inTutorial = true;
                // Keeps the tap prompt hidden and EndTutorial ignored for one second.
                tutorialTime = 1;
                tapText.SetActive(false);
                MenuManager.Instance.StopAnimations();
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Shown", "Destroy buildings", 0);
            }
            else if (GameData.rampageValue >= GameData.rampageLimit && SaveData.RampageTutorial == false)
            {
                SaveData.RampageTutorial = true;
                rampageTutorial.gameObject.SetActive(true);
                inTutorial = true;
                MenuManager.Instance.StopAnimations();
                tutorialTime = 1;
                tapText.SetActive(false);
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Shown", "Rampage", 0);
            }
            else if (GameData.HitFromBehind == true && SaveData.RearDamageTutorial == false)
            {
                SaveData.RearDamageTutorial = true;
                tutorialTime = 1;
                // show the rear damage notice
                rearDamageTutorial.gameObject.SetActive(true);
                inTutorial = true;
                MenuManager.Instance.StopAnimations();
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Shown", "Rear Damage", 0);
            }
        }
        else
        {
            // The rampage tutorial closes as soon as a rampage is requested. startRampage is left
            // set, so ShouldStartRampage still fires afterward.
            if (rampageTutorial.gameObject.activeSelf && startRampage == true)
            {
                inTutorial = false;
                rampageTutorial.gameObject.SetActive(false);
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Completed", "Rampage", 0);
                MenuManager.Instance.ResumeAniations();
            }
        }

		heartHolder.SetHearts (GameData.playerHealth, GameData.playerMaxHealth);
        if(displayScore<GameData.score)
        {
            int difference = GameData.score - displayScore;
            // Gaps under 50 close at once. Larger gaps grow by 10*deltaTime of the gap: a gap of
            // 1000 at 60 fps adds (int)(1000*0.0167*10) = 166.
            if(difference<50)
            {
                displayScore += difference;
			} else
            {
                displayScore  += (int)(difference * Time.deltaTime * 10f);
            }
            scoreTxt.text = "$" + displayScore.ToString("N0");
        }
        cowScore.text = GameData.cowScore.ToString("N0");
        pumpkinScore.text = GameData.pumpkinScore.ToString("N0");

        // During a rampage both bars track the elapsed fraction rampageTime/rampageDuration.
        if (GameData.inRampage)
        {
            float percentage = GameData.rampageTime / GameData.rampageDuration;
            rageRect.sizeDelta = new Vector2(rageRect.sizeDelta.x, rageBar.sprite.bounds.size.y+rageBarLeft.sprite.bounds.size.y * rageBar.sprite.pixelsPerUnit * percentage);
            rageRectLeft.sizeDelta = new Vector2(rageRectLeft.sizeDelta.x, rageBarLeft.sprite.bounds.size.y + rageBarLeft.sprite.bounds.size.y * rageBarLeft.sprite.pixelsPerUnit * percentage);
        }
        else
        {
            // Outside a rampage the fill fraction is clamped to 0..1. The target height is the
            // sprite height in pixels (bounds * pixelsPerUnit) times that fraction. The bar eases
            // toward it with a factor of deltaTime*3, about 5% of the remaining gap per call at 60
            // fps.
            float percentage = (float)GameData.rampageValue / GameData.rampageLimit;
            percentage = Mathf.Clamp(percentage, 0, 1);

            float oldHeight = rageRect.sizeDelta.y;

            
            float totalHeight = Mathf.Lerp(oldHeight, rageBar.sprite.bounds.size.y * rageBar.sprite.pixelsPerUnit * percentage, Time.deltaTime*3);

            rageRect.sizeDelta = new Vector2(rageRect.sizeDelta.x, totalHeight);

            // The left bar copies the right bar's height rather than computing its own.
            rageRectLeft.sizeDelta = new Vector2(rageRectLeft.sizeDelta.x, totalHeight);
        }
    }

    /// <summary>
    /// Ignored until the tutorialTime countdown has finished. It logs completion for whichever of
    /// the rear-damage or buildings overlays is active, then hides all three overlays.
    /// </summary>
    public void EndTutorial()
    {
        if(tutorialTime<=0)
        {
            inTutorial = false;
            if (rearDamageTutorial.gameObject.activeSelf)
            {
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Completed", "Rear Damage", 0);
            }
            if (damageBuildingsTutorial.gameObject.activeSelf)
            {
                PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Completed", "Damage Buildings", 0);
            }
            rearDamageTutorial.gameObject.SetActive(false);
            rampageTutorial.gameObject.SetActive(false);
            damageBuildingsTutorial.gameObject.SetActive(false);
            MenuManager.Instance.ResumeAniations();
        }
    }

    /// <summary>
    /// True if the on-screen left button, the Left arrow or the A key is held; IsRightDown mirrors
    /// this with the Right arrow and the D key.
    /// </summary>
    public bool IsLeftDown()
    {
        if (leftDown)
            return true;

        if (Input.GetKey(KeyCode.LeftArrow))
            return true;

        if (Input.GetKey(KeyCode.A))
            return true;

        return false;
    }

    public bool IsRightDown()
    {
        if (rightDown)
            return true;

        if (Input.GetKey(KeyCode.RightArrow))
            return true;

        if (Input.GetKey(KeyCode.D))
            return true;


        return false;
    }

   

    public void LeftBtn_OnDown()
    {
        leftDown = true;
    }

    public void LeftBtn_OnUp()
    {
        leftDown = false;
    }

    public void RightBtn_OnDown()
    {
        rightDown = true;
    }

    public void RightBtn_OnUp()
    {
        rightDown = false;
    }
}
