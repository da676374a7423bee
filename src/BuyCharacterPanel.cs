/*
 * SetUp picks the character to offer: the trial character while it is still locked, else a random
 * locked one from MenuManager; with neither, the panel hides itself. The pick stays in monster for
 * BuyBtn_OnClick, which hands its purchase reference to MenuManager.BuyCharacter, so SetUp must
 * run before a buy.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Offers the tried character (or a random locked one) through billing.
/// </summary>
public class BuyCharacterPanel : MonoBehaviour
{
	public Image monsterIcon;
	public TextMeshProUGUI text;

	PlayerController monster;

	public void SetUp()
	{
		monster = null;
		if (GameData.TrialCharacter != null && !SaveData.CharacterUnlocked(GameData.TrialCharacter))
		{
			monster = MenuManager.Instance.gameController.GetCharacterPrefabForId(GameData.TrialCharacter);
		}
		if (monster == null)
		{
			monster = MenuManager.Instance.GetRandomLockedCharacter();
		}
		if (monster == null)
		{
			gameObject.SetActive(false);
			return;
		}
		monsterIcon.sprite = monster.spriteicon;
		text.text = "Unlock " + monster.name.ToUpper() + " forever!";
	}

	public void BuyBtn_OnClick()
	{
		MenuManager.Instance.BuyCharacter(monster.purchaseReferenceName);
	}

	public void CloseBtn_OnClick()
	{
		gameObject.SetActive(false);
	}
}
