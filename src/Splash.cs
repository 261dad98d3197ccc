/*
 * Start scene: it records itself as Splash.Instance, which other scenes use to reach adm. It picks
 * a language through cfg's langs map and writes it with startup flags to PlayerPrefs. It creates
 * the AdsManager and fades to Mainmenu after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections; 

public class Splash : MySceneScript {


	public AdsManager adm;
	public static Splash Instance { get; private set; }

	public void Awake()
	{
		Debug.Log ("call Awake");
	    Instance = this;
	} 

	// Use this for initialization
	void Start ()
	{
		cfgName = "JSON/Splash";
		base.Start ();
		string l = Application.systemLanguage.ToString();
		Debug.Log("show ads (Splash.Instance:"+Splash.Instance+")");
		Debug.Log("systemLanguage: "+l);
		// mix for lang
		foreach (string k in cfg.GetField("langs").keys)
		{
			if (l == k)
			{
				lang = cfg.GetField("langs").GetField (k).str;
				break;
			}
		}

		// disableLangSwitch is 0 only when lang is ru.
		PlayerPrefs.SetInt ("disableLangSwitch", (lang != "ru") ? 1 : 0);
		Debug.Log("Set lang: "+lang);
		PlayerPrefs.SetString ("lang", lang);
		PlayerPrefs.SetInt ("autoplay", 0);
		PlayerPrefs.SetInt ("adCounter", 1);
		GameObject admGO = new GameObject("AdsManager");
		adm = admGO.AddComponent<AdsManager>();
		adm.Init();
		StartCoroutine (WaitASec (2));
	}

	IEnumerator WaitASec(float waitTime)
	{
		Debug.Log("call WaitASec");
		yield return new WaitForSeconds(waitTime);
		string sceneName = "Mainmenu";
		Initiate.Fade(sceneName, Color.black, 10.0f);
	}

}
