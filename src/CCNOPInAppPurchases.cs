using System;

/// <summary>
/// Purchases with no store: buying does nothing and nothing is ever paid for.
/// </summary>
public class CCNOPInAppPurchases : CCInAppPurchases
{
	public void buyAdFree()
	{
	}

	public void isAdFree(Action<bool> onComplete)
	{
		onComplete(false);
	}

	public void buyFullVersion()
	{
	}

	public void isFullVersion(Action<bool> onComplete)
	{
		onComplete(false);
	}
}
