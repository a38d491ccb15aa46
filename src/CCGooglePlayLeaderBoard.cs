/*
 * Implements the leaderboard contract on top of the Google Play plugin singletons. Every public
 * operation wraps its work in an action and hands it to doStuffWithLeaderBoard. That method first
 * makes sure the client is connected and the leaderboards are loaded, and queues the action until
 * both are true. FindOrCreateLeaderboard must succeed first, because it sets currentLeaderBoardId,
 * which every upload and download looks its board up by. If a connection or load fails, the queued
 * actions stay queued until a later success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCGooglePlayLeaderBoard : CCLeaderboard
{
	/// <summary>
	/// Id of the board matched by name in FindOrCreateLeaderboard; empty until a match is found.
	/// </summary>
	string currentLeaderBoardId;

	/// <summary>
	/// Actions waiting for a successful connection; they are run and cleared in
	/// ActionConnectionResultReceived.
	/// </summary>
	List<Action> connectedQueue = new List<Action>();
	/// <summary>
	/// Actions waiting for the leaderboards to load; they are run and cleared in
	/// OnLeaderBoardsLoaded.
	/// </summary>
	List<Action> loadQueue = new List<Action>();

	/// <summary>
	/// Hooks the plugin's connection, leaderboard-load and score-submit events, so that queued work
	/// can resume when those events fire.
	/// </summary>
	public CCGooglePlayLeaderBoard()
	{
		SA_Singleton<GooglePlayConnection>.instance.ActionConnectionResultReceived += ActionConnectionResultReceived;
		SA_Singleton<GooglePlayManager>.instance.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		SA_Singleton<GooglePlayManager>.instance.ActionScoreSubmited += OnScoreSubmited;
	}

	/// <summary>
	/// On success it runs every action queued during the load, in order, and then empties the
	/// queue. On failure the queue is kept, so those actions run only after a later successful
	/// load.
	/// </summary>
	void OnLeaderBoardsLoaded(GooglePlayResult result)
	{
		if (result.isSuccess)
		{
			Debug.Log("Loaded!" + SA_Singleton<GooglePlayManager>.instance.leaderBoards.Keys);

			loadQueue.ForEach(action => action());
			loadQueue.Clear();
		}
		else
		{
			Debug.Log("Connection failed with code: " + result.message);
		}
	}

	/// <summary>
	/// On success it runs the actions that were waiting to connect; those actions may start a load
	/// and queue more work. On failure nothing runs and the queue is kept.
	/// </summary>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if (result.IsSuccess)
		{
			Debug.Log("Connected!");
			connectedQueue.ForEach(action => action());
			connectedQueue.Clear();
		}
		else
		{
			Debug.Log("Connection failed with code: " + result.code);
		}
	}

	/// <summary>
	/// Matches the board by its display name, not its id. It reports true once currentLeaderBoardId
	/// is set, and false if no loaded board has that name. Nothing is created on the server.
	/// </summary>
	public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete)
	{
		Debug.Log("find leaderboard " + leaderboard);
		Action loadAction = () =>
		{
			Debug.Log("load " + leaderboard);
			foreach (GPLeaderBoard board in SA_Singleton<GooglePlayManager>.instance.leaderBoards.Values)
			{
				if (board.name.Equals(leaderboard))
				{
					Debug.Log("got " + leaderboard);
					currentLeaderBoardId = board.id;
					onComplete(true);
					return;
				}
			}

			Debug.Log("not got " + leaderboard);
			onComplete(false);
		};

		doStuffWithLeaderBoard(loadAction);
	}

	/// <summary>
	/// Runs loadAction once the client is connected and the leaderboards are loaded. If the client
	/// is not connected, it starts a connection and queues a step for when it connects. That step
	/// either starts a load and queues loadAction behind it, or runs loadAction at once. When
	/// already connected, the same check runs immediately.
	/// </summary>
	void doStuffWithLeaderBoard(Action loadAction)
	{
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			Debug.Log("not connected");
			SA_Singleton<GooglePlayConnection>.instance.connect();
			connectedQueue.Add(() =>
			{
				Debug.Log("loading");
				// An empty board dictionary is taken to mean that the boards have not been loaded
				// yet.
				if (SA_Singleton<GooglePlayManager>.instance.leaderBoards.Count == 0)
				{
					Debug.Log("got 0");
					SA_Singleton<GooglePlayManager>.instance.LoadLeaderBoards();
					loadQueue.Add(loadAction);
				}
				else
				{
					Debug.Log("got leaderboards");
					loadAction();
				}
			});
		}
		else
		{
			Debug.Log("connected");

			if (SA_Singleton<GooglePlayManager>.instance.leaderBoards.Count == 0)
			{
				Debug.Log("got 0");
				SA_Singleton<GooglePlayManager>.instance.LoadLeaderBoards();
				loadQueue.Add(loadAction);
			}
			else
			{
				Debug.Log("got leaderboards");
				loadAction();
			}
		}
	}

	/// <summary>
	/// Submits the score to the current board. It then requests the player's all-time global and
	/// friends entries, which DownloadMyScore and DownloadTopFriends later read from the board.
	/// </summary>
	public void UploadLeaderboardScore(int score)
	{
		Debug.Log("update score " + score);
		Action updateAction = () =>
		{
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(currentLeaderBoardId, score);
			SA_Singleton<GooglePlayManager>.instance.UpdatePlayerScore(currentLeaderBoardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			SA_Singleton<GooglePlayManager>.instance.UpdatePlayerScore(currentLeaderBoardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
		};

		doStuffWithLeaderBoard(updateAction);
	}

	/// <summary>
	/// Only logs the submit result; no state changes.
	/// </summary>
	void OnScoreSubmited (GP_GamesResult result) {
		string leaderboardId = result.leaderboardId;
		string message = result.message;
		Debug.Log("Score Submit Result for leaderboard " + leaderboardId + " :" + message);
	}

	/// <summary>
	/// Converts the current board's all-time friends scores into info entries. If the board id is
	/// not among the loaded boards, it only logs and onCompleted is never called.
	/// </summary>
	public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted)
	{
		Action downloadAction = () =>
		{
			Debug.Log("loading board for friends");
			GPLeaderBoard board;
			if (SA_Singleton<GooglePlayManager>.instance.leaderBoards.TryGetValue(currentLeaderBoardId, out board))
			{
				Debug.Log("got board for friends");
				List<GPScore> scoreList = board.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);

				List<CCLeaderboardInfo> scoreInfos = new List<CCLeaderboardInfo>();

				GooglePlayerTemplate me = SA_Singleton<GooglePlayManager>.instance.player;

				foreach (GPScore score in scoreList)
				{
					CCLeaderboardInfo scoreInfo = new CCLeaderboardInfo();
					// Entries whose score or rank is -1 are dropped without being added.
					if (score.score == -1 || score.rank == -1)
					{
					}
					else
					{
						scoreInfo.score = (int) score.score;
						scoreInfo.rank = score.rank;

						GooglePlayerTemplate player = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(score.playerId);
						if (player != null)
						{
							// The signed-in player's own entry is skipped, so the array holds only
							// other players.
							if (player.playerId.Equals(me.playerId))
							{
								continue;
							}
							scoreInfo.name = player.name;
							scoreInfo.avatar = player.image;
						}
						else
						{
							// Players the manager cannot resolve keep their score and rank, but
							// are named Unknown and get no avatar.
							scoreInfo.name = "Unknown";
						}

						scoreInfos.Add(scoreInfo);
					}
				}

				onCompleted(scoreInfos.ToArray());
			}
			else
			{
				Debug.Log("got no board for playerscore");
			}
		};

		doStuffWithLeaderBoard(downloadAction);
	}

	/// <summary>
	/// Reports the score at rank 1 of the all-time global board, or -1 when there is none. There is
	/// no callback if the board is not loaded.
	/// </summary>
	public void DownloadWorldRecord(Action<int> onCompleted)
	{
		Action downloadAction = () =>
		{
			GPLeaderBoard board;
			if (SA_Singleton<GooglePlayManager>.instance.leaderBoards.TryGetValue(currentLeaderBoardId, out board))
			{
				Debug.Log("loading worldrecord " + board.name);
				GPScore score = board.GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (score != null)
				{
					Debug.Log("found worldrecord " + score.score);
					onCompleted((int) score.score);
				}
				else
				{
					Debug.Log("found no worldrecord");
					onCompleted(-1);
				}
			}
			else
			{
				Debug.Log("cant load board for worldrecord " + currentLeaderBoardId);
			}
		};

		doStuffWithLeaderBoard(downloadAction);
	}

	/// <summary>
	/// Reports the signed-in player's all-time global entry. It passes null when the score or rank
	/// is -1, and makes no callback at all when the board or the score is missing.
	/// </summary>
	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted)
	{
		Action downloadAction = () =>
		{
			Debug.Log("loading board for playerscore");
			GPLeaderBoard board;
			if (SA_Singleton<GooglePlayManager>.instance.leaderBoards.TryGetValue(currentLeaderBoardId, out board))
			{
				Debug.Log("got board for playerscore");
				GPScore score = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (score != null)
				{
					Debug.Log("got playerscore" + score.score + " rank" + score.rank);
					if (score.score == -1 || score.rank == -1)
					{
						onCompleted(null);
					}
					else
					{
						CCLeaderboardInfo scoreInfo = new CCLeaderboardInfo();
						scoreInfo.score = (int) score.score;
						scoreInfo.rank = score.rank;

						GooglePlayerTemplate player = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(score.playerId);
						if (player != null)
						{
							Debug.Log("Got player");
							scoreInfo.name = player.name;
							scoreInfo.avatar = player.image;
						}
						else
						{
							Debug.Log("Got no player");
							scoreInfo.name = "Unknown";
						}

						onCompleted(scoreInfo);
					}
				}
				else
				{
					Debug.Log("got no playerscore");
				}
			}
			else
			{
				Debug.Log("got no board for playerscore");
			}
		};

		doStuffWithLeaderBoard(downloadAction);
	}
		
	/// <summary>
	/// Does nothing on this platform.
	/// </summary>
	public void OpenLeaderboardUi()
	{
	}
}
