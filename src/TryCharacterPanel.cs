using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Offers a random locked character for a few trial runs after a watched video.
/// </summary>
public class TryCharacterPanel : MonoBehaviour
{
	public Image monsterIcon;
	public TextMeshProUGUI text;

	PlayerController monster;
	bool fromStartScreen;

	void Awake()
	{
		// Both the start screen and the game over have a panel; only the one on screen acts.
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
	}

	public void SetUp(bool fromStartScreen)
	{
		this.fromStartScreen = fromStartScreen;
		monster = MenuManager.Instance.GetRandomLockedCharacter();
		if (monster == null)
		{
			gameObject.SetActive(false);
			return;
		}
		monsterIcon.sprite = monster.spriteicon;
		text.text = "Try " + monster.name.ToUpper() + " for 3 runs!";
	}

	public void WatchVideoBtn_OnClick()
	{
		PluginInterface.UnityAdsInstance.ShowVideo("trycharacter");
	}

	private void VideoWatched(string placement)
	{
		if (placement.Equals("trycharacter") && gameObject.activeInHierarchy)
		{
			GameData.InTrial = true;
			GameData.TrialCharacter = monster.unlockReferenceName;
			GameData.TrialCount = 3;
			MenuManager.Instance.gameController.SetUpPlayer();
			gameObject.SetActive(false);
			// From the game over the trial starts from the start screen, one tap away.
			if (!fromStartScreen)
			{
				MenuManager.Instance.RestartGame();
			}
		}
	}

	public void CloseBtn_OnClick()
	{
		gameObject.SetActive(false);
	}
}
