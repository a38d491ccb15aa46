/// <summary>
/// Declares four hooks around an info overlay, one before and one after each opening and closing.
/// </summary>
public interface CCInfoOverlayListener {

    void BeforeOpeningOverlay();

    void AfterOpeningOverlay();

    void BeforeClosingOverlay();

    void AfterClosingOverlay();
    
}
