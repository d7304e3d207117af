/*
 * Stand-in of Game Center and the store pages (the platform's leaderboards, its leaderboard
 * screen, the publisher's "more games" page and the game's rating page). It is not the real
 * service: no sign-in, nothing is sent and no page opens. It keeps each leaderboard's best score in
 * BestScores and records every request in Requests.
 */
using System.Collections.Generic;

public static class GameCenter
{
	// Best score reported to each leaderboard, by leaderboard id.
	public static readonly Dictionary<string, int> BestScores = new Dictionary<string, int>();

	// Every request in order: "ReportScore <leaderboard> <score>", "ShowLeaderboards", "MoreGames",
	// "Rating".
	public static readonly List<string> Requests = new List<string>();

	public static void ReportScore(string leaderboardId, int score)
	{
		Requests.Add("ReportScore " + leaderboardId + " " + score);
		int best;
		if (!BestScores.TryGetValue(leaderboardId, out best) || score > best)
		{
			BestScores[leaderboardId] = score;
		}
	}

	public static void ShowLeaderboards()
	{
		Requests.Add("ShowLeaderboards");
	}

	public static void OpenMoreGames()
	{
		Requests.Add("MoreGames");
	}

	public static void OpenRatingPage()
	{
		Requests.Add("Rating");
	}

	// For test code: no scores and no requests.
	public static void Reset()
	{
		BestScores.Clear();
		Requests.Clear();
	}
}
