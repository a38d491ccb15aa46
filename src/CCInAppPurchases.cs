/*
 * Declares purchase calls for ad-free and full versions; status checks report through an
 * Action<bool> instead of a return value.
 */
using System;

public interface CCInAppPurchases{

    void buyAdFree();
    void isAdFree(Action<bool> onComplete);

    void buyFullVersion();
    void isFullVersion(Action<bool> onComplete);
}
