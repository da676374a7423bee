/*
 * Pause menu whose buttons flip the persisted mute and quality flags in SaveData and reapply them
 * at once to global volume, light shadows, frame rate and toggle sprites, or clear the paused flag
 * and hand control back to the menu manager. Start applies both saved flags so the toggles reflect
 * stored state from the first frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Magic;

public class PauseScreen : Menu
{
	public Sprite radiobutton;
	public Sprite radiobuttonPressed;
	public Image muteSprite;
	public AudioListener audioListener;
	public Image qualitySprite;
	public Light gameLight;

	// Use this for initialization
	void Start()
	{

		SetSounds();
		SetQuality();
	}

	public void PrivacyBtn_OnClick()
	{
		Wand.OpenGmg("http://www.torriro.com/privacy.php");
	}

	public void QualityBtn_OnClick()
	{

		SaveData.HighQuality = !SaveData.HighQuality;
		SetQuality();
	}

	public void ResumeBtn_OnClick()
	{
		
		MenuManager.Instance.ResumeAniations();
		GameData.IsPaused = false;
		MenuManager.Instance.ResumeGame();

	}

	public void MuteBtn_OnClick()
	{
		SaveData.Muted = !SaveData.Muted;
		SetSounds();
	}

	public override void MyEnable()
	{
		base.MyEnable();
		PluginInterface.GoogleAnalyticsInstance.LogPageView("Pause Screen");
	}

	private void SetSounds()
	{
		if (SaveData.Muted)
		{
			muteSprite.sprite = radiobutton;
			// AudioListener.volume is static, so this silences all game audio, not only the
			// audioListener field.
			AudioListener.volume = 0;
		}
		else
		{
			muteSprite.sprite = radiobuttonPressed;
			AudioListener.volume = 1;
		}
	}

	private void SetQuality()
	{
		if (SaveData.HighQuality)
		{
			gameLight.shadows = LightShadows.Soft;
			Application.targetFrameRate = 60;
			qualitySprite.sprite = radiobutton;
		}
		else
		{
			gameLight.shadows = LightShadows.None;
			qualitySprite.sprite = radiobuttonPressed;
			Application.targetFrameRate = 30;
		}
	}
}
