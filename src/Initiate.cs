/*
 * Creates a GameObject named Fader and gives its Fader component the scene, colour and damp.
 */
using UnityEngine;

public static class Initiate
{
	public static void Fade(string scene, Color col, float damp)
	{

		GameObject init = new GameObject ();
		init.name = "Fader";
		init.AddComponent<Fader> ();
		Fader fader = init.GetComponent<Fader> ();
		fader.fadeDamp = damp;
		fader.fadeScene = scene;
		fader.fadeColor = col;
		// Set only after the scene, colour and damp are assigned.
		fader.start = true;
	}
}
