/*
 * Platform-neutral leaderboard contract: find a board by name first, then upload scores and
 * receive downloads through callbacks.
 */
using System;
using UnityEngine;

public interface CCLeaderboard
{
	void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete);

	void UploadLeaderboardScore(int score);

	void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted);

	void DownloadWorldRecord(Action<int> onCompleted);

	void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted);

	void OpenLeaderboardUi();
}
