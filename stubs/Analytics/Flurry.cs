// Stand-in for the analytics service's plug-in: prints each event with its parameters instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Analytics
{
	public class Flurry
	{
		public static readonly Flurry Instance = new Flurry();

		public EventRecordStatus LogEvent(string eventName)
		{
			Console.WriteLine("Analytics: " + eventName);
			return EventRecordStatus.Recorded;
		}

		public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Console.WriteLine("Analytics: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
			return EventRecordStatus.Recorded;
		}
	}
}
