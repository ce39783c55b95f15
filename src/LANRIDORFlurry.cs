using System.Collections.Generic;

/// <summary>
/// Sends the game's events, with their key and value, to the analytics service.
/// </summary>
public class LANRIDORFlurry
{
	public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

	public void pSetEventStr(string name)
	{
		Analytics.Flurry.Instance.LogEvent(name);
	}

	public void pSetEventKeyVal(string name, string value)
	{
		pSetEventNameKeyVal(name, name, value);
	}

	public void pSetEventNameKeyVal(string name, string key, string value)
	{
		Analytics.Flurry.Instance.LogEvent(name, new Dictionary<string, string> { { key, value } });
	}
}
