/*
 * One leaderboard row: rank, player name, score and an optional avatar texture.
 */
using UnityEngine;

public class CCLeaderboardInfo
{
	public int rank;
	public string name;
	public int score;
	public Texture2D avatar;
}
