/*
 * Shows one leaderboard row on TextMeshPro labels and an avatar texture.
 */
using TMPro;
using UnityEngine;

public class CCLeaderboardItem : MonoBehaviour
{
	public TextMeshPro rankLabel;
	public TextMeshPro nameLabel;
	public TextMeshPro scoreLabel;
	public UITexture avatarTexture;

	CCLeaderboardInfo leaderboardInfo;

	public void SetLeaderboardInfo(CCLeaderboardInfo newLeaderboardInfo)
	{
		leaderboardInfo = newLeaderboardInfo;

		// Names longer than 11 characters become their first 10 plus an ellipsis, so a
		// 15-character name shows as 13 characters. This writes to the caller's object, because it
		// is the same reference.
		if (newLeaderboardInfo.name.Length > 11)
		{
			leaderboardInfo.name = newLeaderboardInfo.name.Substring(0, 10) + "...";
		}
		else
		{
			leaderboardInfo.name = newLeaderboardInfo.name;
		}

		rankLabel.text = string.Format("#{0}", leaderboardInfo.rank);
		nameLabel.text = leaderboardInfo.name;
		// Digits are grouped in threes with a colon, so a score of 1234 shows as "1:234 s".
		scoreLabel.text = string.Format("{0:###:###} s", leaderboardInfo.score);

		// Without an avatar, the texture keeps whatever it showed before.
		if (leaderboardInfo.avatar != null)
		{
			avatarTexture.mainTexture = leaderboardInfo.avatar;
		}
	}
}
