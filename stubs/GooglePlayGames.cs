// Stand-in for Google Play Games sign-in and leaderboards: no service is reached; sign-in answers
// true unless a test refuses it, and the board keeps the best reported score of each id.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		/// <summary>Set only by a test's own call: sign-in then answers false.</summary>
		public static bool refuseSignIn;
		Dictionary<string, long> best = new Dictionary<string, long>();

		public static void Activate() => Social.Active = new PlayGamesPlatform();
		public void Authenticate(Action<bool> callback) => callback(!refuseSignIn);

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			best[board] = Math.Max(score, best.GetValueOrDefault(board));
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboard:");
			foreach (KeyValuePair<string, long> entry in best) Console.WriteLine("  " + entry.Key + " " + entry.Value);
		}
	}
}
