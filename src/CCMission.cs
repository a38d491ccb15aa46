/// <summary>
/// Each mission supplies its own text, symbol and progress for display.
/// </summary>
public interface CCMission
{
    /**
     * Returns the text of the goal
     */
    string GetText();

    /**
     * Returns the symbol which GUIItemMission will use to draw
     */
    string GetSymbol();

    int Evaluate();

    bool FinishEvaluate();
    
    /**
     * Returns a progress to be displayed in the GUI. Can be anything depending on the type of the mission.
     */
    string GetProgress();

}
