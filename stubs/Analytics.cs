// Stand-in for the Flurry analytics plugin (FlurryCombo): each event is written to the log with
// its parameters instead of being sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryCombo
{
	private static FlurryCombo _instance;

	public static FlurryCombo Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FlurryCombo();
			}
			return _instance;
		}
	}

	public void LogEvent(string eventName, bool isTimed = false)
	{
		Debug.Log("Analytics event: " + eventName + (isTimed ? " (timed)" : string.Empty));
	}

	public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
	{
		string text = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("Analytics event: " + eventName + (isTimed ? " (timed)" : string.Empty) + " {" + text + "}");
	}
}
