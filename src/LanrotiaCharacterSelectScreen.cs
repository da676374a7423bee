using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Lists every character as a button, grey while locked. Picking an unlocked one makes it the
/// monster of the next run; a locked one is shown with its buy offer.
/// </summary>
public class LanrotiaCharacterSelectScreen : Menu
{
	public GameController gameController;
	public LanrotiaCharacterButton buttonPrefab;
	public RectTransform buttonHolder;
	public Image monsterIcon;
	public TextMeshProUGUI monsterText;
	public GameObject buyBtn;

	List<LanrotiaCharacterButton> buttons = new List<LanrotiaCharacterButton>();
	PlayerController shownMonster;

	public override void MyStart()
	{
		foreach (PlayerController monster in gameController.GetCharacterPrefabs())
		{
			LanrotiaCharacterButton button = Instantiate(buttonPrefab);
			button.transform.SetParent(buttonHolder, false);
			button.SetCharacterSelectScreen(this);
			button.SetMonster(monster);
			buttons.Add(button);
		}
	}

	public override void MyEnable()
	{
		PluginInterface.GoogleAnalyticsInstance.LogPageView("Character Select Screen");
		// Greys again, as characters may have been unlocked since the last showing.
		foreach (LanrotiaCharacterButton button in buttons)
		{
			button.SetMonster(button.monster);
		}
		Show(gameController.GetCharacterPrefabForId(SaveData.CurrentCharacter), null);
	}

	public override void MyUpdate()
	{
		gameController.MyUpdate(false);
	}

	/// <summary>
	/// An unlocked character becomes the current one (ending a trial); notice, when given, replaces
	/// the name line.
	/// </summary>
	public void SetMonster(PlayerController monster, LanrotiaCharacterButton button, string notice)
	{
		if (SaveData.CharacterUnlocked(monster.unlockReferenceName))
		{
			SaveData.CurrentCharacter = monster.unlockReferenceName;
			GameData.InTrial = false;
			gameController.SetUpPlayer();
		}
		Show(monster, notice);
	}

	void Show(PlayerController monster, string notice)
	{
		shownMonster = monster;
		bool unlocked = SaveData.CharacterUnlocked(monster.unlockReferenceName);
		monsterIcon.sprite = monster.spriteicon;
		monsterIcon.color = unlocked ? Color.white : Color.grey;
		monsterText.text = notice ?? monster.name.ToUpper() + "\n" + monster.rarity;
		buyBtn.SetActive(!unlocked);
	}

	public void BuyBtn_OnClick()
	{
		MenuManager.Instance.BuyCharacter(shownMonster.purchaseReferenceName);
	}

	public void BackBtn_OnClick()
	{
		MenuManager.Instance.ShowStartScreen();
	}

	/// <summary>
	/// True when a legendary character is still locked and there are coins enough to hatch.
	/// </summary>
	public bool ShowLegendaryNotice()
	{
		foreach (PlayerController monster in gameController.GetCharacterPrefabs())
		{
			if (monster.rarity == PlayerController.Rarity.LEGENDARY && !SaveData.CharacterUnlocked(monster.unlockReferenceName))
			{
				return SaveData.Coins >= 100;
			}
		}
		return false;
	}
}
