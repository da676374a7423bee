using UnityEngine;

/// <summary>
/// Gift and free-character progress kept in PlayerPrefs. The first gift is ready at once, each later
/// one GiftWait seconds after the last claim.
/// </summary>
public static class RetentionSaveData {

	const double GiftWait = 6 * 60 * 60;

	public static bool RecievedFirstGift{
		get{
			return (PlayerPrefs.GetInt("RecievedFirstGift", 0) == 1);
		}set{
			PlayerPrefs.SetInt("RecievedFirstGift", value?1:0);
		}
	}

	public static bool RecievedFreeCharacter{
		get{
			return (PlayerPrefs.GetInt("RecievedFreeCharacter", 0) == 1);
		}set{
			PlayerPrefs.SetInt("RecievedFreeCharacter", value?1:0);
		}
	}

	// The claim time is stored as UTC ticks.
	public static void ClaimGift(){
		RecievedFirstGift = true;
		PlayerPrefs.SetString("LastGiftTime", System.DateTime.UtcNow.Ticks.ToString());
	}

	public static bool IsGiftReady(){
		return GetTimeToNextGift() <= 0;
	}

	public static double GetTimeToNextGift(){
		if(!PlayerPrefs.HasKey("LastGiftTime")) return 0;
		System.DateTime last = new System.DateTime(long.Parse(PlayerPrefs.GetString("LastGiftTime", "0")), System.DateTimeKind.Utc);
		return GiftWait - (System.DateTime.UtcNow - last).TotalSeconds;
	}
}
