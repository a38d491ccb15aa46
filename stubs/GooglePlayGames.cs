// Stand-in for the Google Play Games plugin, which can't be had here: the members that
// CCGooglePlayLeaderBoard calls, the plugin's three events, and GooglePlayService's setup calls and
// per-frame Update. Every answer comes later, from Update, in the order asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public class SA_Singleton<T> : MonoBehaviour where T : new()
{
	public static T instance { get; internal set; } = new T();
}

public class GooglePlayResult
{
	public bool isSuccess;
	public string message;
}

public class GP_GamesResult : GooglePlayResult
{
	public string leaderboardId;
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
	public int code;
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public Texture2D image;
}

public class GPScore
{
	public long score;
	public int rank;
	public string playerId;
}

public class GPLeaderBoard
{
	public string id;
	public string name;
	internal Dictionary<string, long> scores = new Dictionary<string, long>();

	/// <summary>A player's score with its global rank (lower scores rank first), or score and rank
	/// -1 when the player has none.</summary>
	private GPScore ScoreOf(string playerId)
	{
		int index = scores.OrderBy(s => s.Value).Select(s => s.Key).ToList().IndexOf(playerId);
		return new GPScore { playerId = playerId, score = index < 0 ? -1 : scores[playerId], rank = index < 0 ? -1 : index + 1 };
	}

	/// <summary>FRIENDS gives the player and every friend, GLOBAL every score.</summary>
	public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		IEnumerable<string> players = collection == GPCollectionType.FRIENDS ? GooglePlayService.friends.Prepend(SA_Singleton<GooglePlayManager>.instance.player.playerId) : scores.Keys;
		return players.Select(ScoreOf).OrderBy(s => s.rank == -1 ? int.MaxValue : s.rank).ToList();
	}

	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return scores.Keys.Select(ScoreOf).FirstOrDefault(s => s.rank == rank);
	}

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return ScoreOf(SA_Singleton<GooglePlayManager>.instance.player.playerId);
	}
}

public class GooglePlayConnection
{
	public static GPConnectionState state;
	public event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>Succeeds when a player is signed in on the device, else fails with code 4 (sign-in
	/// required).</summary>
	public void connect()
	{
		GooglePlayService.Answer(() =>
		{
			GooglePlayerTemplate player = GooglePlayService.signedIn;
			if (player != null)
			{
				state = GPConnectionState.STATE_CONNECTED;
				SA_Singleton<GooglePlayManager>.instance.player = player;
			}
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = player != null, code = player != null ? 0 : 4 });
		});
	}
}

public class GooglePlayManager
{
	public event Action<GooglePlayResult> ActionLeaderboardsLoaded;
	public event Action<GP_GamesResult> ActionScoreSubmited;
	public Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
	public GooglePlayerTemplate player;

	/// <summary>Fills leaderBoards with a copy of the service's boards.</summary>
	public void LoadLeaderBoards()
	{
		GooglePlayService.Answer(() =>
		{
			bool connected = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			foreach (GPLeaderBoard board in connected ? GooglePlayService.boards : new List<GPLeaderBoard>())
			{
				leaderBoards[board.id] = new GPLeaderBoard { id = board.id, name = board.name, scores = new Dictionary<string, long>(board.scores) };
			}
			ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult { isSuccess = connected, message = connected ? "loaded" : "not connected" });
		});
	}

	/// <summary>Keeps the player's better score on the service: lower is better, as on the game's
	/// time boards.</summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		GPLeaderBoard board = GooglePlayService.Board(leaderboardId);
		if (board != null && (!board.scores.TryGetValue(player.playerId, out long old) || score < old))
		{
			board.scores[player.playerId] = score;
		}
		GooglePlayService.Answer(() => ActionScoreSubmited?.Invoke(new GP_GamesResult { isSuccess = board != null, leaderboardId = leaderboardId, message = board != null ? "submitted" : "no such leaderboard" }));
	}

	/// <summary>Brings the player's score on the service into the loaded board.</summary>
	public void UpdatePlayerScore(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		GPLeaderBoard board = GooglePlayService.Board(leaderboardId);
		if (board != null && leaderBoards.TryGetValue(leaderboardId, out GPLeaderBoard loaded) && board.scores.TryGetValue(player.playerId, out long score))
		{
			loaded.scores[player.playerId] = score;
		}
	}

	public GooglePlayerTemplate GetPlayerById(string playerId)
	{
		return GooglePlayService.players.Find(p => p.playerId == playerId);
	}
}

/// <summary>The service's state, the setup calls that put it in place, and the game's frame.</summary>
public class GooglePlayService
{
	internal static GooglePlayerTemplate signedIn;
	internal static List<GooglePlayerTemplate> players = new List<GooglePlayerTemplate>();
	internal static List<string> friends = new List<string>();
	internal static List<GPLeaderBoard> boards = new List<GPLeaderBoard>();
	private static List<Action> answers = new List<Action>();

	/// <summary>A new service and plugin: disconnected, with no player, board or answer due.</summary>
	public static void Reset()
	{
		signedIn = null;
		players = new List<GooglePlayerTemplate>();
		friends = new List<string>();
		boards = new List<GPLeaderBoard>();
		answers = new List<Action>();
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		SA_Singleton<GooglePlayConnection>.instance = new GooglePlayConnection();
		SA_Singleton<GooglePlayManager>.instance = new GooglePlayManager();
	}

	/// <summary>The player signed in on the device.</summary>
	public static void SignIn(string playerId, string name)
	{
		signedIn = AddPlayer(playerId, name, false);
	}

	public static GooglePlayerTemplate AddPlayer(string playerId, string name, bool friend, Texture2D image = null)
	{
		GooglePlayerTemplate player = new GooglePlayerTemplate { playerId = playerId, name = name, image = image };
		players.Add(player);
		if (friend)
		{
			friends.Add(playerId);
		}
		return player;
	}

	public static void AddBoard(string id, string name)
	{
		boards.Add(new GPLeaderBoard { id = id, name = name });
	}

	public static void SetScore(string boardId, string playerId, long score)
	{
		Board(boardId).scores[playerId] = score;
	}

	internal static GPLeaderBoard Board(string id)
	{
		return boards.Find(b => b.id == id);
	}

	/// <summary>The game's frame, as Unity calls Update: gives the answers due, in the order asked.
	/// What is asked meanwhile answers in the next frame.</summary>
	public static void Update()
	{
		List<Action> due = answers;
		answers = new List<Action>();
		due.ForEach(answer => answer());
	}

	internal static void Answer(Action answer)
	{
		answers.Add(answer);
	}
}
