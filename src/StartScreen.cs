/*
 * Start menu shown before a run. On enable it switches the HUD to start mode, logs a page view,
 * decides whether to show the try-character button, shows the legendary notice, and may jump
 * straight to a bought-character screen when certain other apps are installed. Each update calls
 * the game controller's update with false and starts a run when either HUD side is pressed, unless
 * the promo panel is open. Starting hands control to the menu manager, then switches the HUD to
 * game mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Magic;

public class NeeNaaw : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}

public class StartScreen : Menu
{

	public GameController gameController;
	public HUD hud;
	public TryCharacterPanel tryPanel;
	public GameObject tryBtn;
	public Image characterNotice;
	public PlayerController knight;
	public PlayerController mimic;
	public PlayerController death;
	public PlayerController skelaton;
	public PlayerController jawz;
	public PlayerController gran;
	public GameObject promoButton;
	public GameObject promo;

	public override void MyEnable()
	{

		hud.EnterStartMode();

		PluginInterface.GoogleAnalyticsInstance.LogPageView("Start Screen");
		tryPanel.gameObject.SetActive(false);
		bool showTryBtn = false;

		var count = 0;

		var charList = gameController.GetCharacterPrefabs();

		// Index 0 is skipped, so the first prefab never counts; count ends as the number of the
		// remaining characters still locked.
		for (var i = 1; i < charList.Length; i++)
		{
			if (!SaveData.CharacterUnlocked(charList[i].unlockReferenceName))
			{
				count++;
			}
		}

		// Example: outside a trial, with 3 or more unlocked, 24 total plays and 6 locked
		// characters, this rule shows the button; at 25 plays this rule alone would not.
		if (!GameData.InTrial && SaveData.CharactersUnlocked >= 3 && SaveData.TotalPlays % 12 == 0 && count > 5)
		{
			showTryBtn = true;
		}

		// if not play medieval char yet
		if (SaveData.BestMedievalScore == 0 && !SaveData.CharacterUnlocked(knight.unlockReferenceName) && !SaveData.CharacterUnlocked(mimic.unlockReferenceName))
		{
			showTryBtn = true;
		}

		// if havent player pumpkin char yet
		if (SaveData.BestPumpkinScore == 0 && !SaveData.CharacterUnlocked(death.unlockReferenceName) && !SaveData.CharacterUnlocked(skelaton.unlockReferenceName))
		{
			showTryBtn = true;
		}

		tryBtn.SetActive(showTryBtn);

		characterNotice.gameObject.SetActive(MenuManager.Instance.characterSelect.ShowLegendaryNotice());

		promoButton.SetActive(false);
		// At most one bought-character screen opens; the first locked character whose associated
		// app is installed takes priority.
		if (!SaveData.CharacterUnlocked(jawz.unlockReferenceName) && PluginInterface.NativeInstance.IsAppInstalled("com.torriro.smashymon", "1284844624"))
		{
			MenuManager.Instance.GoToBoughtCharacterScreen(jawz.purchaseReferenceName, true);
		}
		else if (!SaveData.CharacterUnlocked(gran.unlockReferenceName) && PluginInterface.NativeInstance.IsAppInstalled("com.torriro.angrygranupupjump", "1217873616"))
		{
			MenuManager.Instance.GoToBoughtCharacterScreen(gran.purchaseReferenceName, true);
		}
	}

	public void PromoPressed()
	{
		Wand.OpenGmg("https://play.google.com/store/apps/details?id=com.torriro.smashymon");
	}

	public void GoToPromo()
	{
		Wand.OpenGmg("https://play.google.com/store/apps/details?id=com.torriro.smashymon");
	}

	public void SettingsBtn_OnClick()
	{
		MenuManager.Instance.ShowSettingsScreen();
	}

	public void CharacterBtn_OnClick()
	{
		MenuManager.Instance.ShowCharacterSelectScreen();
	}

	public override void MyUpdate()
	{
		gameController.MyUpdate(false);



		if (hud.IsLeftDown() || hud.IsRightDown())
		{
			if (!promo.activeSelf)
			{
				StartGame();
			}
		}
	}


	public void StartGame()
	{
		MenuManager.Instance.StartGame();
		hud.EnterGameMode();
	}

	public void TryBtnPressed()
	{
		tryPanel.gameObject.SetActive(true);
		tryPanel.SetUp(true);
		tryBtn.SetActive(false);
	}
}
