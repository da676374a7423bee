/// <summary>
/// One achievement from Resources/JSON/Achievements.json, with its saved progress.
/// </summary>
public class AVAchievementID
{
    public enum AchievementType
    {
        GetPoints,
        UnlockCharacters
    }

    // Id reported to game services.
    public string id;
    public AchievementType type;
    public float target;
    public float progress;
    // True once reported to game services.
    public bool reported;
}
