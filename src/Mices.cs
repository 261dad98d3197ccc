/*
 * Runs a catch game in which the object named mouse runs from its start position toward canvas x
 * 300, and a tap low on the screen drops the lapa object onto it. OnGUI turns mouse or first-touch
 * input into the shared click and pos fields, and Update handles that state once per tap. mseq
 * holds the mouse's current tween sequence, and lapaBlock decides whether a tap may strike. A
 * catch within 100 units on x sends the mouse to the next kletka, and the fourth catch opens the
 * dialog. A mouse that reaches x 300 fades the plate images and a new run starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Mices : MySceneScript {

	private Canvas canvas;
	private JSONObject task;
	private bool leftMouseDown;
	ClickState click;
	private float bannerHeight = 90f;
	/// <summary>
	/// Largest x distance, in canvas units, between lapa and mouse that still counts as a catch; y
	/// is not compared.
	/// </summary>
	private float maxDist = 100f;
	Vector3 pos;
	GameObject obj;
	Vector2 mousePos;
	Sequence mseq;
	/// <summary>
	/// Count of catches so far; it picks the kletka and mouse objects by number and ends the game
	/// at 4.
	/// </summary>
	int mouseCnt;
	/// <summary>
	/// Starts true so taps are ignored until the first mouseRun has waited out its delay.
	/// </summary>
	bool lapaBlock = true;

	public void Awake()
	{
		Debug.Log ("call Awake");
	}

	// Use this for initialization
	void Start () {
		// Set before base.Start, which loads cfg from cfgName.
		cfgName = "JSON/Inkubator";
		base.Start ();
		// Any exception from the banner call, including a null Splash.Instance or adm, is only
		// logged so the scene still starts.
		try
		{
			Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
		}
		catch(Exception e)
		{
			Debug.Log("Exception: "+e.Message);
		}
		Cache.debug = false;
		Cache.counter = 0;
		canvas = Cache.Get ("Canvas").GetComponent<Canvas>();
		// Start position of the mouse; restartMouse and mouseRun put it back here before each run.
		mousePos = Cache.Get ("mouse").transform.localPosition;
		// An empty sequence so the first mouseRun has something to Kill.
		mseq = DOTween.Sequence();
		StartCoroutine (mouseRun (1f));
	}

	void OnDestroy()
	{
		Debug.Log ("call OnDestroy");
		Cache.Clear ();
	}

	void OnGUI()
	{
		// same as Input.GetMouseButtonDown(0)
		if(Input.GetMouseButtonDown(0) && click != ClickState.Began)
		{
			Debug.Log ("set state Began");
			leftMouseDown = true;
			click = ClickState.Began;
			pos = Input.mousePosition;
		}

		// same as Input.GetMouseButtonUp(0)
		else if(Input.GetMouseButtonUp(0) && click != ClickState.Ended)
		{
			Debug.Log ("set state Ended");
			leftMouseDown = false;
			click = ClickState.Ended;
			pos = Input.mousePosition;
		}

		// determine if the left mouse is down
		if(leftMouseDown)
		{
			// Drag events arrive only through Event.current, so Moved is tracked here and only
			// while the button is held.
			if(Event.current.type == EventType.MouseDrag)
			{
				Debug.Log ("set state Moved");
				click = ClickState.Moved;
				pos = Input.mousePosition;
			}
		}


		// handle the first touch
		if (Input.touchCount > 0) {
			Debug.Log ("Touch detected");
			// get the touch
			Touch t = Input.GetTouch(0);

			switch (t.phase) {
				case TouchPhase.Began:
					Debug.Log ("Began Pos: "+t.position);
					click = ClickState.Began;
					break;
				case TouchPhase.Moved:
					Debug.Log ("Moved Pos: "+t.position);
					click = ClickState.Moved;
					break;
				case TouchPhase.Ended:
					Debug.Log ("Ended Pos: "+t.position);
					click = ClickState.Ended;
					break;
			}

			// handle the touch
			pos = t.position;
		}
	}

	// Update is called once per frame
	void Update () {

		// pos is converted every frame even with no click; canvasPos is relative to the canvas
		// centre.
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(pos);
		Vector3 canvasPos = canvas.WorldToCanvas(worldPosition);

		switch (click) {
		case ClickState.Began:
			Debug.Log ("BEGAN POS:" + pos+" t:"+canvasPos);
			PointerEventData pointer = new PointerEventData (EventSystem.current);
			pointer.position = pos;

			// A strike needs an unblocked lapa and a tap at canvas y -130 or lower; run records
			// which mouse sequence was active at that moment.
			if (!lapaBlock && canvasPos.y <= -130f) {
				Sequence s = DOTween.Sequence ();
				Sequence run = mseq;
				PlayAudioFile ("Mices/udar#18000");

				s.Append(Cache.Get ("lapa").transform.DOLocalMoveX (canvasPos.x, 0.2f));
				// The lapa drops to 270 below the tap, and on arrival only x is compared: lapa x
				// 120 and mouse x 190 give 70, under maxDist 100, so it is a catch.
				s.Append(Cache.Get ("lapa").transform.DOLocalMoveY (canvasPos.y-270f, 0.3f).OnComplete (() => {
					Vector2 lapaPos = Cache.Get ("lapa").transform.localPosition;
					Vector2 mouseNowPos = Cache.Get ("mouse").transform.localPosition;
					float dist = Mathf.Abs (lapaPos.x - mouseNowPos.x);
					Debug.Log ("Lapa cap dist:" + dist);
					if (dist < maxDist) {
						Debug.Log ("POIMAL!!!");
						PlayAudioFile ("Mices/poymal");
						mouseCnt++;
						// Killing the run stops the mouse before it reaches x 300, so its eating
						// callback never fires; the new mseq carries it to the matching kletka and
						// swaps its image for the numbered mouse image.
						mseq.Kill ();
						mseq = DOTween.Sequence();
						mseq.Append (Cache.Get ("mouse").transform.DOMove (Cache.Get ("kletka" + mouseCnt).transform.position, 0.5f));
						(Cache.GetComponent (Cache.Get ("mouse" + mouseCnt),"glaza","Animator") as Animator).enabled = true; 
						mseq.Append (Cache.GetImage("mouse").DOFade(0f, 0.1f));
						mseq.Append (Cache.GetImage("mouse"+mouseCnt).DOFade(1f, 0.1f));
						// The shrink runs beside mseq and is undone in its OnComplete.
						Cache.Get ("mouse").transform.DOScale (0.5f, 0.5f);
						mseq.OnComplete (() => {
							Cache.Get ("mouse").transform.DOScale (1f, 0.1f);
							// After catches 1 to 3 a new run starts; the fourth catch ends the
							// game.
							if (mouseCnt < 4) {
								restartMouse ();
							} else {
								Debug.Log ("FINISH!!!");
								StartCoroutine (finishCorout ());
							}
						});
					}
				}));
				// The lapa returns to y -695 after 0.1 s, whether or not it caught.
				s.Append(Cache.Get ("lapa").transform.DOLocalMoveY (-695f, 0.3f).SetDelay (0.1f));
				// Only a run that goes on unblocks the paw; once the mouse is caught or eats, the next
				// mouseRun does.
				s.OnComplete (() => {
					if (mseq == run) {
						Debug.Log("Unblock lapa");
						lapaBlock = false;
					}
				});

				// Set at once so further taps are ignored while the strike plays; s.OnComplete may
				// clear it again.
				lapaBlock = true;
			}

			// A tap outside the dialog triggers its hide only while it sits at local y 35;
			// subtracting its position moves the tap into the dialog's own rect space.
			GameObject dialog = Cache.Get ("dialog");
			if (dialog.transform.localPosition.y == 35f) {
				RectTransform rectTransform = dialog.GetComponent<RectTransform> ();
				Rect mainRect = rectTransform.rect;
				if (!mainRect.Contains (canvasPos - dialog.transform.localPosition)) {
					Animator anim = Cache.GetComponent ("dialog", "Animator") as Animator;
					anim.SetTrigger ("enableHide");
				}
			}

			// Reset so each tap is handled in one frame only.
			click = ClickState.None;
			break;
		case ClickState.Moved:
			Debug.Log ("MOVED "+obj+" POS: " + pos);
			if (obj != null) {

				Rect canvasRect = canvas.GetComponent<RectTransform> ().rect;
				RectTransform objRect = (Cache.GetImage (obj.name)).rectTransform;
				Rect rt = objRect.rect;
				Vector2 p1 = new Vector2 (canvasPos.x + rt.xMin * obj.transform.localScale.x, canvasPos.y + rt.yMin * obj.transform.localScale.y - bannerHeight);
				Vector2 p2 = new Vector2 (canvasPos.x + rt.xMax * obj.transform.localScale.x, canvasPos.y + rt.yMax * obj.transform.localScale.y);

				if (canvasRect.Contains(p1) && canvasRect.Contains(p2))
				{
					obj.transform.localPosition = canvasPos;
				}
			}
			break;
		case ClickState.Ended:
			Debug.Log ("ENDED POS:" + pos);
			obj = null;

			click = ClickState.None;
			break;
		}
	}

	/// <summary>
	/// Shows particles and plays a sound, then after one second opens the dialog through
	/// onHomeClick.
	/// </summary>
	IEnumerator finishCorout()
	{
		Debug.Log ("call finishCorout");
		showParticleSystem ();
		PlayAudioFile ("kid-giggling");
		yield return new WaitForSeconds (1f);
		onHomeClick ();
	}

	/// <summary>
	/// Fades the plate's sir, sir1, sir2 and dimok images back in and stops dimok's Animator,
	/// undoing the eating sequence.
	/// </summary>
	public void showCheese()
	{
		Debug.Log ("call showCheese");
		Cache.GetImage (Cache.Get ("plate"),"sir").DOFade (1f, 0.5f);
		Cache.GetImage (Cache.Get ("plate"), "sir1").DOFade (1f, 0.5f);
		Cache.GetImage (Cache.Get ("plate"), "sir2").DOFade (1f, 0.5f);
		Cache.GetImage (Cache.Get ("plate"), "dimok").DOFade (1f, 0.2f);
		Animator anim = Cache.GetComponent (Cache.Get ("plate"), "dimok", "Animator") as Animator;
		anim.enabled = false;
	}

	/// <summary>
	/// Puts the mouse back at its start and visible, then starts the next run after 0.5 s.
	/// </summary>
	public void restartMouse()
	{
		Debug.Log ("call restartMouse");
		Cache.Get ("mouse").transform.localPosition = mousePos;
		Cache.GetImage ("mouse").DOFade (1f, 0.3f);
		StartCoroutine (mouseRun(0.5f));
	}

	/// <summary>
	/// Splits the distance to x 300 into four equal legs and runs n of them first, then pauses 0.1
	/// s, then runs the rest, 2 s in all.
	/// </summary>
	public IEnumerator mouseRun(float delay)
	{
		Debug.Log ("call mouseRun");
		yield return new WaitForSeconds(delay);
		lapaBlock = false;
		float endX = 300f;
		float dist = Mathf.Abs (mousePos.x - endX);
		int otrCnt = 4;
		// n is 0 to 3; with mousePos.x -500, dist 800 and n 2 give dx 400 and dt 1, so the mouse
		// reaches -100 in 1 s, pauses, and covers the rest in 1 s; n 0 gives one 2 s run.
		int n = UnityEngine.Random.Range(0,4);
		float dx = dist / otrCnt * n;
		float ft = 2f;
		float dt = ft*n/otrCnt;
		PlayAudioFile ("Mices/run");
		Cache.Get ("mouse").transform.localPosition = mousePos;
		// Killing the previous sequence leaves one sequence driving the mouse.
		mseq.Kill ();
		mseq = DOTween.Sequence();
		if (n > 0) {
			mseq.Append (Cache.Get ("mouse").transform.DOLocalMoveX (mousePos.x + dx, dt));
			mseq.AppendInterval (0.1f);
		}
		mseq.Append (Cache.Get ("mouse").transform.DOLocalMoveX (endX, ft-dt));
		// Reaching x 300 counts as eating: strikes are blocked, the sir images and dimok fade out
		// one after another, and the mouse moves up and then right and fades.
		mseq.OnComplete (() => {
			Debug.Log("Mouse distance finish");
			lapaBlock = true;
			mseq = DOTween.Sequence();
			PlayAudioFile("Mices/eat");
			mseq.Append(Cache.GetImage (Cache.Get ("plate"), "sir").DOFade (0f, 0.5f));
			mseq.Append(Cache.GetImage (Cache.Get ("plate"), "sir1").DOFade (0f, 0.5f));
			mseq.Append(Cache.GetImage (Cache.Get ("plate"), "sir2").DOFade (0f, 0.5f));
			Animator anim = Cache.GetComponent (Cache.Get ("plate"), "dimok", "Animator") as Animator;
			anim.enabled = false; 
			mseq.Append(Cache.GetImage (Cache.Get ("plate"), "dimok").DOFade (0f, 0.2f));

			mseq.Append(Cache.Get ("mouse").transform.DOLocalMove (new Vector2(10f, 90f), 0.4f).SetRelative ());
			mseq.Append(Cache.Get ("mouse").transform.DOLocalMoveX (430f, 0.6f).SetDelay (0.2f).SetRelative ());
			mseq.Append(Cache.GetImage ("mouse").DOFade (0f, 0.2f));
			mseq.OnComplete(() => {
				// The plate images return and a new run starts only while fewer than four mice are
				// caught.
				if(mouseCnt < 4)
				{
					showCheese();
					restartMouse();
				}
				mseq.Kill ();
			});
		});
	}

	public void onHomeClick()
	{
		Debug.Log ("call onHomeClick");
		Animator anim = Cache.GetComponent ("dialog","Animator") as Animator;
		anim.SetTrigger ("enableShow");
	}

	/// <summary>
	/// Fades to the previous entry of JSON/Scenes, wrapping from the first to the last.
	/// </summary>
	public void onPrevClick()
	{
		Debug.Log ("call onPrevClick");
		string sceneName = SceneManager.GetActiveScene().name;
		sceneName = getNextPrevScene (sceneName, -1);
		Initiate.Fade(sceneName, Color.black, 3.0f);
	}

	public void onNextClick()
	{
		Debug.Log ("call onNextClick");
		string sceneName = SceneManager.GetActiveScene().name;
		sceneName = getNextPrevScene (sceneName, 1);
		Initiate.Fade (sceneName, Color.black, 3.0f);
	}

	public void onExitClick()
	{
		Debug.Log ("call onExitClick");
		Initiate.Fade ("Mainmenu", Color.black, 3.0f);
	}

	/// <summary>
	/// Reloads the current scene with the same fade.
	/// </summary>
	public void onRefreshClick()
	{
		Debug.Log ("call onRefreshClick");
		Initiate.Fade (SceneManager.GetActiveScene().name, Color.black, 3.0f);
	}

}
