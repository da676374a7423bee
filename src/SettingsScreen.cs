/*
 * Settings menu that toggles the persisted SaveData flags for mute, quality and left-hand mode and
 * reapplies each at once to volume, shadows, frame rate and toggle sprites. Other buttons reset
 * tutorials, restore purchases, request notification permission and go back. Sound and quality are
 * reapplied both in Start and on every MyEnable, so changes made on the pause screen show here
 * when this screen reopens. Left-hand mode is applied only in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsScreen : Menu
{

	public Sprite radiobutton;
	public Sprite radiobuttonPress;
	public Image muteSprite;
	public Image qualitySprite;
	public Image leftHandModeSprite;
	public AudioListener audioListener;
	public GameObject notificationBtn;
	public Light gameLight;
	public TextMeshProUGUI version;
	public GameObject httpHouseAd;

	private void Start()
	{
		SetSounds();
		SetQuality();
		// Hidden on every start regardless of permission state.
		notificationBtn.SetActive(false);
		SetLeftHand();
		version.text = Application.version;
	}

    public void ResetTutorial_OnClick()
    {
		// Each of these four tutorial flags is reset to false; other saved progress is left
		// untouched.
		SaveData.DestroyBuildingTutorial = false;
		SaveData.DestroyBuildingTutorial2 = false;
		SaveData.RampageTutorial = false;
		SaveData.RearDamageTutorial = false;
	}

	public void LeftHandModeBtn_OnClick()
	{
		SaveData.LeftHand = !SaveData.LeftHand;
		SetLeftHand();
	}

	private void SetLeftHand()
	{
		if (SaveData.LeftHand)
		{
			// Unlike mute and quality, the pressed sprite here marks the option as on.
			leftHandModeSprite.sprite = radiobuttonPress;
		}
		else
		{
			leftHandModeSprite.sprite = radiobutton;
		}
	}

	public void NotificationBtn_OnClick()
	{
		PluginInterface.NativeInstance.RequestNotificationPermission();
	}
	public override void MyEnable()
	{
		base.MyEnable();

		SetSounds();
		SetQuality();

		PluginInterface.GoogleAnalyticsInstance.LogPageView("Settings Screen");
	}

	public void ShowHTTPAd()
	{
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
			qualitySprite.sprite = radiobuttonPress;
			Application.targetFrameRate = 30;
		}
	}

	public void QualityBtn_OnClick()
	{

		SaveData.HighQuality = !SaveData.HighQuality;
		SetQuality();
	}

	public void RestoreBtn_OnClick()
	{
		PluginInterface.BillingInstance.RestorePurchases();
	}

	private void SetSounds()
	{
		if (SaveData.Muted)
		{
			muteSprite.sprite = radiobutton;
			AudioListener.volume = 0;
		}
		else
		{
			muteSprite.sprite = radiobuttonPress;
			AudioListener.volume = 1;
		}
	}

	public void MuteBtn_OnClick()
	{
		SaveData.Muted = !SaveData.Muted;
		SetSounds();
	}

	public void BackBtn_OnClick()
	{
		MenuManager.Instance.GoToPreviousMenu();
	}
}
