/// <summary>
/// Declares callbacks for up and down presses, each receiving a CCPlayer.
/// </summary>
public interface CCPlayerInputListener {
    void UpWasPressed(CCPlayer player);

    void DownWasPressed(CCPlayer player);
}
