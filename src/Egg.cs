/*
 * Handles one egg's animation events. On start it picks its sound from Inkubator's audios using
 * the last digit of its parent's name. When the egg lands, onPodletKzemle compares its horizontal
 * distance to "korzina": near eggs are caught into the basket with tweens, far ones play a crash
 * sound. Caught eggs are counted in Cache.counter, and the eleventh catch stops the chickens and
 * runs finishCorout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Egg : MySceneScript 
{
	public Animator an;
	
	void Start () 
	{
		base.Start ();

		an = GetComponent<Animator> ();
		// Example: a parent whose name ends in "2" gives ind 2 and audios[1]; the digit is treated
		// as 1-based.
		int ind=int.Parse(transform.parent.gameObject.name.Substring (transform.parent.gameObject.name.Length - 1));
		Inkubator ink=Cache.Get ("Main Camera").GetComponent<Inkubator>();
	
		audio=ink.audios[ind-1];
	}

	void Update () {}

	void LateUpdate () {}

	public void OnDestroy(){}
	public void onCrashStart(){}
	public void onCrashEnd()
	{
		Debug.Log ("call onCrashEnd " + name);
		Destroy (transform.gameObject);
	}


	public void onPauseStart(){}
    public void onPauseEnd(){}

    public void onVikatStart(){}
    public void onVikatEnd(){}

    public void onTrepihStart(){}
    public void onTrepihEnd(){}

	public void onPodletKzemle()
	{
		Debug.Log ("call onPodletKzemle " + name);
		GameObject go = Cache.Get ("korzina");
		float d = Mathf.Abs (transform.position.x - go.transform.position.x);

		Debug.Log ("DIST: " + d);
		// Only horizontal distance counts; within 0.95 world units the egg stops animating and
		// becomes a child of the basket.
		if (d < 0.95f) {
			an.enabled = false;
			transform.SetParent (go.transform);
			transform.SetSiblingIndex (1);
			float y = go.transform.localPosition.y;
			Sequence eggSeq = DOTween.Sequence ();
			
			eggSeq.Append (transform.DOLocalMove (new Vector2 (go.transform.position.x + UnityEngine.Random.Range (70, -70), go.transform.position.y + UnityEngine.Random.Range (-35, -55)), 0.2f));
            eggSeq.Append (transform.DOLocalRotate (new Vector3 (0, 0, UnityEngine.Random.Range (-15, 45)), 0.2f));
            
            Sequence korzinaSeq = DOTween.Sequence ();
			// The basket dips 5 units and returns over 0.2 seconds as the egg lands.
			korzinaSeq.Append (go.transform.DOLocalMoveY (y-5f, 0.1f));
			korzinaSeq.Append (go.transform.DOLocalMoveY (y, 0.1f));

			PlayAudioFile ("Gryadka/bam");

			Cache.counter++;
			// The first catch fades in "egg10" and the tenth fades in "egg1"; the eleventh catch
			// goes to the finishing branch.
			if (Cache.counter < 11) {
				GameObject.Find ("egg"+(11-Cache.counter)).GetComponent<Image> ().DOFade (1, 0.1f);
			} else {
				// For kurica1 to kurica3, the animator is disabled and the child "egg"+(eggCnt-1)
				// is stopped if it exists.
				for (int i=1; i<4; i++) {
					Animator anim = (Animator)Cache.GetComponent ("kurica" + i,"Animator");
					anim.enabled = false;
					Kurica kurica=Cache.Get ("kurica"+i).GetComponent<Kurica> ();

					Debug.Log("!!!!!!!!!: kurica"+i+"/egg" + kurica.eggCnt );
					
					GameObject g = Cache.Get ("kurica" + i+"/egg" + (kurica.eggCnt-1));
					if(g != null)
					{
						anim = (Animator)Cache.GetComponent ("kurica" + i + "/egg" + (kurica.eggCnt-1),"Animator");
						anim.Stop ();
					}
				}
				StartCoroutine (finishCorout ());
			}
		} else {
			PlayAudioFile ("Inkubator/egg-crash");
		}
	}


	IEnumerator finishCorout()
	{
		Debug.Log("call finishCorout");
		Inkubator ink=Cache.Get ("Main Camera").GetComponent<Inkubator>();
		ink.showParticleSystem();
		PlayAudioFile ("kid-giggling");
		yield return new WaitForSeconds(1);
		// Shows the dialog through Inkubator's onHomeClick one second after the particles and
		// sound start.
		ink.onHomeClick ();
	}
}
