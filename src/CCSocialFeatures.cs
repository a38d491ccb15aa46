/// <summary>
/// Groups accessors that return the leaderboard, achievements and cloud save interfaces.
/// </summary>
public interface CCSocialFeatures {
    CCLeaderboard getLeaderBoard();

    CCAchievements getAchievements();

    CCCloudSave getCloudSave();
    
}
