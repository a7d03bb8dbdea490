// Stand-in for the Firebase Analytics service behind FirebaseAnalyticsTracker: prints each event.
using System;

namespace TelvaBex
{
	public static class FirebaseAnalyticsTracker
	{
		public static void LogEventSelectContent(string contentType, string itemId) =>
			Console.WriteLine($"Analytics: select_content {contentType} {itemId}");
	}
}
