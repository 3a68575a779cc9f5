// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are recorded and printed,
// nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics
	{
		/// <summary>Every custom event so far, oldest first.</summary>
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
