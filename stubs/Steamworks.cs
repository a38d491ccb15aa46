// Stand-in for the Steamworks API and its SteamManager, which can't be had here: the members that
// CCSteamLeaderboard calls, SteamAPI.Init and RunCallbacks, and SteamService's setup calls that put
// the service's users, friends, avatars and scores in place. A request's result reaches its
// CallResult only when SteamAPI.RunCallbacks runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized
	{
		get { return SteamAPI.initialized; }
	}
}

namespace Steamworks
{
	public readonly record struct CSteamID(ulong m_SteamID);
	public readonly record struct SteamAPICall_t(ulong m_SteamAPICall);
	public readonly record struct SteamLeaderboard_t(ulong m_SteamLeaderboard);
	public readonly record struct SteamLeaderboardEntries_t(ulong m_SteamLeaderboardEntries);

	public enum ELeaderboardSortMethod
	{
		k_ELeaderboardSortMethodAscending,
		k_ELeaderboardSortMethodDescending
	}

	public enum ELeaderboardDisplayType
	{
		k_ELeaderboardDisplayTypeTimeMilliSeconds
	}

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal,
		k_ELeaderboardDataRequestFriends
	}

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodKeepBest
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	/// <summary>
	/// Empty here; the real struct carries the upload's success flag, the score, whether it
	/// changed, and the new and previous global ranks.
	/// </summary>
	public struct LeaderboardScoreUploaded_t
	{
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	public class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate func;
		private SteamAPICall_t call;

		public static CallResult<T> Create(APIDispatchDelegate func)
		{
			return new CallResult<T> { func = func };
		}

		/// <summary>Waits for this call alone: the call set before it is no longer routed here.</summary>
		public void Set(SteamAPICall_t hAPICall)
		{
			SteamService.waiting.Remove(call);
			call = hAPICall;
			// Results always reach the delegate with bIOFailure false; the real CallResult passes
			// true on an I/O failure.
			SteamService.waiting[hAPICall] = result => func((T) result, false);
		}
	}

	public class SteamAPI
	{
		internal static bool initialized;

		/// <summary>Signs in the user that SteamService.Reset named.</summary>
		public static bool Init()
		{
			initialized = true;
			// Always succeeds here; the real SteamAPI.Init returns false when the Steam client is
			// not running.
			return true;
		}

		/// <summary>Delivers the results of the requests made so far, in the order asked.</summary>
		public static void RunCallbacks()
		{
			List<(SteamAPICall_t call, object result)> due = SteamService.pending;
			SteamService.pending = new List<(SteamAPICall_t, object)>();
			foreach ((SteamAPICall_t call, object result) in due)
			{
				if (SteamService.waiting.Remove(call, out Action<object> deliver))
				{
					deliver(result);
				}
			}
		}
	}

	internal class Board
	{
		public string name;
		public ELeaderboardSortMethod sortMethod;
		public ELeaderboardDisplayType displayType;
		public Dictionary<CSteamID, int> scores = new Dictionary<CSteamID, int>();

		public bool IsBetter(int score, int than)
		{
			return sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? score < than : score > than;
		}

		/// <summary>Every score in sort order, each with its global rank.</summary>
		public List<LeaderboardEntry_t> Ranked()
		{
			IEnumerable<KeyValuePair<CSteamID, int>> sorted = sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? scores.OrderBy(s => s.Value) : scores.OrderByDescending(s => s.Value);
			return sorted.Select((s, i) => new LeaderboardEntry_t { m_steamIDUser = s.Key, m_nGlobalRank = i + 1, m_nScore = s.Value }).ToList();
		}
	}

	/// <summary>The service's state, and the setup calls that put it in place.</summary>
	public class SteamService
	{
		internal static CSteamID me;
		internal static Dictionary<CSteamID, string> names;
		internal static HashSet<CSteamID> friends;
		internal static Dictionary<CSteamID, int> avatars;
		internal static List<(uint width, uint height, byte[] rgba)> images;
		internal static List<Board> boards;
		internal static List<List<LeaderboardEntry_t>> downloads;
		internal static List<(SteamAPICall_t, object)> pending;
		internal static Dictionary<SteamAPICall_t, Action<object>> waiting;
		private static ulong lastCall;

		static SteamService()
		{
			Reset("Player");
		}

		/// <summary>A new service with one user, who SteamAPI.Init signs in, and nothing else.</summary>
		public static void Reset(string myPersonaName)
		{
			SteamAPI.initialized = false;
			names = new Dictionary<CSteamID, string>();
			friends = new HashSet<CSteamID>();
			avatars = new Dictionary<CSteamID, int>();
			images = new List<(uint, uint, byte[])>();
			boards = new List<Board>();
			downloads = new List<List<LeaderboardEntry_t>>();
			pending = new List<(SteamAPICall_t, object)>();
			waiting = new Dictionary<SteamAPICall_t, Action<object>>();
			me = AddUser(myPersonaName, false);
		}

		/// <summary>Another user; the avatar is RGBA bytes, top row first.</summary>
		public static CSteamID AddUser(string personaName, bool friend, uint avatarWidth = 0, uint avatarHeight = 0, byte[] avatarRgba = null)
		{
			CSteamID user = new CSteamID((ulong) names.Count + 1);
			names[user] = personaName;
			if (friend)
			{
				friends.Add(user);
			}
			if (avatarRgba != null)
			{
				images.Add((avatarWidth, avatarHeight, avatarRgba));
				avatars[user] = images.Count;
			}
			return user;
		}

		/// <summary>Puts a user's score on a board, made as the game makes its boards when missing.</summary>
		public static void SetScore(string leaderboard, CSteamID user, int score)
		{
			Find(FindOrCreate(leaderboard, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds)).scores[user] = score;
		}

		internal static SteamLeaderboard_t FindOrCreate(string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
		{
			int index = boards.FindIndex(b => b.name == name);
			if (index < 0)
			{
				boards.Add(new Board { name = name, sortMethod = sortMethod, displayType = displayType });
				index = boards.Count - 1;
			}
			return new SteamLeaderboard_t((ulong) index + 1);
		}

		internal static Board Find(SteamLeaderboard_t handle)
		{
			ulong index = handle.m_SteamLeaderboard;
			return index >= 1 && index <= (ulong) boards.Count ? boards[(int) index - 1] : null;
		}

		/// <summary>A board's entries in sort order; none for an unknown board.</summary>
		internal static List<LeaderboardEntry_t> Ranked(SteamLeaderboard_t handle)
		{
			return Find(handle)?.Ranked() ?? new List<LeaderboardEntry_t>();
		}

		internal static SteamAPICall_t Request(object result)
		{
			SteamAPICall_t call = new SteamAPICall_t(++lastCall);
			pending.Add((call, result));
			return call;
		}

		internal static SteamAPICall_t Download(IEnumerable<LeaderboardEntry_t> entries)
		{
			downloads.Add(entries.ToList());
			return Request(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong) downloads.Count), m_cEntryCount = downloads[downloads.Count - 1].Count });
		}
	}

	public class SteamUserStats
	{
		/// <summary>An empty name is not found.</summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			if (!string.IsNullOrEmpty(pchLeaderboardName))
			{
				result.m_hSteamLeaderboard = SteamService.FindOrCreate(pchLeaderboardName, eLeaderboardSortMethod, eLeaderboardDisplayType);
				result.m_bLeaderboardFound = 1;
			}
			return SteamService.Request(result);
		}

		/// <summary>KeepBest leaves a score that the board's sort method ranks better.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Board board = SteamService.Find(hSteamLeaderboard);
			if (board != null && (!board.scores.TryGetValue(SteamService.me, out int old) || board.IsBetter(nScore, old)))
			{
				board.scores[SteamService.me] = nScore;
			}
			return SteamService.Request(new LeaderboardScoreUploaded_t());
		}

		/// <summary>Positions nRangeStart to nRangeEnd, from 1, among every score (Global) or among
		/// the signed-in user and the friends (Friends).</summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			IEnumerable<LeaderboardEntry_t> entries = SteamService.Ranked(hSteamLeaderboard);
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
			{
				entries = entries.Where(e => e.m_steamIDUser == SteamService.me || SteamService.friends.Contains(e.m_steamIDUser));
			}
			// The range is applied to Friends requests too; real Steam ignores the range for
			// Friends and returns every friend's entry.
			return SteamService.Download(entries.Skip(nRangeStart - 1).Take(nRangeEnd - nRangeStart + 1));
		}

		public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
		{
			IEnumerable<LeaderboardEntry_t> entries = SteamService.Ranked(hSteamLeaderboard);
			return SteamService.Download(entries.Where(e => prgUsers.Take(cUsers).Contains(e.m_steamIDUser)));
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			ulong download = hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
			List<LeaderboardEntry_t> entries = download >= 1 && download <= (ulong) SteamService.downloads.Count ? SteamService.downloads[(int) download - 1] : new List<LeaderboardEntry_t>();
			bool found = index >= 0 && index < entries.Count;
			pLeaderboardEntry = found ? entries[index] : new LeaderboardEntry_t();
			return found;
		}

		public static bool StoreStats()
		{
			return true;
		}
	}

	public class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return SteamService.me;
		}
	}

	public class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamService.names[SteamService.me];
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return SteamService.names.TryGetValue(steamIDFriend, out string name) ? name : string.Empty;
		}

		/// <summary>An image handle, or 0 for a user without an avatar.</summary>
		public static int GetSmallFriendAvatar(CSteamID steamIDFriend)
		{
			// Never gives -1 here; real Steam returns -1 while an avatar is still loading.
			return SteamService.avatars.TryGetValue(steamIDFriend, out int image) ? image : 0;
		}
	}

	public class SteamUtils
	{
		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
		{
			bool found = iImage >= 1 && iImage <= SteamService.images.Count;
			pnWidth = found ? SteamService.images[iImage - 1].width : 0;
			pnHeight = found ? SteamService.images[iImage - 1].height : 0;
			return found;
		}

		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
		{
			if (iImage < 1 || iImage > SteamService.images.Count || nDestBufferSize < SteamService.images[iImage - 1].rgba.Length)
			{
				return false;
			}
			SteamService.images[iImage - 1].rgba.CopyTo(pubDest, 0);
			return true;
		}
	}
}
