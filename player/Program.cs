/*
 * Builds the first scene (the first argument, or Splash) and then runs one command per input line
 * until input ends. Pointer commands go through Engine.Press, Move and Release, each of which
 * steps one frame; click and event send a message and then step one frame; wait steps frames for
 * the seconds given. A failing command prints one line and the loop carries on.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: loads the first scene, then turns the commands read from standard
/// input into frames, pointer presses, button clicks and animation events.
/// </summary>
public static class Player
{
	/// <summary>
	/// A drag is sent as this many moves, each one frame, between its press frame and its release
	/// frame.
	/// </summary>
	const int dragSteps = 10;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Splash");
		string line;
		while ((line = Console.ReadLine()) != null) {
			Exec(line);
		}
	}

	public static void Start(string scene)
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadNow(scene);
	}

	public static void Exec(string line)
	{
		// Splits on any whitespace and drops empty parts, so a blank line does nothing.
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) {
			return;
		}
		try {
			switch (a[0]) {
			case "wait":
				// 0.5 seconds at 1/30 s per frame rounds to 15 frames; anything below 1/60 s gives
				// none.
				for (int i = (int)Math.Round(Number(a[1]) / Engine.FrameTime); i > 0; i--) {
					Engine.Frame();
				}
				break;
			case "tap":
				Engine.Press(ScreenPoint(Find(a[1])));
				Engine.Release();
				break;
			case "drag":
				Vector2 from = ScreenPoint(Find(a[1])), to = ScreenPoint(Find(a[2]));
				Engine.Press(from);
				for (int i = 1; i <= dragSteps; i++) {
					// k runs from 0.1 to 1.0, so the last move lands exactly on the target.
					float k = (float)i / dragSteps;
					Engine.Move(new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k));
				}
				Engine.Release();
				break;
			case "press":
				Engine.Press(new Vector2(Number(a[1]), Number(a[2])));
				break;
			case "move":
				Engine.Move(new Vector2(Number(a[1]), Number(a[2])));
				break;
			case "release":
				Engine.Release();
				break;
			case "click":
				Find("Main Camera").SendMessage(a[1], a.Length > 2 ? Find(a[2]) : null);
				Engine.Frame();
				break;
			case "event":
				Find(a[1]).SendMessage(a[2]);
				Engine.Frame();
				break;
			case "look":
				Look(Find(a[1]));
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
		} catch (ArgumentException e) {
			Console.WriteLine(e.Message);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("bad command: " + line);
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The object of that whole name (it may hold '/'), or the one a path leads to.
	static GameObject Find(string name)
	{
		// On a shared name the first object in drawing order wins; a path such as lamp2/ind_src
		// reaches a later one.
		Transform t = Engine.All().FirstOrDefault(o => o.name == name);
		GameObject go = t != null ? t.gameObject : GameObject.Find(name);
		if (go == null) {
			throw new ArgumentException("no object " + name);
		}
		return go;
	}

	static Vector2 ScreenPoint(GameObject o)
	{
		return Camera.main.WorldToScreenPoint(o.transform.position);
	}

	static void Look(GameObject o)
	{
		Transform t = o.transform;
		Image img = o.GetComponent<Image>();
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} parent {1} local {2} world {3} scale {4} rot {5:F1} alpha {6} tag {7}",
			o.name, t.parent != null ? t.parent.name : "-", t.localPosition, t.position, t.localScale, t.localEulerAngles.z,
			img != null ? img.color.a.ToString("F2", CultureInfo.InvariantCulture) : "-", o.tag));
	}
}
