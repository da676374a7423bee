/*
 * Keeps one lazily created achievement manager that survives scene loads, with definitions read
 * from a bundled JSON resource and player progress restored from PlayerPrefs. The Instance getter
 * runs LoadAchievements before LoadAll, so the saved state has loaded entries to match against by
 * id. AddProgressToAchievements adds progress to every achievement of the given type, unlocks
 * through the game services plugin, and saves the whole list on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Magic;
using Newtonsoft.Json;


#region AchievementIDS
public class AVAchievementManager : MonoBehaviour
{

    /// <summary>
    /// Public and static, so it can be set from outside; Instance only builds a new object while
    /// this is null.
    /// </summary>
    public static AVAchievementManager m_Instance;

    public List<AVAchievementID> AchievementList = new List<AVAchievementID>();

    public static AVAchievementManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // The manager gets its own new GameObject, which DontDestroyOnLoad then keeps
                // across scenes.
                m_Instance = new GameObject().AddComponent<AVAchievementManager>();
                m_Instance.LoadAchievements();
                m_Instance.gameObject.name = "AVGameServices";
                DontDestroyOnLoad(m_Instance.gameObject);

                m_Instance.LoadAll();
            }

            return m_Instance;
        }
    }

    public void LoadAchievements()
    {
        TextAsset data = Resources.Load("JSON/Achievements") as TextAsset;
        // Replaces the whole list, so any progress held in memory is dropped until LoadAll copies
        // the saved values back.
        AchievementList = JsonConvert.DeserializeObject<List<AVAchievementID>>(data.text);
    }

	public void AddProgressToAchievements(AVAchievementID.AchievementType type, float progress)
    {
        foreach (AVAchievementID achievement in AchievementList)
        {
            if (achievement.type != type)
                continue;

            // Points add up over runs; each one is reported once, when it first reaches its target.
            achievement.progress += progress;
            // With a target of 10 and progress of 7, adding 5 gives 12, which unlocks the
            // achievement once; later calls keep adding, but reported stays true.
            if (achievement.progress >= achievement.target && !achievement.reported)
            {
                PluginInterface.GameServicesInstance.UnlockAchievement(achievement.id);
                achievement.reported = true;
            }
        }

        // Runs even when no achievement matched the type.
        SaveAll();
    }

	public void ResetOneRunAchievements()
	{
        
	}

	public void SaveAll()
    {
        // The full list, definitions included, is stored as one JSON string under a single key.
        PlayerPrefs.SetString("Achievements", JsonConvert.SerializeObject(AchievementList));
        PlayerPrefs.Save();
	}


	public void LoadAll()
    {
        if (!PlayerPrefs.HasKey("Achievements"))
            return;

        // Saved progress and reported flags go back onto the achievements with the same id.
        List<AVAchievementID> saved = JsonConvert.DeserializeObject<List<AVAchievementID>>(PlayerPrefs.GetString("Achievements"));
        foreach (AVAchievementID achievement in AchievementList)
        {
            // Saved entries whose id matches no loaded achievement are ignored, and achievements
            // with no saved entry keep the values from the JSON resource.
            AVAchievementID state = saved.Find(s => s.id == achievement.id);
            if (state != null)
            {
                achievement.progress = state.progress;
                achievement.reported = state.reported;
            }
        }
	}

}
#endregion
