/// <summary>
/// Declares GUI input callbacks for closing an overlay and moving between tabs left or right.
/// </summary>
public interface CCGUIInputListener {

    void CloseOverlay();

    void SelectTabLeft();

    void SelectTabRight();

}
