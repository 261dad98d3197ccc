/*
 * Runs a sequence of drag-and-drop tasks from the cfg "tasks" list. OnGUI turns mouse and touch
 * input into a ClickState and a screen position, and Update consumes that state each frame. A
 * press captures the object tagged DRAGGED, a drag moves it inside the canvas, and a release
 * accepts it at the next queued target or tweens it back. createTask fills the target queue and
 * tags the source. Reaching the last target runs the end step and advances tnum.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Dialog : MySceneScript
{
    private Canvas canvas;
    /// <summary>
    /// tnum indexes cfg "tasks"; Start begins at whatever value it holds.
    /// </summary>
    public int tnum; public int step;
    JSONObject task;
    /// <summary>
    /// Canvas units the dragged object's bottom edge must stay above the canvas bottom.
    /// </summary>
    private float bannerHeight = 90;
    private bool leftMouseDown;
    /// <summary>
    /// Handoff from OnGUI to Update. Update resets it to None after Began or Ended, so each press
    /// and release is handled once, while Moved stays set across frames.
    /// </summary>
    private ClickState click;
    private Vector3 pos;
    private GameObject obj;
    /// <summary>
    /// Local position that a rejected drop returns to, read from ind_src at grab time.
    /// </summary>
    private Vector2 retObjPos;

#region path
    /// <summary>
    /// myTarget queue for the current task; index 0 is the target that the next drop is measured
    /// against.
    /// </summary>
    ArrayList targetPos = new ArrayList();
    /// <summary>
    /// Drop radius in world units. createTask overrides it only when a task has maxDist, so a task
    /// without one keeps the previous value.
    /// </summary>
    float maxDist = 0.8f;
#endregion
    public Dialog()
    {
    }

    public void Awake()
    {
        Debug.Log("call Awake");
    }

    void Start()
    {   
        // Assigned before base.Start() so that call sees this path.
        cfgName = "JSON/Korm";
        base.Start();

        canvas = Cache.Get("Canvas").GetComponent<Canvas>();
        createTask(tnum);
    }

    void OnDestroy()
    {
        Debug.Log("call OnDestroy");
        // Cache is static and survives scene changes, so this scene's references are dropped here.
        Cache.Clear();
    }

    void OnGUI()
    {
        // OnGUI can run several times in one frame while GetMouseButtonDown stays true; the state
        // check keeps one press from registering twice.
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

        if (leftMouseDown && Event.current.type == EventType.MouseDrag)
        {
            Debug.Log("set state Moved");
            click = ClickState.Moved;
            pos = Input.mousePosition;
        }

        if (Input.touchCount > 0) {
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
        // p is the pointer in canvas space and is assigned directly as the dragged object's
        // localPosition.
        Vector3 p = Cache.Get("Canvas").GetComponent<Canvas>().WorldToCanvas(Camera.main.ScreenToWorldPoint(pos));               

        switch (click)
        {
            case ClickState.None:
                break;
            case ClickState.Began:
                Debug.Log("BEGAN POS:" + pos + " t:" + p);

                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = pos;

                List<RaycastResult> raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, raycastResults);

                // If several hits are tagged DRAGGED, the last one wins.
                foreach(RaycastResult o in raycastResults)
                {
                    if (o.gameObject.tag.Equals("DRAGGED"))
                    {
                        obj = o.gameObject;
                        Debug.Log("Captured " + obj);
                        GameObject src = Cache.Get("ind_src");
                        src.GetComponent<Image>().DOFade(0, 0.3f);
                        retObjPos = src.transform.localPosition;
                    }
                }
                click = ClickState.None;
                break;
            case ClickState.Moved:                
                Debug.Log("MOVED " + obj + " POS: " + pos);
                if (obj != null)
                {
                    Rect r = canvas.GetComponent<RectTransform>().rect;
                    Rect ro = Cache.Get(obj.name).GetComponent<Image>().rectTransform.rect;

                    // Example: ro spans -50..50 on both axes and p=(0,0), giving bl=(-50,-140) and
                    // tr=(50,50). The move is applied only if both corners lie in the canvas rect;
                    // otherwise the object stays at its last accepted spot.
                    Vector2 bl = new Vector2(p.x + ro.xMin, p.y + ro.yMin - bannerHeight);
                    Vector2 tr = new Vector2(p.x + ro.xMax, p.y + ro.yMax);
                    if (r.Contains(bl) && r.Contains(tr))
                    {
                        obj.transform.localPosition = p;
                        Debug.Log("OBJ POS: " + obj.transform.position);
                    }
                }
                break;
            case ClickState.Ended:
                 Debug.Log("ENDED POS:" + pos);
                if (obj != null)
                {
                    // Split always yields at least one string, so createTask leaves the queue
                    // non-empty while a task is active.
                    myTarget t = (myTarget)targetPos[0];
                    Vector2 targ = t.pos;
                    // Both ends are world positions; t.pos was read from the target's transform
                    // when the task was created.
                    float dist = Vector2.Distance(obj.transform.position, targ);                    
                    Debug.Log("Distance: " + dist);

                    if (dist < maxDist)
                    {
                        t = (myTarget)targetPos[0];
                        Debug.Log("targetPos cnt: " + targetPos.Count);
                        targetPos.RemoveAt(0);

                        if (targetPos.Count > 0)
                        {
                            targ = ((myTarget)targetPos[0]).pos;

                            // A target written as "name:offset" is reparented under the dragged
                            // object at that offset with unit scale, so it moves with later drags.
                            if (t.extPos != string.Empty && t.extPos != null)
                            {
                                GameObject o = Cache.Get(t.name);
                                o.transform.SetParent(obj.transform);
                                o.transform.localPosition = parseStringToVector2(t.extPos);
                                o.transform.localScale = new Vector2(1, 1);
                            }

                            GameObject src = Cache.Get("ind_src");
                            // ind_src moves to the reached target and ind_targ to the next one.
                            src.transform.position = t.pos;
                            src.GetComponent<Image>().DOFade(1, 0.3f);
                            Cache.Get("ind_targ").transform.DOMove(targ, 0.5f);
                            execAction(task.GetField("action").str, t, false);
                        }
                        else // finished
                        {
                            showNextTaskStep(task.GetField("end"));
                            execAction(task.GetField("action").str, t, false);
                            var indTarg = Cache.GetImage("ind_targ");
                            indTarg.DOFade(0, 0.3f);
                            GameObject o = Cache.Get(task.GetField("task").GetField("src").str);
                            // Untagging stops Began from capturing the finished source again.
                            o.tag = "Untagged";
                            tnum++;
                            if (tnum < cfg.GetField("tasks").list.Count)
                            {
                                createTask(tnum);
                            }
                            else // completed all tasks
                            {
                                var indSrc = Cache.GetImage("ind_src");
                                indSrc.DOFade(0, 0.3f);
                                indTarg.DOFade(0, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        // Snaps back with integer snapping, then shows ind_src at the return point
                        // when the tween completes.
                        obj.transform.DOLocalMove(retObjPos, 0.3f, true)
                            .OnComplete(() => {
                                GameObject src = Cache.Get("ind_src");
                                src.GetComponent<Image>().DOFade(1, 0.3f);
                                src.transform.localPosition = retObjPos;
                            }
                        );
                    }
                }
                obj = null;
                click = ClickState.None;
                break;
        }
    }

    /// <summary>
    /// Only the act values "zerno" and "voda" do anything. Each moves a fixed object to a fixed
    /// local point, rotates it relative to its current angle, and fades it after a further 0.5 s.
    /// It also sets an animator bool on two objects 0.2 s and 1.5 s later.
    /// </summary>
    void execAction(string act, myTarget target, bool showInds)
    {
        Debug.Log("call execAction " + act + " showInds:" + showInds);
        if (act == "zerno")
        {
            var mesok = Cache.Get("meshok");
            var seq = DOTween.Sequence();
            seq.Append(mesok.transform.DOLocalMove(new Vector2(305, -135), 0.3f, true));
            seq.Append(mesok.transform.DORotate(new Vector3(0, 0, -135), 0.3f).SetRelative());
            seq.Append(Cache.GetImage(mesok.name).DOFade(0, 0.3f).SetDelay(0.5f));

            var an = (Animator)Cache.GetComponent("kurica1", "Animator");
            StartCoroutine(setAnimatorFlag(an, 0.2f, "enableKluet", true));
            an = (Animator)Cache.GetComponent("kurica2", "Animator");
            StartCoroutine(setAnimatorFlag(an, 1.5f, "enableKluet", true));
        }

        if (act == "voda")
        {
            var vedro = Cache.Get("vedro");
            var seq = DOTween.Sequence();
            seq.Append(vedro.transform.DOLocalMove(new Vector2(-270, 5), 0.3f, true));
            seq.Append(vedro.transform.DORotate(new Vector3(0, 0, 45), 0.3f).SetRelative());
            seq.Append(Cache.GetImage(vedro.name).DOFade(0, 0.3f).SetDelay(0.5f));

            var an = (Animator)Cache.GetComponent("utka1", "Animator");
            StartCoroutine(setAnimatorFlag(an, 0.2f, "enablePiet", true));
            an = (Animator)Cache.GetComponent("utka2", "Animator");
            StartCoroutine(setAnimatorFlag(an, 1.5f, "enablePiet", true));
        }
    }

    private IEnumerator setAnimatorFlag (Animator an, float delay, string varName, bool val)
    {
        Debug.Log("call setAnimatorFlag " + an + " delay:" + delay);
        yield return new WaitForSeconds(delay);

        an.SetBool(varName, val);
    }

    /// <summary>
    /// Fades to fadeVal after tm seconds; showNextTaskStep passes 1 for delayed shows and 0 for
    /// delayed hides.
    /// </summary>
    private IEnumerator hideWithDelay (string name, float tm, float fadeVal)
    {
        Debug.Log("call hideWithDelay " + name + " tm:" + tm);
        yield return new WaitForSeconds(tm);

        Cache.GetImage(name).DOFade(fadeVal, 0.4f);
    }

    void createTask (int tnum)
    {
        Debug.Log("call createTask: " + tnum);
        this.task = cfg.GetField("tasks").list[tnum];

        if (task.GetField("maxDist") != null)
        {
            maxDist = task.GetField("maxDist").f;
        }

        // Example: "a|b:off" gives target a with no offset and target b with offset text "off";
        // text after a second colon is dropped.
        string[] targs = task.GetField("task").GetField("targ").str.Split('|');
        
        targetPos.Clear();
        foreach(string p in targs)
        {
            string[] parts = p.Split(':');
            string objName = parts.Length > 1 ? parts[0] : p;
            string extVal = parts.Length > 1 ? parts[1] : null;

            GameObject o = Cache.Get(objName);            
            // Positions are snapshotted here, so later moves of a target object don't update its
            // queue entry.
            myTarget m = new myTarget(objName, o.transform.position, extVal);
            targetPos.Add(m);
        }
           
        GameObject src = Cache.Get(task.GetField("task").GetField("src").str);
        src.tag = "DRAGGED";
        showNextTaskStep(task.GetField("start"));
    }

    /// <summary>
    /// Show entries fade in over 0.5 s at once, or after their tm seconds when tm is given. Hide
    /// entries fade out the same way. Indicators are then repositioned.
    /// </summary>
    private void showNextTaskStep (JSONObject t)
    {
        Debug.Log("call showNextTaskStep " + t);
        string objName = string.Empty;

        foreach (JSONObject v in t.GetField("show").list)
        {
            objName = v.GetField("obj").str;
            Debug.Log("show: " + objName);
            
            if (v.GetField("tm") != null)
            {
                StartCoroutine(hideWithDelay(objName, v.GetField("tm").f, 1));
            }
            else 
            {
                Cache.GetImage(objName).DOFade(1, 0.5f);
            }
        }

        foreach (JSONObject v in t.GetField("hide").list)
        {
            objName = v.GetField("obj").str;
            Debug.Log("hide: " + objName);
            
            if (v.GetField("tm") != null)
            {
                StartCoroutine(hideWithDelay(objName, v.GetField("tm").f, 0));
            }
            else 
            {
                Cache.GetImage(objName).DOFade(0, 0.5f);
            }
        }

        showIndicators();
    }

    void showIndicators()
    {
        Debug.Log("call showIndicators");
        GameObject ind;
        foreach (JSONObject v in task.GetField("indicators").list)
        {
            // Each indicator object is "ind_" plus its name. It is placed at the named object's
            // world position plus any offset after ':', with z forced to 0.
            ind = Cache.Get("ind_" + v.GetField("name").str);
            ind.GetComponent<Image>().DOFade(1, 0.3f);
            string[] parts = v.GetField("obj").str.Split(':');
            string objName = parts.Length > 1 ? parts[0] : v.GetField("obj").str;
            string extVal = parts.Length > 1 ? parts[1] : null;
            Vector3 p = Cache.Get(objName).transform.position;
            if (parts.Length > 1)
            {
                Vector2 offset = parseStringToVector2(extVal);
                p.x += offset.x;
                p.y += offset.y;
            }
            p.z = 0;
            ind.transform.position = p;
        }
    }

    public void onHomeClick ()
    {
        Debug.Log("call onHomeClick");
        Initiate.Fade("Mainmenu", Color.black, 3f);
    }

    void restoreSrcIndicator()
    {
        GameObject src = Cache.Get("ind_src");
        src.GetComponent<Image>().DOFade(1, 0.3f);
        src.transform.localPosition = retObjPos;
    }
}
