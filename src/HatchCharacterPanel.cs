/*
 * MyEnable performs the hatch on each call. With under 100 coins it shows the shortfall, so 30
 * coins gives You need 70 more coins. Otherwise it spends 100 coins and unlocks a random locked
 * character, or says that every one is unlocked. The icon stays hidden unless a hatch happens.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Game-over panel that hatches a random locked character for 100 coins.
/// </summary>
public class HatchCharacterPanel : MonoBehaviour
{
	public Image monsterIcon;
	public TextMeshProUGUI text;

	public void MyEnable()
	{
		PlayerController monster = MenuManager.Instance.GetRandomLockedCharacter();
		monsterIcon.gameObject.SetActive(false);
		if (SaveData.Coins < 100)
		{
			text.text = "You need " + (100 - SaveData.Coins) + " more coins";
		}
		else if (monster == null)
		{
			text.text = "Every character is unlocked";
		}
		else
		{
			SaveData.Coins -= 100;
			SaveData.UnlockCharacter(monster.unlockReferenceName);
			monsterIcon.sprite = monster.spriteicon;
			monsterIcon.gameObject.SetActive(true);
			text.text = "You hatched " + monster.name.ToUpper() + "!";
		}
	}

	public void CloseBtn_OnClick()
	{
		gameObject.SetActive(false);
	}
}
