/*
 * One leaderboard row (UIRankManager, UIRank). "Y"/"N" strings for isMine and messageYN.
 */
public struct RankList
{
	public string nickName;
	public string point;
	public string ranking;
	public string imageUrl;
	public string isMine;
	public string messageYN;
	public string MDN;
}
