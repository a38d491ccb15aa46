/// <summary>
/// Declares the achievement hooks the game reports to: visiting and completing the stone age,
/// pirates and future worlds, and star and diamond totals per world and overall. It also covers
/// numbered boss battles (six for stone age, three each for pirates and future), enemy kills,
/// coins, deaths, two-player story play and opening the achievements screen. Methods with an int
/// amount take a count; the others mark a single event.
/// </summary>
public interface CCAchievements
{
    void VisitStoneAge();
    void VisitPirates();
    void VisitFuture();
    
    void CompleteStoneAge(int amount);
    void CompletePirates(int amount);
    void CompleteFuture(int amount);
    
    void CollectStarsStoneAge(int amount);
    void CollectStarsPirates(int amount);
    void CollectStarsFuture(int amount);
    
    void CollectDiamondsStoneAge(int amount);
    void CollectDiamondsPirates(int amount);
    void CollectDiamondsFuture(int amount);
    
    void CollectAllStars(int amount);
    void CollectAllDiamonds(int amount);
    
    void BossBattle1StoneAge();
    void BossBattle2StoneAge();
    void BossBattle3StoneAge();
    void BossBattle4StoneAge();
    void BossBattle5StoneAge();
    void BossBattle6StoneAge();
    
    void BossBattle1Pirates();
    void BossBattle2Pirates();
    void BossBattle3Pirates();
    
    void BossBattle1Future();
    void BossBattle2Future();
    void BossBattle3Future();
    
    void KillEnemys(int amount);
    
    void CollectCoins(int amount);
    
    void DieSeveralTimes(int amount);
    
    void PlayStoryWith2Players();
    
    void OpenAchievementsUi();
}
