// Stand-in for the GameAnalytics SDK's GA.API.Design events: records and logs each event.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
	public static readonly List<(string Name, float? Value)> Events = new List<(string Name, float? Value)>();

	public static class API
	{
		public static class Design
		{
			/// <summary>
			/// Only stored and logged; the SDK sends them to GameAnalytics.
			/// </summary>
			public static void NewEvent(string eventName)
			{
				Events.Add((eventName, null));
				Host.Log("analytics: " + eventName);
			}

			public static void NewEvent(string eventName, float value)
			{
				Events.Add((eventName, value));
				Host.Log("analytics: " + eventName + " = " + value.ToString(CultureInfo.InvariantCulture));
			}
		}
	}
}
