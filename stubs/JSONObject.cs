// Stand-in for the JSONObject library, which is not served: a JSON tree with the members the scripts
// call. Parsing and writing are handed to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float f;
	JTokenType type = JTokenType.Object;

	public JSONObject() { }

	/// <summary>
	/// maxDepth, storeExcessLevels and strict are ignored in this stub; the whole text goes to
	/// JToken.Parse, which throws on malformed JSON.
	/// </summary>
	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) : this(JToken.Parse(text)) { }

	JSONObject(JToken token)
	{
		type = token.Type;
		switch (type) {
		case JTokenType.Object:
			foreach (JProperty p in ((JObject)token).Properties()) {
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JTokenType.Array:
			list.AddRange(token.Select(t => new JSONObject(t)));
			break;
		case JTokenType.Integer:
		case JTokenType.Float:
			f = token.Value<float>();
			break;
		case JTokenType.String:
			str = token.Value<string>();
			break;
		}
	}

	public int Count { get { return list.Count; } }

	public JSONObject this[int index] { get { return list[index]; } }

	public JSONObject GetField(string name)
	{
		int i = type == JTokenType.Object ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}

	public void SetField(string name, string value) { SetField(name, new JSONObject(new JValue(value))); }

	public void SetField(string name, float value) { SetField(name, new JSONObject(new JValue(value))); }

	void SetField(string name, JSONObject value)
	{
		int i = keys.IndexOf(name);
		if (i >= 0) {
			list[i] = value;
		} else {
			keys.Add(name);
			list.Add(value);
		}
	}

	JToken ToToken()
	{
		switch (type) {
		case JTokenType.Object:
			JObject o = new JObject();
			for (int i = 0; i < keys.Count; i++) {
				o[keys[i]] = list[i].ToToken();
			}
			return o;
		case JTokenType.Array:
			return new JArray(list.Select(j => j.ToToken()));
		case JTokenType.Integer:
		case JTokenType.Float:
			return new JValue(f);
		case JTokenType.String:
			return new JValue(str);
		default:
			return JValue.CreateNull();
		}
	}

	public override string ToString() { return ToToken().ToString(Newtonsoft.Json.Formatting.None); }
}
