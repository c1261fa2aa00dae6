// Stand-in for the DMOAnalytics analytics SDK: calls are printed, nothing is sent.
using System;
using System.Collections.Generic;

namespace Disney.DMOAnalytics
{
	public class DMOAnalytics
	{
		public static DMOAnalytics SharedAnalytics { get; } = new DMOAnalytics();

		public void LogAnalyticsEventWithContext(string eventName, Dictionary<string, object> context) { _print("LogAnalyticsEventWithContext " + eventName, context); }
		public void LogGameAction(Dictionary<string, object> context) { _print("LogGameAction", context); }
		public void FlushAnalyticsQueue() { Console.WriteLine("[DMOAnalytics] FlushAnalyticsQueue"); }
		public void SetDIIDA(string diida) { Console.WriteLine("[DMOAnalytics] SetDIIDA " + diida); }

		private static void _print(string pCall, Dictionary<string, object> pContext)
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in pContext) parts.Add(kv.Key + "=" + kv.Value);
			Console.WriteLine("[DMOAnalytics] " + pCall + " {" + string.Join(", ", parts) + "}");
		}
	}
}
