/*
 * Parses a JSON TextAsset from Resources into the static cfg; load must run before getJSON or get,
 * which read fields from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config
{
	public static JSONObject cfg;
	public static string cfgName = "config";

	public static void load ()
	{
        Debug.Log("call load: " + cfgName);
		TextAsset textAsset = Resources.Load(cfgName, typeof(TextAsset)) as TextAsset;
		cfg = new JSONObject(textAsset.text, -2, false, false);
	}

	public static JSONObject getJSON (string key)
	{
		return cfg.GetField(key);
	}

	public static string get (string key)
	{
		return cfg.GetField(key).str;
	}
}
