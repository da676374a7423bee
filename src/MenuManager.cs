using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one menu at a time: MyStart once for every menu, MyEnable on each showing and the shown
/// menu's MyUpdate every frame.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public static MenuManager Instance;

	public GameController gameController;
	public StartScreen startScreen;
	public HUD hud;
	public PauseScreen pauseScreen;
	public SettingsScreen settingsScreen;
	public GameOver gameOver;
	public LanrotiaCharacterSelectScreen characterSelect;
	// While set the world is frozen: GameController.MyUpdate does nothing.
	public bool AnimationsStopped;

	Menu[] menus;
	Menu currentMenu;
	Menu previousMenu;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		menus = new Menu[] { startScreen, hud, pauseScreen, settingsScreen, gameOver, characterSelect };
		foreach (Menu menu in menus)
		{
			menu.MyStart();
		}
		ShowMenu(startScreen);
	}

	void Update()
	{
		currentMenu.MyUpdate();
	}

	void ShowMenu(Menu menu)
	{
		SetVisible(menu);
		menu.MyEnable();
	}

	/// <summary>
	/// Hides every other menu; the HUD stays on screen under the start screen (its side buttons
	/// start a run) and under the pause menu.
	/// </summary>
	void SetVisible(Menu menu)
	{
		foreach (Menu other in menus)
		{
			other.gameObject.SetActive(other == menu || (other == hud && (menu == startScreen || menu == pauseScreen)));
		}
		currentMenu = menu;
	}

	public void StartGame()
	{
		gameController.StartGame();
		ShowMenu(hud);
	}

	public void ShowGameOverMenu()
	{
		gameController.GameOver();
		ShowMenu(gameOver);
	}

	public void RestartGame()
	{
		gameController.RestartGame();
		ShowMenu(startScreen);
	}

	public void ShowPause()
	{
		ShowMenu(pauseScreen);
	}

	/// <summary>
	/// Brings the HUD back as it was left, without MyEnable, which resets the shown score for a new run.
	/// </summary>
	public void ResumeGame()
	{
		SetVisible(hud);
	}

	public void ShowSettingsScreen()
	{
		previousMenu = currentMenu;
		ShowMenu(settingsScreen);
	}

	/// <summary>
	/// Brings back the menu shown before settings as it was left, without MyEnable, so the game
	/// over counts (trial runs, bar turns) are not taken twice.
	/// </summary>
	public void GoToPreviousMenu()
	{
		SetVisible(previousMenu);
	}

	public void ShowCharacterSelectScreen()
	{
		ShowMenu(characterSelect);
	}

	public void ShowStartScreen()
	{
		ShowMenu(startScreen);
	}

	/// <summary>
	/// Unlocks the character with that purchase id and shows it picked on the character select
	/// screen; free tells a granted character from a bought one.
	/// </summary>
	public void GoToBoughtCharacterScreen(string purchaseReferenceName, bool free)
	{
		foreach (PlayerController monster in gameController.GetCharacterPrefabs())
		{
			if (monster.purchaseReferenceName == purchaseReferenceName)
			{
				SaveData.UnlockCharacter(monster.unlockReferenceName);
				ShowMenu(characterSelect);
				characterSelect.SetMonster(monster, null, free ? "FREE!" : "UNLOCKED!");
				return;
			}
		}
	}

	/// <summary>
	/// Asks billing for the character; a paid answer unlocks it and shows it.
	/// </summary>
	public void BuyCharacter(string purchaseReferenceName)
	{
		PluginInterface.BillingInstance.Purchase(purchaseReferenceName, paid =>
		{
			if (paid)
			{
				GoToBoughtCharacterScreen(purchaseReferenceName, false);
			}
		});
	}

	public bool IsInGame()
	{
		return currentMenu == hud;
	}

	public void StopAnimations()
	{
		AnimationsStopped = true;
	}

	public void ResumeAniations()
	{
		AnimationsStopped = false;
	}

	/// <summary>
	/// A random character not yet unlocked, or null when every one is.
	/// </summary>
	public PlayerController GetRandomLockedCharacter()
	{
		List<PlayerController> locked = new List<PlayerController>();
		foreach (PlayerController monster in gameController.GetCharacterPrefabs())
		{
			if (!SaveData.CharacterUnlocked(monster.unlockReferenceName))
			{
				locked.Add(monster);
			}
		}
		return locked.Count == 0 ? null : locked[Random.Range(0, locked.Count)];
	}
}
