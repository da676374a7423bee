/*
 * Keeps the game's persistent settings, scores, counters and unlock flags as static properties
 * over PlayerPrefs, each under a string key. Most properties read and write PlayerPrefs on every
 * access, but coins, game time and the tutorial flags are held in static fields. Coins and game
 * time load lazily on first read, while the tutorial flags stay false until LoadTutorialValues is
 * called. Only the CurrentCharacter setter calls PlayerPrefs.Save itself.
 */
using UnityEngine;

public class SaveData : MonoBehaviour {

	/// <summary>
	/// In-memory game time; it reaches PlayerPrefs only through SaveGameTime.
	/// </summary>
	static float m_GameTime;
	private static bool loadedGameTime = false;

	static int m_Coins;

	/// <summary>
	/// Set by the first Coins read so the stored value is read only once.
	/// </summary>
	static bool m_LoadedCoins;
	static bool m_DestroyBuildingTutorial;

	static bool m_TurnTutorial;
	static bool m_DestroyBuildingTutorial2;
	static bool m_RampageTutorial;
	static bool m_RearDamageTutorial;
	
	/// <summary>
	/// The default name starts with "unlocked", so CharacterUnlocked treats the default character
	/// as unlocked.
	/// </summary>
	public static string CurrentCharacter{
		get{
			return PlayerPrefs.GetString("CurrentCharacter", "unlockeddefault");
		}set{
			PlayerPrefs.SetString("CurrentCharacter", value);
			PlayerPrefs.Save();
		}
	}

	public static int Coins{
		get{
			if(!m_LoadedCoins){
				m_Coins = PlayerPrefs.GetInt("Coins", 0);
				m_LoadedCoins = true;
			}
			return m_Coins;
		}set {
			// Only a decrease is written straight to PlayerPrefs; an increase stays in memory
			// until SaveCoins runs. For example, going from 100 to 80 saves 80 at once, while
			// going from 80 to 120 does not.
			if(m_Coins > value){
				m_Coins = value;
				SaveCoins();
			}else{
			    m_Coins = value;
		    }
		}
	}

	public static int TotalPlays{
		get{
			return PlayerPrefs.GetInt("TotalPlays", 0);
		}set{
			PlayerPrefs.SetInt("TotalPlays", value);
		}
	}

	public static int HTTPTotalPlays{
		get{
			return PlayerPrefs.GetInt("HTTPTotalPlays", 0);
		}set{
			PlayerPrefs.SetInt("HTTPTotalPlays", value);
		}
	}

	public static bool ShownHTTP{
		get{
			return (PlayerPrefs.GetInt("ShownHTTP", 0) == 1);
		}set{
			PlayerPrefs.SetInt("ShownHTTP", value?1:0);
		}
	}

	public static int BestScore{
		get{
			return PlayerPrefs.GetInt("BestScore", 0);
		}set{
			PlayerPrefs.SetInt("BestScore", value);
		}
	}

    public static int BestMedievalScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestMedievalScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestMedievalScore", value);
        }
    }

    public static int BestCowScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestCowScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestCowScore", value);
        }
    }

    public static int BestPumpkinScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestPumpkinScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestPumpkinScore", value);
        }
    }

    public static int LastTryPanelPlays{
		get{
			return PlayerPrefs.GetInt("LastTryPanelPlays", 0);
		}set{
			PlayerPrefs.SetInt("LastTryPanelPlays", value);
		}
	}
	
	public static int LastBuyPanelPlays{
		get{
			return PlayerPrefs.GetInt("LastBuyPanelPlays", 0);
		}set{
			PlayerPrefs.SetInt("LastBuyPanelPlays", value);
		}
	}

	public static int LastVideoPlayCount{
		get{
			return PlayerPrefs.GetInt("LastVideoPlayCount", 0);
		}set{
			PlayerPrefs.SetInt("LastVideoPlayCount", value);
		}
	}

	/// <summary>
	/// Stored under the key "lastVideoTime"; -20000 is returned when nothing has been saved yet.
	/// </summary>
	public static float NextVideoTime{
		get{
			return PlayerPrefs.GetFloat("lastVideoTime", -20000);
		}set{
			PlayerPrefs.SetFloat("lastVideoTime", value);
		}
	}

	/// <summary>
	/// The first read loads the stored value; the setter only changes the cached field, so
	/// SaveGameTime has to run for the new value to persist.
	/// </summary>
	public static float GameTime{
		get{
			if(!loadedGameTime){
				loadedGameTime = true;
				m_GameTime = PlayerPrefs.GetFloat("GameTime", 0);
			}
			return m_GameTime;
		}set{
			m_GameTime = value;
		}
	}

	public static float LastTryTime{
		get{
			return PlayerPrefs.GetFloat("LastTryTime", 0);
		}set{
			PlayerPrefs.SetFloat("LastTryTime", value);
		}
	}
	
	public static float LastBuyTime{
		get{
			return PlayerPrefs.GetFloat("LastBuyTime", 0);
		}set{
			PlayerPrefs.SetFloat("LastBuyTime", value);
		}
	}
	
	public static void SaveGameTime(){
		PlayerPrefs.SetFloat("GameTime", m_GameTime);
	}
	public static void SaveCoins(){
		PlayerPrefs.SetInt("Coins", m_Coins);
	}

	/// <summary>
	/// Defaults to true when no value is stored, unlike the other flags here, which default to
	/// false.
	/// </summary>
	public static bool HighQuality{
		get{
			return (PlayerPrefs.GetInt("HighQuality", 1) == 1);
		}set{
			PlayerPrefs.SetInt("HighQuality", value?1:0);
		}
	}

	public static bool Rated{
		get{
			return (PlayerPrefs.GetInt("Rated", 0) == 1);
		}set{
			PlayerPrefs.SetInt("Rated", value?1:0);
		}
	}	

	public static bool LeftHand{
		get{
			return (PlayerPrefs.GetInt("LeftHand", 0) == 1);
		}set{
			PlayerPrefs.SetInt("LeftHand", value?1:0);
		}
	}

	public static bool Muted{
		get{
			return (PlayerPrefs.GetInt("Muted", 0) == 1);
		}set{
			PlayerPrefs.SetInt("Muted", value?1:0);
		}
	}

	/// <summary>
	/// Must run before the tutorial getters are relied on; until then they return the static
	/// default false.
	/// </summary>
	public static void LoadTutorialValues(){
		m_DestroyBuildingTutorial = (PlayerPrefs.GetInt("DestroyBuildingTutorial", 0) == 1);
		m_DestroyBuildingTutorial2 = (PlayerPrefs.GetInt("DestroyBuildingTutorial2", 0) == 1);
		m_RampageTutorial = (PlayerPrefs.GetInt("RampageTutorial", 0) == 1);
		m_RearDamageTutorial = (PlayerPrefs.GetInt("RearDamageTutorial", 0) == 1);
		m_TurnTutorial = (PlayerPrefs.GetInt("TurnTutorial", 0) == 1);
	}

	/// <summary>
	/// Each tutorial setter writes both the preference and the cached field, so the two stay in
	/// step after LoadTutorialValues.
	/// </summary>
	public static bool DestroyBuildingTutorial{
		get{
			return m_DestroyBuildingTutorial;
		}set{
			PlayerPrefs.SetInt("DestroyBuildingTutorial", value?1:0);
			m_DestroyBuildingTutorial = value;
		}
	}

	public static bool TurnTutorial{
		get{
			return (m_TurnTutorial);
		}set{
			PlayerPrefs.SetInt("TurnTutorial", value?1:0);
			m_TurnTutorial = value;
		}
	}

	public static bool DestroyBuildingTutorial2{
		get{
			return m_DestroyBuildingTutorial2;
		}set{
			PlayerPrefs.SetInt("DestroyBuildingTutorial2", value?1:0);
			m_DestroyBuildingTutorial2 = value;
		}
	}

	public static bool RampageTutorial{
		get{
			return m_RampageTutorial;
		}set{
			PlayerPrefs.SetInt("RampageTutorial", value?1:0);
			m_RampageTutorial = value;
		}
	}
	
	public static bool RearDamageTutorial{
		get{
			return m_RearDamageTutorial;
		}set{
			PlayerPrefs.SetInt("RearDamageTutorial", value?1:0);
			m_RearDamageTutorial = value;
		}
	}

	/// <summary>
	/// Names starting with "unlocked" count as unlocked without a stored flag; any other name needs
	/// the key "CharacterUnlocked" plus the name set to 1.
	/// </summary>
	public static bool CharacterUnlocked(string unlockReferenceName){
		if(unlockReferenceName.StartsWith("unlocked")) return true;
		
		return (PlayerPrefs.GetInt("CharacterUnlocked"+unlockReferenceName, 0) == 1);
	}

	/// <summary>
	/// The rate flag, analytics events, counter increment and achievement progress run only the
	/// first time a name is unlocked; the flag write below runs on every call.
	/// </summary>
	public static void UnlockCharacter(string unlockReferenceName){
		if(!CharacterUnlocked(unlockReferenceName)){
			GameData.ShowRate = true;
			Debug.Log("unlock new character");
			PluginInterface.GoogleAnalyticsInstance.LogEvent("Characters","Character Unlocked",unlockReferenceName,0);
			// Incremented before the count is logged, so the second event reports the new total.
			CharactersUnlocked++;
			PluginInterface.GoogleAnalyticsInstance.LogEvent("Characters","Amount Unlocked",""+CharactersUnlocked,0);
			AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.UnlockCharacters, 1);
		}
		PlayerPrefs.SetInt("CharacterUnlocked"+unlockReferenceName, 1);
	}

	/// <summary>
	/// Returns 1 when nothing is stored.
	/// </summary>
	public static int CharactersUnlocked{
		get{
			return PlayerPrefs.GetInt("CharactersUnlocked", 1); 
		}set{
			PlayerPrefs.SetInt("CharactersUnlocked", value);
		}
	}

	public static int GiftCount{
		get{
			return PlayerPrefs.GetInt("GiftCount", 0); 
		}set{
			PlayerPrefs.SetInt("GiftCount", value);
		}
	}
}
