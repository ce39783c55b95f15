// Stands in for the JSON library's JSONObject (only what the game calls); parsing is done by Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public string str;
	public float n;
	public bool b;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public JSONObject(string json) : this(JToken.Parse(json))
	{
	}

	/// <summary>
	/// A JSON null leaves all fields at their defaults, while the library's JSONObject marks it
	/// with type NULL.
	/// </summary>
	JSONObject(JToken token)
	{
		if (token is JObject)
		{
			foreach (JProperty p in ((JObject) token).Properties())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
		}
		else if (token is JArray)
		{
			foreach (JToken item in token)
				list.Add(new JSONObject(item));
		}
		else if (token.Type == JTokenType.Boolean)
			b = (bool) token;
		else if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
			n = (float) token;
		else if (token.Type != JTokenType.Null)
			str = (string) token;
	}

	public bool HasField(string name)
	{
		return keys.Contains(name);
	}

	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}
}
