/*
 * Toggles flag on each onStartPlayDogSound call, so "Dog/puppy" plays at volume 0.6 on every
 * second call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Experimental.Director;
using UnityEngine.UI;

public class DogHead : MySceneScript 
{
	bool flag;

	void Start () 
	{
		base.Start ();
	}


	// Update is called once per frame
	void Update () 
	{
	}

	public void OnDestroy(){}

	public void onStartPlayDogSound()
	{
		Debug.Log("call onStartPlayDogSound");
		flag = !flag;
		if (flag) {
			PlayAudioFile("Dog/puppy", 0.6f);
		}
	}
}
