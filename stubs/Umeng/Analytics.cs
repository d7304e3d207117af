// Stand-in for the Umeng analytics Unity SDK (Umeng.Analytics, Umeng.GA), not the real SDK.
// Nothing is sent: each call is recorded in Analytics.Events for the host and the tests.
using System.Collections.Generic;
using System.Globalization;

namespace Umeng
{
	public class Analytics
	{
		// Calls made so far, e.g. "onResume", "onPause", "onKillProcess", "Buy:item:1:500".
		public static List<string> Events = new List<string>();

		public static string AppKey { get; } = "";
		public static string ChannelId { get; } = "";

		public static void onResume(string appKey, string channelId)
		{
			Events.Add("onResume");
		}

		public static void onPause()
		{
			Events.Add("onPause");
		}

		public static void onKillProcess()
		{
			Events.Add("onKillProcess");
		}
	}

	public class GA : Analytics
	{
		public static void Buy(string item, int amount, double price)
		{
			Events.Add("Buy:" + item + ":" + amount + ":" + price.ToString(CultureInfo.InvariantCulture));
		}
	}
}
