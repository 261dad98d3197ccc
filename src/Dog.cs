/*
 * Runs a drag-and-drop scene driven by the config's "tasks" list. Each task names a source object
 * to drag and an ordered chain of target objects, and the player must drop the source near each
 * target in turn. OnGUI only records mouse or touch input as a ClickState plus a screen position.
 * Update acts on that state: it captures a DRAGGED object, moves it within the canvas, or checks
 * the drop. A correct drop advances along targetPos; after the last target createTask builds the
 * next task, and after the last task finishCorout ends the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Dog : MySceneScript 
{
	Canvas canvas;
	/// <summary>
	/// Index into the config "tasks" list, starting at the first task.
	/// </summary>
	public int tnum = 0;
	public int step;

	/// <summary>
	/// Current entry of the "tasks" list; createTask sets it, and the task-end branch and
	/// showIndicators read it.
	/// </summary>
	private JSONObject task;
	private bool leftMouseDown = false;
	/// <summary>
	/// Input phase written by OnGUI; Update resets it to None after handling Began or Ended, so
	/// each press or release is acted on once.
	/// </summary>
	private ClickState click;
	/// <summary>
	/// Screen position of the last input; Update converts it to canvas coordinates every frame.
	/// </summary>
	private Vector3 pos;
	/// <summary>
	/// Object captured on Began and cleared on Ended; null means nothing is being dragged.
	/// </summary>
	private GameObject obj;
	/// <summary>
	/// Local position of ind_src at capture time, where a wrongly dropped object is tweened back.
	/// </summary>
	private Vector2 retObjPos;
	/// <summary>
	/// Extra margin below the dragged image in the drag bounds check, so the image's bottom edge
	/// must stay 90 units above the canvas bottom.
	/// </summary>
	private float bannerHeight = 90f;
	/// <summary>
	/// Remaining targets of the current task as boxed myTarget values; index 0 is the one the next
	/// drop is measured against.
	/// </summary>
	private ArrayList targetPos = new ArrayList(); 
	/// <summary>
	/// World-space drop threshold; createTask overrides it only when a task has maxDist, otherwise
	/// the previous value stays.
	/// </summary>
	private float maxDist = 0.8f;

	public void Awake()
	{
		Debug.Log("call Awake");
	}

	void Start () 
	{
		cfgName = "JSON/Dog";
		base.Start ();

		// A failure to show the banner is only logged, so the canvas lookup and the first task
		// still run.
		try{
			Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
		}catch(Exception e){
			Debug.Log("Exception: " + e.Message);
		}

		canvas = Cache.Get("Canvas").GetComponent<Canvas>();
		createTask(tnum);

	}

	void OnDestroy()
	{
		Debug.Log("call OnDestroy");
		Cache.Clear();
	}

	void OnGUI()
	{
		// The state guards stop a held button from re-triggering Began or Ended across the
		// repeated OnGUI calls of one frame.
		if (Input.GetMouseButtonDown(0) && click != ClickState.Began) {
			Debug.Log("set state Began");
			leftMouseDown = true;
			click = ClickState.Began;
			pos = Input.mousePosition;
		} else if (Input.GetMouseButtonUp(0) && click != ClickState.Ended) {
			Debug.Log("set state Ended");
			leftMouseDown = false;
			click = ClickState.Ended;
			pos = Input.mousePosition;
		}

		// Drag events set Moved only while the button is held.
		if (leftMouseDown && Event.current.type == EventType.mouseDrag) {
			Debug.Log("set state Moved");
			click = ClickState.Moved;
			pos = Input.mousePosition;
		}

		// When a touch exists, its phase and position replace whatever the mouse branches set;
		// other touch phases leave click unchanged.
		if (Input.touchCount > 0)
		{
			Debug.Log("Touch detected");
			Touch touch = Input.GetTouch(0);

			switch (touch.phase) {
			case TouchPhase.Began: 
				Debug.Log("Began Pos: " + touch.position);
				click = ClickState.Began;
				break;
			case TouchPhase.Moved:
				Debug.Log("Moved Pos: " + touch.position);
				click = ClickState.Moved;
				break;
			case TouchPhase.Ended:
				Debug.Log("Ended Pos: " + touch.position);
				click = ClickState.Ended;
				break;
			}

			pos = touch.position;
		}
	}
		
	void Update()
	{
		Vector3 t = canvas.WorldToCanvas(Camera.main.ScreenToWorldPoint(pos));

		switch (click) {
		case ClickState.Began:
			Debug.Log("BEGAN POS:" + pos + " t:" + t);

			PointerEventData ped= new PointerEventData (EventSystem.current);
			ped.position = pos;
		
			List<RaycastResult> raycastResults = new List<RaycastResult>();

			EventSystem.current.RaycastAll(ped,raycastResults);
			// Hits tagged DRAGGED are captured without breaking the loop, so the last one in
			// raycast order wins.
			foreach (RaycastResult result in raycastResults) {
				if (result.gameObject.tag.Equals ("DRAGGED")) {
					obj = result.gameObject;
					Debug.Log ("Captured " + obj);
					GameObject ind = Cache.Get ("ind_src");
					Cache.GetImage (ind.name).DOFade (0, 0.3f);
					retObjPos = ind.transform.localPosition;
				}
			}	
	
			GameObject dialog = Cache.Get ("dialog");
			// The hide trigger fires only when the dialog sits at local y 35 and the press falls
			// outside its rect; subtracting the dialog position makes t relative to the dialog for
			// Contains.
			if (dialog.transform.localPosition.y == 35)
			{
				Rect r=dialog.GetComponent<RectTransform> ().rect;
				if (!r.Contains (t - dialog.transform.localPosition))
				{
					Animator anim = (Animator)Cache.GetComponent ("dialog", "Animator");
					anim.SetTrigger ("enableHide");
				}
			}

			click = ClickState.None;
			break;

		case ClickState.Moved:
			Debug.Log("MOVED " + obj + " POS: " + pos);

			if (obj != null) {
				Rect parentRect = canvas.GetComponent<RectTransform> ().rect ;
				Rect r = Cache.GetImage (obj.name).rectTransform.rect;

				// Example: an image with rect -50..50 on both axes at t (0,0) gives p1 (-50,-140)
				// and p2 (50,50); both must lie inside the canvas rect or the object stays where
				// it was.
				Vector2 p1 = new Vector2 (t.x + r.xMin, t.y + r.yMin - bannerHeight); //left down corner
				Vector2 p2 = new Vector2 (t.x + r.xMax, t.y + r.yMax); //right up corner
	
				if (parentRect.Contains (p1) && parentRect.Contains (p2)) {
					obj.transform.localPosition = t;
					Debug.Log ("OBJ POS: " + obj.transform.position);
				}
			}
			break;
	
		case ClickState.Ended:
			Debug.Log ("ENDED POS:" + pos);

			if (obj != null) {
				Vector2 t2;
				myTarget? targ=targetPos[0] as myTarget?;

				t2 = targ.Value.pos;
			
				// Compares world positions, so maxDist is in world units, not canvas units.
				float d=Vector2.Distance (obj.transform.position, t2);
				Debug.Log ("Distance: " + d);
				if (d < maxDist) {
					//rightAnswer
					GameObject go;
					myTarget? prevTarg=targetPos[0] as myTarget?;
					Debug.Log ("targetPos cnt: " + targetPos.Count);
					// The reached target is removed; the next one, if any, becomes index 0.
					targetPos.RemoveAt (0);
					Debug.Log ("targetPos cnt: " + targetPos.Count);
					if (targetPos.Count > 0) {
						targ=targetPos[0] as myTarget?;
						t2 = targ.Value.pos;
						// A reached target with an extPos is reparented onto the dragged object at
						// that offset, with scale reset to 1, so it moves along with it.
						if (prevTarg.Value.extPos != string.Empty && prevTarg.Value.extPos != null) {
							go = Cache.Get (prevTarg.Value.name);
							go.transform.SetParent (obj.transform);
							go.transform.localPosition = parseStringToVector2 (prevTarg.Value.extPos);
							go.transform.localScale = new Vector2 (1f, 1f);
						}

						// ind_src moves to the reached target and ind_targ tweens to the next one.
						go = Cache.Get ("ind_src");
						go.transform.position = prevTarg.Value.pos;
						Cache.GetImage (go.name).DOFade (1, 0.3f);
						Cache.Get ("ind_targ").transform.DOMove(t2, 0.5f);
					} else {
						showNextTaskStep (task.GetField ("end"));
						Cache.GetImage ("ind_targ").DOFade (0, 0.3f);
						go = Cache.Get (task.GetField ("task").GetField ("src").str);
						// Untagging the src stops later presses from capturing it again.
						go.tag = "Untagged";
					
						tnum++;
						if (tnum < cfg.GetField ("tasks").list.Count) {
							createTask (tnum);
						} else  {
							StartCoroutine (finishCorout ());
						}
					}
				
					// Runs after every correct drop, including the last one.
					execExtAct (obj);

				} else {
					//wrongAnswer
					obj.transform.DOLocalMove (retObjPos, 0.3f).OnComplete (() => {
						GameObject go = Cache.Get ("ind_src");
						Cache.GetImage (go.name).DOFade (1, 0.2f);
						go.transform.localPosition = retObjPos;
					});
				}
			}
			obj = null;
			click = ClickState.None;
			break;

		}
	}

	void execExtAct(GameObject o){
		Debug.Log("call execExtAct: " +o.name);
		// Plays a sound chosen by the dropped object's name; names not listed play nothing.
		if (o.name == "osheynik" || o.name == "sovok") {
			PlayAudioFile ("mouthpop");
		}
		if (o.name == "kost") {
			PlayAudioFile ("Dog/drop");
		}
		if (o.name == "shpric") {
			PlayAudioFile ("Dog/ukol");
		}
	}


	IEnumerator finishCorout()
	{
		Debug.Log("call finishCorout");
		showParticleSystem();
		Cache.GetImage("ind_src").DOFade (0, 0.3f);
		Cache.GetImage ("ind_targ").DOFade (0, 0.3f);
		yield return new WaitForSeconds(1);
		PlayAudioFile ("kid-giggling");
		// Ends by showing the dialog through onHomeClick rather than by loading a scene.
		onHomeClick ();
	}


	/// <summary>
	/// Fades to fadeVal after tm seconds, so showNextTaskStep uses it for delayed showing as well
	/// as hiding.
	/// </summary>
	IEnumerator hideWithDelay(string name, float tm, float fadeVal)
	{
		Debug.Log ("call hideWithDelay " + name + " tm:" + tm);
		yield return new WaitForSeconds (tm);
		Cache.GetImage (name).DOFade (fadeVal, 0.4f);
	}

	private void createTask(int tnum)
	{
		Debug.Log ("call createTask: " + tnum);
		// The tnum parameter hides the field; Start and the task-end branch pass the field itself.
		task = cfg.GetField ("tasks").list [tnum];
		if (task.GetField ("maxDist") != null) {
			maxDist = task.GetField ("maxDist").f;
		}
	
		// Targets are separated by '|', each optionally written as "name:extPos"; for example
		// "a|b:X" yields target a with null extPos and target b with extPos "X", kept in that
		// order.
		string[] targ=task.GetField ("task").GetField ("targ").str.Split ('|');
		targetPos.Clear ();
		foreach (string s in targ) {
			string[] v = s.Split (':');
			string n = v .Length > 1? v [0]:s;
	
			GameObject go = Cache.Get(n);
			myTarget t=new myTarget(n, go.transform.position, v.Length > 1 ? v[1]:null);
			targetPos.Add (t);
		}

		GameObject go1 = Cache.Get(task.GetField ("task").GetField ("src").str);
		go1.tag = "DRAGGED";


		showNextTaskStep (task.GetField ("start"));
	}


	void showNextTaskStep(JSONObject t)
	{
		Debug.Log("call showNextTaskStep " + t);
		string oname=string.Empty;

		// Each entry has an obj name and an optional tm; with tm the fade waits tm seconds,
		// otherwise it starts at once over 0.5 seconds.
		foreach (JSONObject j in t.GetField("show").list) {
			oname = j.GetField ("obj").str;
			Debug.Log("show: " + oname);
			if (j.GetField ("tm") != null) { 
				StartCoroutine (hideWithDelay (oname, j.GetField ("tm").f, 1));
			} else {
				Cache.GetImage (oname).DOFade (1, 0.5f);
			}
		}
		foreach (JSONObject j in t.GetField("hide").list) {
			oname = j.GetField ("obj").str;
			Debug.Log("hide: " + oname);
			if (j.GetField ("tm") != null) { 
				StartCoroutine (hideWithDelay (oname, j.GetField ("tm").f, 0));
			} else {
				Cache.GetImage (oname).DOFade (0, 0.5f);
			}
		}

		showIndicators ();
	}


	void showIndicators()
	{
		Debug.Log("call showIndicators");
		GameObject ind;
		Vector2 p;
		// Each indicator "ind_"+name is placed on the world position of obj, plus the parsed
		// offset when obj is written as "name:offset".
		foreach (JSONObject ic in task.GetField("indicators").list) {
			ind = Cache.Get("ind_" + ic.GetField ("name").str);
			Cache.GetImage (ind.name).DOFade (1, 0.3f);
			string[] v = ic.GetField ("obj").str.Split (':');
			string n = v .Length > 1? v [0]:ic.GetField("obj").str;
			string offset=v .Length > 1? v [1]:null;
			p = Cache.Get (n).transform.position;
			if (v .Length > 1) {
				Vector2 v2=parseStringToVector2 (offset);
				p.x += v2.x;
				p.y += v2.y;			
			}
			ind.transform.position = p;
		}
	}


	public void onHomeClick()
	{
		Debug.Log("call onHomeClick");
		Animator anim = (Animator)Cache.GetComponent ("dialog", "Animator");
		anim.SetTrigger("enableShow");
	}

	public void onPrevClick()
	{
		Debug.Log("call onPrevClick");

		string scName=SceneManager.GetActiveScene().name;		
		// getNextPrevScene gets -1 here and 1 in onNextClick to pick the neighbouring scene.
		scName = getNextPrevScene (scName, -1);
		Initiate.Fade (scName, Color.black, 3);
	}

	public void onNextClick()
	{
		Debug.Log("call onNextClick");
		
		string scName=SceneManager.GetActiveScene().name;
		scName = getNextPrevScene (scName, 1);
		Initiate.Fade (scName, Color.black, 3);
	}

	public void onExitClick()
	{
		Debug.Log("call onExitClick");
		Initiate.Fade ("Mainmenu", Color.black, 3);
	}

	public void onRefreshClick()
	{
		Debug.Log("call onRefreshClick");
		// Reloading the active scene starts again from the first task, since tnum begins at 0.
		Initiate.Fade (SceneManager.GetActiveScene().name, Color.black, 3);
	}

	void restoreSrcIndicator()
	{
		GameObject go = Cache.Get("ind_src");
		Cache.GetImage (go.name).DOFade (1, 0.3f);
		go.transform.localPosition = retObjPos;
	}
}
