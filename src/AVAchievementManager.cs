using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Magic;
using Newtonsoft.Json;


#region AchievementIDS
public class AVAchievementManager : MonoBehaviour
{

    public static AVAchievementManager m_Instance;

    public List<AVAchievementID> AchievementList = new List<AVAchievementID>();

    public static AVAchievementManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed manager as null, so a fresh
            // one would be built.
            if (m_Instance == null)
            {
                m_Instance = new GameObject().AddComponent<AVAchievementManager>();
                m_Instance.LoadAchievements();
                m_Instance.gameObject.name = "AVGameServices";
                // Keeps the object across scene loads, so later Instance calls reuse it instead of
                // creating another.
                DontDestroyOnLoad(m_Instance.gameObject);

                m_Instance.LoadAll();
            }

            return m_Instance;
        }
    }

    public void LoadAchievements()
    {

    }

	public void AddProgressToAchievements(AVAchievementID.AchievementType type, float progress)
    {
    }

	public void ResetOneRunAchievements()
	{
        
	}

	public void SaveAll()
    {
	}


	public void LoadAll()
    {
	}

}
#endregion
