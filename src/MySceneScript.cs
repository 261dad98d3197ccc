/*
 * Shared base of the scene scripts. Start reads the language from PlayerPrefs, fills the {%LANG%}
 * placeholder in cfgName, takes the AudioSource on the same object and loads cfg from Resources.
 * Subclasses set cfgName and then call base.Start. The other helpers play sounds from
 * Resources/Sounds, whose volumes cfg's sounds_vol can override, and chain sound lists in a
 * coroutine. They also parse vectors and step through the scene list in JSON/Scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic; 
using System.Globalization;
using DG.Tweening;

public class MySceneScript : MonoBehaviour {

	public AudioSource audio;
	public string cfgName = string.Empty;
	public string lang = "en";
	public JSONObject cfg;
	public float delay;
	public ParticleSystem ps;

	// Use this for initialization
	public void Start () {
		Debug.Log("call Start");
		lang = PlayerPrefs.GetString("lang","en");
		// Runs after lang is read, so the placeholder gets the stored language.
		cfgName = cfgName.Replace("{%LANG%}", lang);
		audio = GetComponent<AudioSource> ();
		cfg = loadCfgFile (cfgName);
	}
		
	public JSONObject loadCfgFile(string cfgName)
	{
		Debug.Log ("call loadCfgFile: "+cfgName);
		// A null or empty name or a missing resource leaves the text as {}, so an empty JSONObject
		// is returned rather than null.
		string str = "{}";
		JSONObject json = null;
		if (cfgName != null && cfgName != string.Empty) {
			TextAsset textFile = Resources.Load (cfgName, typeof(TextAsset)) as TextAsset;
			if (textFile != null) {
				str = textFile.text;
			}
		}
		json = new JSONObject (str, -2, false, false);
		return json;
	}

	public void PlayButtonEffect(GameObject o)
	{
		Debug.Log ("call PlayButtonEffect: "+o.name);
		float animDur = 0.2f;
		Sequence s = DOTween.Sequence ();
		s.Append(o.transform.DOScale (1.1f, animDur).SetEase (Ease.Linear));
		s.Append(o.transform.DOScale (1f, animDur).SetEase (Ease.Linear));
	}

	public float PlayAudioFile(string filename)
	{
		Debug.Log ("call PlayAudioFile:" + filename);
		return PlayAudioFile (filename, 1.0f);
	}

	/// <summary>
	/// Suffixes come in the order name:vol#delay because '#' is split first; "Mices/udar#18000"
	/// plays Mices/udar with delay 18000, which AudioSource.Play(ulong) counts in samples.
	/// </summary>
	public float PlayAudioFile(string filename, float vol)
	{
		Debug.Log ("call PlayAudioFile:" + filename+" vol:"+vol);
		ulong delay = 0;

		if (filename == string.Empty) {
			return 0f;
		}

		string[] arr = filename.Split (new char[] { '#' });
		if (arr.Length > 1) {
			filename = arr [0];
			delay = ulong.Parse (arr [1]);
		}
		arr = filename.Split (new char[] { ':' });
		if (arr.Length > 1) {
			filename = arr [0];
			vol = float.Parse (arr [1], CultureInfo.InvariantCulture);
		}

		AudioClip clip = Resources.Load ("Sounds/" + filename, typeof(AudioClip)) as AudioClip;
		if (clip != null) {
			JSONObject data = null;
			if (cfg != null) {
				data = cfg.GetField ("sounds_vol");
			}
			// A sounds_vol entry in cfg for the bare file name overrides both the default and an
			// inline volume.
			if (data != null && data.GetField (filename) != null) {
				vol = data.GetField (filename).f;
				Debug.Log ("corrected vol:"+vol);
			}
			audio.clip = clip;
			audio.volume = vol;
			// At volume 0 the clip is assigned but not played, yet its length is still returned.
			if (vol > 0) {
				audio.Play (delay);
			}
			Debug.Log("CLIP NAME:"+audio.clip.name+" LENGTH:"+audio.clip.length);
		} 
		// Returns the clip length in seconds, or 0 for a missing clip or empty name, so callers
		// can wait for the sound.
		return clip != null ? audio.clip.length : 0f;
	}

	public void PlayAudio()
	{
		Debug.Log ("call PlayAudio");
		audio.Play ();
	}

	/// <summary>
	/// Plays each entry as name:vol and waits its length plus interval; an empty name only waits.
	/// ["a:0.5", ""] with interval 0.3 and a 1.2 s clip waits 1.5 s, then 0.3 s, then starts
	/// coroutine if given.
	/// </summary>
	public IEnumerator PlaySoundList(ArrayList arr, float interval, IEnumerator coroutine)
	{
		Debug.Log ("call PlaySoundList cnt:"+arr.Count+" interval:"+interval+" coroutine:"+coroutine);
		float dur = 0f;
		float vol = 1f;
		for (int i = 0; i < arr.Count; i++) {
			dur = 0f;
			vol = 1f;
			string[] s = arr [i].ToString ().Split (new char[] { ':' });
			if (s.Length > 1) {
				vol = float.Parse(s [1], CultureInfo.InvariantCulture);
			}
			if (s [0] != string.Empty) {
				dur = PlayAudioFile (s [0], vol);
			}
			// The running total accumulates in the delay field, which this method never resets.
			delay += dur + interval;
			yield return new WaitForSeconds (dur + interval);
		}
		if (coroutine != null) {
			StartCoroutine (coroutine);
		}
	}

	/// <summary>
	/// Returns cdn for carrier data, wifi for a local network and an empty string otherwise.
	/// </summary>
	public string getConnectionType()
	{
		string connectionType = string.Empty;
		/* CHECK CONNECTION TYPE */
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) connectionType = "cdn";
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) connectionType = "wifi";
		return connectionType;
	}

	/// <summary>
	/// Strips brackets and spaces and reads both parts in invariant culture: "(1.5, 2)" becomes 1.5
	/// and 2.
	/// </summary>
	public Vector2 parseStringToVector2(string s)
	{
		s = s.Replace ("(", string.Empty).Replace (")", string.Empty).Replace (" ", string.Empty);
		string[] arr = s.Split (new char[] {','});
		Vector2 v = new Vector2 (float.Parse (arr[0], CultureInfo.InvariantCulture), float.Parse (arr[1], CultureInfo.InvariantCulture));
		return v;
	}

	/// <summary>
	/// Returns the name dn steps from sceneName in JSON/Scenes, wrapping: with five entries, index
	/// 4 and dn 1 give 0, and index 0 and dn -1 give 4. An unlisted name returns an empty string.
	/// </summary>
	public string getNextPrevScene(string sceneName, int dn)
	{
		Debug.Log ("call getNextPrevScene cur:"+sceneName);
		string newSceneName = string.Empty;
		TextAsset textFile = Resources.Load ("JSON/Scenes", typeof(TextAsset)) as TextAsset;
		JSONObject data = new JSONObject (textFile.text, -2, false, false);
		for (int i = 0; i < data.Count; i++) {
			string sceneDataName = data [i].GetField ("name").str;
			if (sceneDataName == sceneName) {
				int index = i + dn;
				if (index > data.Count - 1) {
					index = 0;
				}
				if (index < 0) {
					index = data.Count-1;
				}
				newSceneName = data [index].GetField ("name").str;
				break;
			}
		}
		return newSceneName;
	}

	/// <summary>
	/// Turns on emission and plays ps and each particle system under it.
	/// </summary>
	public void showParticleSystem()
	{
		Debug.Log ("call showParticleSystem");
		ps.enableEmission = true;
		ps.Play ();
		ParticleSystem[] childPS = ps.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in childPS) {
			p.enableEmission = true;
			p.Play ();
		}
	}
}
