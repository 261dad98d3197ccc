/*
 * Runs a drag-and-drop feeding scene. Each task from the config's tasks list tags one source
 * object as draggable and lists target objects that must be reached in order. OnGUI turns mouse or
 * first-touch input into a ClickState and a screen position. Update acts on that state once per
 * frame: it picks up the dragged object, moves it within the canvas and, on release, checks it
 * against the first pending target. When every target of a task is reached, the task's action and
 * end step run and tnum moves on to the next task; after the last task a finish sequence opens the
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Calvavan;
using System.Collections;
using DG.Tweening;

public class Korm : MySceneScript
{
    Canvas canvas;
    /// <summary>
    /// Index into the config's tasks list of the current task; Start begins at its value and each
    /// completed task increments it.
    /// </summary>
    public int tnum;
    public int step;

    /// <summary>
    /// Subtracted from the lower edge in the drag bounds check, so the dragged image's bottom must
    /// stay this far above the canvas bottom.
    /// </summary>
    float bannerHeight = 90f;
    JSONObject task;

    /// <summary>
    /// True between a mouse press and a release; OnGUI only reports drag events as Moved while it
    /// is set.
    /// </summary>
    bool leftMouseDown;

    /// <summary>
    /// Written by OnGUI and consumed by Update, which resets it to None after handling Began and
    /// Ended so that each is acted on once.
    /// </summary>
    ClickState click;
    Vector3 pos;
    /// <summary>
    /// Object picked up on Began, and null while nothing is dragged; Ended always clears it.
    /// </summary>
    GameObject obj;
    /// <summary>
    /// Local position of the source indicator, captured at pickup; a drop that is too far off
    /// tweens obj back here.
    /// </summary>
    Vector2 retObjPos;

    /// <summary>
    /// Pending myTarget entries for the current task, in the order given by the config's targ
    /// string; only the first entry is checked on a drop.
    /// </summary>
    ArrayList targetPos = new ArrayList();

    /// <summary>
    /// World-space distance below which a drop counts as reaching the target; a task's maxDist
    /// field overrides it, and the override stays for later tasks that lack the field.
    /// </summary>
    float maxDist = 0.8f;

    public void Awake()
    {
        Debug.Log("call Awake");
    }

    // Use this for initialization
    void Start()
    {
        cfgName = "JSON/Korm";
        base.Start();

        // A failing banner call is logged and ignored, so scene setup continues.
        try
        {
            Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception: " + e.Message);
        }
        canvas = Cache.Get("Canvas").GetComponent<Canvas>();
        StartCoroutine(cowMoo());
        // Starts the task at the current tnum, which tags its source object DRAGGED.
        createTask(tnum);
    }

    void OnDestroy()
    {
        Debug.Log("call OnDestroy");
        Cache.Clear();
    }

    /// <summary>
    /// Plays the moo every 10 seconds for the life of the scene by starting a fresh copy of itself
    /// after each play.
    /// </summary>
    IEnumerator cowMoo()
    {
        Debug.Log("call cowMoo");
        yield return new WaitForSeconds(10);
        PlayAudioFile("Korm/moo");
        StartCoroutine(cowMoo());
    }

    void OnGUI()
    {
        // OnGUI can run several times in one frame while GetMouseButtonDown stays true, so a press
        // or release is only recorded when the state differs.
        if (Input.GetMouseButtonDown(0) && click != ClickState.Began)
        {
            Debug.Log("set state Began");
            leftMouseDown = true;
            click = ClickState.Began;
            pos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) && click != ClickState.Ended)
        {
            Debug.Log("set state Ended");
            leftMouseDown = false;
            click = ClickState.Ended;
            pos = Input.mousePosition;
        }
        // A drag event counts only while the button is held; each one overwrites pos, so Update
        // sees the latest pointer.
        if (leftMouseDown && Event.current.type == EventType.MouseDrag)
        {
            Debug.Log("set state Moved");
            click = ClickState.Moved;
            pos = Input.mousePosition;
        }

        // Touch is checked after the mouse, so a touch's phase and position override any mouse
        // state set above; other phases leave click unchanged but still update pos.
        if (Input.touchCount > 0)
        {
            Debug.Log("Touch detected");
            Touch t = Input.GetTouch(0);
            switch (t.phase)
            {
                case TouchPhase.Began:
                    Debug.Log("Began Pos: " + t.position);
                    click = ClickState.Began;
                    break;
                case TouchPhase.Moved:
                    Debug.Log("Moved Pos: " + t.position);
                    click = ClickState.Moved;
                    break;
                case TouchPhase.Ended:
                    Debug.Log("Ended Pos: " + t.position);
                    click = ClickState.Ended;
                    break;
            }
            pos = t.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pointer position converted into the canvas space that localPosition uses; it is
        // recomputed every frame, even when no input is pending.
        Vector3 t = canvas.WorldToCanvas(Camera.main.ScreenToWorldPoint(pos));
        switch (click)
        {
            case ClickState.Began:
                Debug.Log("BEGAN POS:" + pos + " t:" + t);

                // Raycasts the UI at the press point; a hit tagged DRAGGED becomes obj (if several
                // match, the last one wins), and the source indicator fades out with its local
                // position saved.
                PointerEventData pData = new PointerEventData(EventSystem.current);
                pData.position = pos;
                List<RaycastResult> hitObjects = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pData, hitObjects);
                foreach (var hit in hitObjects)
                {
                    if (hit.gameObject.tag.Equals("DRAGGED"))
                    {
                        obj = hit.gameObject;
                        Debug.Log("Captured " + obj);
                        GameObject go = Cache.Get("ind_src");
                        Cache.GetImage(go.name).DOFade(0, 0.3f);
                        retObjPos = go.transform.localPosition;
                     
                    }
                }
                GameObject gd = Cache.Get("dialog");
                // The dialog counts as open when its local y is 35; a press outside its rect fires
                // enableHide. Subtracting the dialog's position moves t into the rect's local
                // frame.
                if (gd.transform.localPosition.y == 35)
                {
                    Rect r = gd.GetComponent<RectTransform>().rect;
                    if(!r.Contains(t - gd.transform.localPosition))
                    {
                        Animator anim = (Animator)Cache.GetComponent("dialog", "Animator");
                        anim.SetTrigger("enableHide");
                    }
                }
                // Began is handled once; obj stays captured until Ended.
                click = ClickState.None;
                break;
            case ClickState.Moved:
                Debug.Log("MOVED " + obj + " POS: " + pos);
                if (obj != null)
                {
                    // The move applies only when both corners of the image placed at t fall inside
                    // the canvas rect. Example: canvas yMin -400, image yMin -50, bannerHeight 90
                    // means t.y must be at least -260.
                    Rect canR = canvas.GetComponent<RectTransform>().rect;
                    Rect imR = Cache.GetImage(obj.name).rectTransform.rect;
                    Vector2 imBegPos = new Vector2(t.x + imR.xMin, t.y + imR.yMin - bannerHeight);
                    Vector2 imEndPos = new Vector2(t.x + imR.xMax, t.y + imR.yMax);
                    if (canR.Contains(imBegPos) && canR.Contains(imEndPos))
                    {
                        obj.transform.localPosition = t;
                        Debug.Log("OBJ POS: " + obj.transform.position);
                    }
                }
                break;
            case ClickState.Ended:
                Debug.Log("ENDED POS:" + pos);
                
                if (obj != null)
                {
                    Vector2 targPosition;
                    myTarget mt = (myTarget)targetPos[0];
                    targPosition = mt.pos;

                    // Compares the object's world position with the target position that
                    // createTask stored when the task began.
                    float dist = Vector2.Distance(obj.transform.position, targPosition);
                    Debug.Log("Distance: " + dist);
                    if (dist < maxDist)
                    {
                        GameObject go;
                        
                         myTarget reached = (myTarget)targetPos[0];       
         
                        Debug.Log("targetPos cnt: " + targetPos.Count);
                        targetPos.RemoveAt(0);
                        // When targets remain, the reached target's object is attached to obj at
                        // its extPos offset if one is given, the source indicator jumps to the
                        // reached target, and the target indicator moves on to the next one.
                        if (targetPos.Count>0)
                        {
                            mt = (myTarget)targetPos[0];
                            targPosition = mt.pos;

                            //snap on background
                            if (reached.extPos != string.Empty && reached.extPos != null)
                            {
                                go = Cache.Get(reached.name);
                                go.transform.SetParent(obj.transform);
                                go.transform.localPosition = parseStringToVector2(reached.extPos);
                                go.transform.localScale = new Vector2(1, 1);
                            }
                            go = Cache.Get("ind_src");
                            go.transform.position = reached.pos;

                            Cache.GetImage(go.name).DOFade(1, 0.3f);

                            Cache.Get("ind_targ").transform.DOMove(targPosition, 0.5f);
                            execAction(task.GetField("action").str, reached, false);

                          
                        }
                        else
                        {
                            showNextTaskStep(task.GetField("end"));
                            execAction(task.GetField("action").str, reached, false);

                            Cache.GetImage("ind_targ").DOFade(0, 0.3f);

                            go = Cache.Get(task.GetField("task").GetField("src").str);
                            go.tag = "Untagged";

                            tnum++;
                            if (tnum < cfg.GetField("tasks").list.Count)
                            {
                                createTask(tnum);
                            }
                            else
                            {
                                StartCoroutine(finishCorout());
                            }

                        }
                    }
                    else
                    {
                        // Tweens obj back with integer snapping; once it arrives, the source
                        // indicator fades in at the same spot.
                        obj.transform.DOLocalMove(retObjPos, 0.3f, true).OnComplete(delegate ()
                        {
                            GameObject go = Cache.Get("ind_src");
                            Cache.GetImage(go.name).DOFade(1, 0.3f);
                            go.transform.localPosition = retObjPos;
                        });

                    }
                }
                obj = null;
                click = ClickState.None;
                break;
        }
    }

    /// <summary>
    /// Waits 1.5 s, plays the particles, fades both indicators and a giggle, then opens the dialog
    /// one second later.
    /// </summary>
    IEnumerator finishCorout()
    {
        Debug.Log("call finishCorout");
        yield return new WaitForSeconds(1.5f);
        showParticleSystem();
        Cache.GetImage("ind_src").DOFade(0, 0.3f);
        Cache.GetImage("ind_targ").DOFade(0, 0.3f);
        PlayAudioFile("kid-giggling");
        yield return new WaitForSeconds(1.0f);
        onHomeClick();
    }


    
    /// <summary>
    /// Matches the action by exact string, so an unknown action does nothing. zerno and voda each
    /// tween a container (move, relative rotate, then fade after a 0.5 s delay) and set two
    /// animals' flags 0.2 s and 1.5 s apart.
    /// </summary>
    void execAction(string act, myTarget target, bool showInds)
    {
        Debug.Log("call execAction " + act+" showInds:"+showInds);

        if (act == "seno") {
            PlayAudioFile("mouthpop");

                    AudioSource asr = (AudioSource)Cache.GetComponent("cow", "AudioSource");
                    asr.Play();
        }
        if (act == "zerno")
        {
            PlayAudioFile("Korm/nasip#10000");
            Sequence s = DOTween.Sequence();
            s.Append(Cache.Get("meshok").transform
                .DOLocalMove(new Vector2(305, -135), 0.3f, true));
            s.Append(Cache.Get("meshok").transform.DORotate(new Vector3(0, 0, -135), 0.3f).SetRelative());
            s.Append(Cache.GetImage("meshok").DOFade(0, 0.3f).SetDelay(0.5f));

            Animator an1 = (Animator)Cache.GetComponent("kurica1", "Animator");
            StartCoroutine(setAnimatorFlag(an1, 0.2f, "enableKluet", true));  
            Animator an2 = (Animator)Cache.GetComponent("kurica2", "Animator");
            StartCoroutine(setAnimatorFlag(an2, 1.5f, "enableKluet", true));

            PlayAudioFile("Korm/kuri#60000");
        }
        if (act == "voda")
        {
            PlayAudioFile("Korm/naliv#10000");
            Sequence s = DOTween.Sequence();
            s.Append(Cache.Get("vedro").transform
                .DOLocalMove(new Vector2(-270, 5), 0.3f, true));
            s.Append(Cache.Get("vedro").transform.DORotate(new Vector3(0, 0, 45), 0.3f).SetRelative());
            s.Append(Cache.GetImage("vedro").DOFade(0, 0.3f).SetDelay(0.5f));

            Animator an1 = (Animator)Cache.GetComponent("utka1", "Animator");
            StartCoroutine(setAnimatorFlag(an1, 0.2f, "enablePiet", true));
            Animator an2 = (Animator)Cache.GetComponent("utka2", "Animator");
            StartCoroutine(setAnimatorFlag(an2, 1.5f, "enablePiet", true));
            PlayAudioFile("Korm/goose#60000");
        }
    }

    /// <summary>
    /// Sets an Animator bool after a delay; execAction uses it to stagger the two animals.
    /// </summary>
    IEnumerator setAnimatorFlag(Animator an, float delay, string varName, bool val)
    {
        Debug.Log("call setAnimatorFlag "+an+" delay:"+ delay);
        yield return new WaitForSeconds(delay);
        an.SetBool(varName, val);
    }

    /// <summary>
    /// Fades to fadeVal despite the name; showNextTaskStep passes 1 to show and 0 to hide after tm
    /// seconds.
    /// </summary>
    IEnumerator hideWithDelay(string name, float tm, float fadeVal)
    {
        Debug.Log("call hideWithDelay " + name + " tm:"+tm);
        yield return new WaitForSeconds(tm);
        Cache.GetImage(name).DOFade(fadeVal, 0.4f);
    }

    /// <summary>
    /// Loads task tnum and rebuilds targetPos from its targ string. Example: "a|b:e" gives target a
    /// with a null extPos and target b with extPos "e", each storing its object's current world
    /// position.
    /// </summary>
    void createTask(int tnum)
    {
        Debug.Log("call createTask: " + tnum);
        task = cfg.GetField("tasks").list[tnum];

        if (task.GetField("maxDist") != null)
        {
            maxDist = task.GetField("maxDist").f;
        }

        string[] dests = task.GetField("task").GetField("targ").str.Split('|');
        targetPos.Clear();
        foreach (string dest in dests)
        {
            string[] s = dest.Split(':');
            string targ = s.Length>1?s[0]:dest;
            string ext = s.Length > 1 ? s[1] : null;
            GameObject t = Cache.Get(targ);
            myTarget mt = new myTarget(targ, t.transform.position,ext);
            targetPos.Add(mt);
        }

        // Only the current task's src object carries the DRAGGED tag, which is what the Began
        // raycast looks for.
        GameObject go = Cache.Get(task.GetField("task").GetField("src").str);
        go.tag = "DRAGGED";

        showNextTaskStep(task.GetField("start"));
    }

    /// <summary>
    /// Both the show and hide lists must be present. Entries with tm fade after that delay; the
    /// others fade over 0.5 s at once. Indicators are placed afterwards for the current task.
    /// </summary>
    void showNextTaskStep(JSONObject t)
    {
        Debug.Log("call showNextTaskStep " + t);
        string name = string.Empty;
        foreach (JSONObject json in t.GetField("show").list)
        {
            name = json.GetField("obj").str;
            Debug.Log("show: " + name);
            if (json.GetField("tm") != null)
                StartCoroutine(hideWithDelay(name, json.GetField("tm").f, 1));
            else
                Cache.GetImage(name).DOFade(1, 0.5f);
        }
        foreach (JSONObject json in t.GetField("hide").list)
        {
            name = json.GetField("obj").str;
            Debug.Log("hide: " + name);
            if (json.GetField("tm") != null)
                StartCoroutine(hideWithDelay(name, json.GetField("tm").f, 0));
            else
                Cache.GetImage(name).DOFade(0, 0.5f);
        }

        showIndicators();
    }

    /// <summary>
    /// Each indicator ind_&lt;name&gt; fades in and moves to its obj's world position, plus a
    /// parsed offset when obj is written as name:offset.
    /// </summary>
    void showIndicators()
    {
        Debug.Log("call showIndicators");
        GameObject go;
		foreach (JSONObject json in task.GetField("indicators").list) {
			go = Cache.Get("ind_" + json.GetField ("name").str);

			Cache.GetImage(go.name).DOFade (1, 0.3f);

			string[] s = json.GetField ("obj").str.Split (':');
			string objn = s.Length > 1 ? s [0] : json.GetField ("obj").str;
			string sext = s.Length > 1 ? s [1] : null;
			Vector2 v2 = Cache.Get (objn).transform.position;
			if (s.Length > 1) {
				Vector2 extpos = parseStringToVector2 (sext);
				v2.x += extpos.x;
				v2.y += extpos.y;
			}
			go.transform.position = v2;
		}
    }

    /// <summary>
    /// Opens the dialog instead of leaving the scene; a press outside the open dialog closes it
    /// again.
    /// </summary>
    public void onHomeClick()
    {
        Debug.Log("call onHomeClick");
        Animator an = (Animator)Cache.GetComponent("dialog", "Animator");
        an.SetTrigger("enableShow");

    }

    /// <summary>
    /// getNextPrevScene is given -1 here and 1 in onNextClick; every navigation fades through black
    /// over 3 s.
    /// </summary>
    public void onPrevClick()
    {
        Debug.Log("call onPrevClick");

        string name = SceneManager.GetActiveScene().name;
        name = getNextPrevScene(name, -1);
        Initiate.Fade(name, Color.black, 3f);
    }

    public void onNextClick()
    {
        Debug.Log("call onNextClick");

        string name = SceneManager.GetActiveScene().name;
        name = getNextPrevScene(name, 1);
        Initiate.Fade(name, Color.black, 3f);
    }

    public void onExitClick()
    {
        Debug.Log("call onExitClick");
        Initiate.Fade("Mainmenu", Color.black, 3f);
    }
    public void onRefreshClick()
    {
        Debug.Log("call onRefreshClick");
        Initiate.Fade(SceneManager.GetActiveScene().name, Color.black, 3f);
    }

    /// <summary>
    /// Does the same restore as the drop-miss callback in Update.
    /// </summary>
    void restoreSrcIndicator()
    {
        GameObject go = Cache.Get("ind_src");
        Cache.GetImage(go.name).DOFade(1, 0.3f);
        go.transform.localPosition = retObjPos;
    }
}
