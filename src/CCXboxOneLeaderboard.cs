/*
 * Xbox One leaderboard whose members are all empty: no requests are made and no callback is
 * invoked, so callers waiting on results never continue.
 */
using System;

public class CCXboxOneLeaderboard : CCLeaderboard
{
	public CCXboxOneLeaderboard()
	{
	}
		
	public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete)
	{
	}

	public void UploadLeaderboardScore(int score)
	{
	}

	public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted)
	{
	}

	public void DownloadWorldRecord(Action<int> onCompleted)
	{
	}

	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted)
	{
	}

	public void OpenLeaderboardUi()
	{
	}
}
