/*
 * Implements the leaderboard contract on Steamworks.NET. Each request starts an asynchronous Steam
 * call and binds it to a CallResult, whose handler converts the result and invokes the stored
 * callback. FindOrCreateLeaderboard sets the board handle, so it must complete before any upload
 * or download uses that handle. Each kind of request keeps a single callback field, so a new
 * request replaces the callback of a pending one. When Steam is not initialized, the callback is
 * stored but no call starts, so it never runs.
 */
using System;
using UnityEngine;
using Steamworks;

public class CCSteamLeaderboard : CCLeaderboard
{
	#region FIND LEADERBOARD
	// find/create leaderboard
	private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
	/// <summary>
	/// Completes upload calls; its handler ignores the result.
	/// </summary>
	private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;
	/// <summary>
	/// Board handle set by OnLeaderboardFindResult and passed to every upload and download.
	/// </summary>
	private SteamLeaderboard_t m_SteamLeaderboard;
	private Action<bool> findLeaderboardCallback;

	public CCSteamLeaderboard()
	{
		// Each CallResult is created once and reused; Set binds each new API call to its handler.
		LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
		topFriendsDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnTopFriendsDownloaded);
		WorldRecordDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnWorldRecordDownloaded);
		myScoreDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnMyScoreDownloaded);
	}

	private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
	{
		// A nonzero found flag means the board exists or was just created; its handle is kept for
		// later calls.
		if (pCallback.m_bLeaderboardFound != 0)
		{
			m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
			findLeaderboardCallback(true);
		}
		else
		{
			findLeaderboardCallback(false);
		}
	}

	private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
	{
		// new score submitted
	}

	public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete)
	{
		findLeaderboardCallback = onComplete;
		if (SteamManager.Initialized)
		{
			// Boards created here sort ascending with a milliseconds time display, so a lower
			// score ranks higher.
			SteamAPICall_t hSteamAPICall = SteamUserStats.FindOrCreateLeaderboard(leaderboard, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
			LeaderboardFindResult.Set(hSteamAPICall);
		}
	}
	#endregion

	#region DOWNLOAD TOP FRIENDS
	// download top friends leaderboard
	CallResult<LeaderboardScoresDownloaded_t> topFriendsDownloaded;
	SteamLeaderboardEntries_t topFriendsEntries;
	Action<CCLeaderboardInfo[]> topFriendsDownloadedCallback;

	public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted)
	{
		topFriendsDownloadedCallback = onCompleted;
		if (SteamManager.Initialized)
		{
			// Starts the friends download; OnTopFriendsDownloaded converts the entries.
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, 3);
			topFriendsDownloaded.Set(hSteamAPICall);
		}
	}

	private void OnTopFriendsDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{
		topFriendsEntries = pCallback.m_hSteamLeaderboardEntries;
		// The array has one slot per downloaded entry. Slots for the player's own entry or for
		// failed reads stay null, so the callback can receive nulls among the rows.
		CCLeaderboardInfo[] topFriends = new CCLeaderboardInfo[pCallback.m_cEntryCount];

		LeaderboardEntry_t leaderboardEntry = new LeaderboardEntry_t();
		for (int i = 0; i < pCallback.m_cEntryCount; ++i)
		{
			bool success = SteamUserStats.GetDownloadedLeaderboardEntry(topFriendsEntries, i, out leaderboardEntry, null, 0);
			// The current user's own entry is left out, so only friends are shown.
			if (success && leaderboardEntry.m_steamIDUser != SteamUser.GetSteamID())
			{
				CCLeaderboardInfo leaderboardInfo = new CCLeaderboardInfo();
				leaderboardInfo.name = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
				leaderboardInfo.rank = leaderboardEntry.m_nGlobalRank;
				leaderboardInfo.score = leaderboardEntry.m_nScore;
				leaderboardInfo.avatar = LoadAvatarImage(leaderboardEntry.m_steamIDUser);

				topFriends[i] = leaderboardInfo;
			}
		}

		topFriendsDownloadedCallback(topFriends);
	}

	/// <summary>
	/// Starts from a 32x32 placeholder. If Steam reports the small avatar with a nonzero size, the
	/// placeholder is replaced by an RGBA texture built from the raw pixels. The result is always a
	/// vertically flipped copy, because Steam's rows run top to bottom while Unity's texture rows
	/// start at the bottom. The unflipped texture is destroyed.
	/// </summary>
	public Texture2D LoadAvatarImage(CSteamID steamUserId)
	{
		Texture2D tempTexture = new Texture2D(32, 32);
		int avatar = SteamFriends.GetSmallFriendAvatar(steamUserId);
		uint imageWidth, imageHeight;
		bool success = SteamUtils.GetImageSize(avatar, out imageWidth, out imageHeight);
		if (success && imageWidth > 0 && imageHeight > 0)
		{
			// Four bytes per pixel, so a 32x32 avatar needs 4096 bytes.
			byte[] imageBytes = new byte[imageWidth * imageHeight * 4];
			success = SteamUtils.GetImageRGBA(avatar, imageBytes, (int) (imageWidth * imageHeight * 4));

			UnityEngine.Object.Destroy(tempTexture);
			tempTexture = new Texture2D((int) imageWidth, (int) imageHeight, TextureFormat.RGBA32, false, true);
			tempTexture.LoadRawTextureData(imageBytes);
			tempTexture.Apply();
		}

		Texture2D flipped = FlipTexture(tempTexture);
		UnityEngine.Object.Destroy(tempTexture);
		return flipped;
	}

	/// <summary>
	/// Copies pixel (i, j) to (i, height - 1 - j); with a height of 32, row 0 lands on row 31.
	/// </summary>
	private Texture2D FlipTexture(Texture2D original)
	{
		Texture2D flipped = new Texture2D(original.width, original.height);

		int xN = original.width;
		int yN = original.height;

		for(int i=0; i<xN; i++)
		{
			for(int j=0; j<yN; j++)
			{
				flipped.SetPixel(i, yN-j-1, original.GetPixel(i, j));
			}
		}
		flipped.Apply();

		return flipped;
	}
	#endregion

	#region DOWNLOAD WORLDRANK
	// download worldrecord leaderboard
	CallResult<LeaderboardScoresDownloaded_t> WorldRecordDownloaded;
	SteamLeaderboardEntries_t m_SteamLeaderboardWorldRecordEntries;
	Action<int> worldRecordDownloadedCallback;

	public void DownloadWorldRecord(Action<int> onCompleted)
	{
		worldRecordDownloadedCallback = onCompleted;
		if (SteamManager.Initialized)
		{
			// Downloads global ranks 1 to 5, but the handler reads only the first entry as the
			// record.
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5);
			WorldRecordDownloaded.Set(hSteamAPICall);
		}
	}
	#endregion

	#region DOWNLOAD CURRENT PLAYER SCORE
	// download my score
	CallResult<LeaderboardScoresDownloaded_t> myScoreDownloaded;
	SteamLeaderboardEntries_t myScoreEntries;
	Action<CCLeaderboardInfo> myScoreDownloadedCallback;

	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted)
	{
		myScoreDownloadedCallback = onCompleted;
		if (SteamManager.Initialized)
		{
			// Requests only the signed-in user's own entry.
			CSteamID[] users = { SteamUser.GetSteamID() };
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, users, users.Length);
			myScoreDownloaded.Set(hSteamAPICall);
		}
	}
		
	/// <summary>
	/// Reads the first entry and takes the name from the local persona rather than from the entry.
	/// A failed read passes null to the callback.
	/// </summary>
	private void OnMyScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{
		myScoreEntries = pCallback.m_hSteamLeaderboardEntries;

		LeaderboardEntry_t leaderboardEntry = new LeaderboardEntry_t(); 
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry(myScoreEntries, 0, out leaderboardEntry, null, 0);
		if (myScoreDownloadedCallback != null && success)
		{
			CCLeaderboardInfo leaderboardInfo = new CCLeaderboardInfo();
			leaderboardInfo.name = SteamFriends.GetPersonaName();
			leaderboardInfo.rank = leaderboardEntry.m_nGlobalRank;
			leaderboardInfo.score = leaderboardEntry.m_nScore;
			leaderboardInfo.avatar = LoadAvatarImage(leaderboardEntry.m_steamIDUser);

			myScoreDownloadedCallback(leaderboardInfo);
		}
		else
		{
			myScoreDownloadedCallback(null);
		}
	}
	#endregion

	/// <summary>
	/// Passes the score of the first global entry, or 0 when it cannot be read.
	/// </summary>
	private void OnWorldRecordDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{
		m_SteamLeaderboardWorldRecordEntries = pCallback.m_hSteamLeaderboardEntries;

		LeaderboardEntry_t leaderboardEntry = new LeaderboardEntry_t(); 
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardWorldRecordEntries, 0, out leaderboardEntry, null, 0);
		if (worldRecordDownloadedCallback != null && success)
		{
			worldRecordDownloadedCallback(leaderboardEntry.m_nScore);
		}
		else
		{
			worldRecordDownloadedCallback(0);
		}
	}

	/// <summary>
	/// KeepBest keeps the stored score unless the new one ranks better under the board's sort
	/// order; StoreStats is then called as well.
	/// </summary>
	public void UploadLeaderboardScore(int score)
	{
		if (SteamManager.Initialized)
		{
			SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
			LeaderboardScoreUploaded.Set(hSteamAPICall);

			SteamUserStats.StoreStats();
		}
	}

	/// <summary>
	/// Does nothing on this platform.
	/// </summary>
	public void OpenLeaderboardUi()
	{
	}
}
