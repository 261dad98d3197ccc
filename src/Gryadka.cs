/*
 * Runs a drag-and-drop sequence of tasks read from the scene's JSON config. OnGUI turns mouse or
 * first-touch input into a ClickState and a screen position, and Update acts on that state once
 * per frame. On press it captures an object tagged "DRAGGED", on move it drags it within the
 * canvas, and on release it tests the distance to the front of the targetPos queue. createTask
 * fills that queue from the current task, tags the source with getSrcObject and shows the "start"
 * step. Each hit runs execAction for the task's "action" string; when the queue empties, the "end"
 * step is shown and the next task is built, or finishCorout runs after the last one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using DG.Tweening;

/// <summary>
/// Task and target data live in the shared fields below (task, obj, retObjPos, targetPos, tdp,
/// maxDist), which createTask, getSrcObject and Update read and rewrite.
/// </summary>
public class Gryadka : MySceneScript
{
    Canvas canvas;
    /// <summary>
    /// Index into the config's "tasks" list; it is incremented only when every target of the
    /// current task has been reached.
    /// </summary>
    public int tnum = 0;
    public int step = 0;
    /// <summary>
    /// The current task entry; getSrcObject and Update write its "src" and indicator "obj" fields
    /// back with SetField as the task progresses.
    /// </summary>
    JSONObject task;
    bool leftMouseDown = false;
    /// <summary>
    /// Written by OnGUI and consumed by Update; Began and Ended are reset to None after one
    /// handling, while Moved stays set until the next input.
    /// </summary>
    ClickState click = ClickState.None;
    /// <summary>
    /// Subtracted from the object's lower edge in the Moved bounds test, so the dragged image must
    /// stay at least 90 canvas units above the canvas bottom.
    /// </summary>
    float bannerHeight = 90f;
    /// <summary>
    /// Screen-pixel position from the mouse or the first touch, converted to canvas space in
    /// Update.
    /// </summary>
    Vector3 pos;
    GameObject obj;
    /// <summary>
    /// Local position of the object at capture; a missed drop and some actions tween the object
    /// back here.
    /// </summary>
    Vector2 retObjPos;
    /// <summary>
    /// Queue of myTarget entries; index 0 is always the target the next drop is tested against.
    /// </summary>
    private ArrayList targetPos = new ArrayList();
    /// <summary>
    /// World-space hit radius; createTask overrides it only when a task has "maxDist", so a task
    /// without it keeps the previous task's value (tdp behaves the same way).
    /// </summary>
    private float maxDist = 0.5f;
    private Vector2 tdp = new Vector2();

    // Awake is called when the script instance is being loaded.
    public void Awake()
    {
        
        Debug.Log("call Awake");
    }

    // Use this for initialization
    void Start()
    {
        
        // Set before base.Start runs; createTask later reads cfg's "tasks" list.
        cfgName = "JSON/Gryadka";
        base.Start();

        // A failure to show the banner is only logged, so canvas lookup and task creation still
        // run.
        try
        {
            Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);

        } catch (System.Exception e)
        {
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

        // OnGUI runs several times per frame while GetMouseButtonDown stays true for the whole
        // frame, so the state guard keeps one press from being recorded repeatedly.
        if (Input.GetMouseButtonDown(0) && click != ClickState.Began)
        {
            Debug.Log("set state Began");
            leftMouseDown = true;
            click = ClickState.Began;
            pos = Input.mousePosition;
        } else
        if (Input.GetMouseButtonUp(0) && click != ClickState.Ended)
        {
            Debug.Log("set state Ended");
            leftMouseDown = false;
            click = ClickState.Ended;
            pos = Input.mousePosition;
        }
      
        // Drag is detected from the IMGUI MouseDrag event, and only while the button is known to
        // be held.
        if (leftMouseDown && Event.current.type == EventType.MouseDrag)
        {
            Debug.Log("set state Moved");
            click = ClickState.Moved;
            pos = Input.mousePosition;
        }

        // Touch is checked after the mouse, so an active first touch overwrites both click and pos
        // for this frame.
        if (Input.touchCount > 0)
        {
            Debug.Log("Touch detected");
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                Debug.Log("Began Pos: " + touch.position);
                click = ClickState.Began;
                
            } else
            if (touch.phase == TouchPhase.Moved)
            {
                Debug.Log("Moved Pos: " + touch.position);
                click = ClickState.Moved;
               
            } else
            if (touch.phase == TouchPhase.Ended)
            {
                Debug.Log("Ended Pos: " + touch.position);
                click = ClickState.Ended;
                
            }
            // Updated for every phase, including Stationary and Canceled, which leave click
            // unchanged.
            pos = touch.position;
        }
    }

    private void extBeganAct(GameObject o, bool isBegan)
    {
        Debug.Log("call extBeganAct");
        // Matches names that are "morkov" plus exactly one trailing character: "morkov3" gives
        // Substring(0, 6) == "morkov", and its child 1 image fades in on capture or out on
        // release.
        if (o.name.Substring(0, o.name.Length-1) == "morkov")
        {
            o.transform.GetChild(1).GetComponent<Image>().DOFade(isBegan ? 1 : 0, 0.3f);
        }
    }

    void Update()
    {
        // Pointer position taken through world space into canvas coordinates, so it can be
        // compared with localPosition values and canvas rects.
        Vector3 t = canvas.WorldToCanvas(Camera.main.ScreenToWorldPoint(pos));
        switch (click)
        {
            case ClickState.Began:
                Debug.Log("BEGAN POS:" + pos + " t:" + t);
                PointerEventData pd = new PointerEventData(EventSystem.current);
                pd.position = pos;
                List<RaycastResult> hits = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pd, hits);
                // Every DRAGGED hit is processed, so obj ends up as the last such hit in the
                // raycast order.
                foreach (RaycastResult h in hits)
                {
                    if (h.gameObject.tag.Equals("DRAGGED"))
                    {
                        obj = h.gameObject;
                        Debug.Log("Captured " + obj);

                        Cache.GetImage("ind_src").DOFade(0, 0.3f);
                        retObjPos = obj.transform.localPosition;
                        extBeganAct(obj, true);
                    }

                }
                GameObject dl = Cache.Get("dialog");
                // A dialog at local y 35 is treated as open; a press outside its rect (t taken
                // relative to the dialog position) fires "enableHide".
                if (dl.transform.localPosition.y == 35f)
                {
                    Rect r = dl.GetComponent<RectTransform>().rect;
                    if (!r.Contains(t - dl.transform.localPosition))
                    {
                        Animator animator = (Animator)Cache.GetComponent("dialog", "Animator");
                        animator.SetTrigger("enableHide");
                    }
                }
                // Reset so the press is handled in exactly one Update.
                click = ClickState.None;
                break;
            case ClickState.Moved:
                Debug.Log("MOVED " + obj + " POS: " + pos);
                if  (obj != null)
                {
                    Rect r = canvas.GetComponent<RectTransform>().rect;
                    Rect sr = Cache.GetImage(obj.name).rectTransform.rect;
                    // v1 and v2 are the scaled image rect's corners placed at the pointer; for
                    // example t.x = 0, xMin = -50 and scale 1 give v1.x = -50.
                    Vector2 v1 = new Vector2(t.x + sr.xMin * obj.transform.localScale.x, t.y + sr.yMin * obj.transform.localScale.y - bannerHeight);
                    Vector2 v2 = new Vector2(t.x + sr.xMax * obj.transform.localScale.x, t.y + sr.yMax * obj.transform.localScale.y);
                    // If either corner leaves the canvas, the object is not clamped; it simply
                    // stays at its last accepted position.
                    if (r.Contains(v1) && r.Contains(v2))
                    {
                        obj.transform.localPosition = t;
                        Debug.Log("OBJ POS: " + obj.transform.position);
                        Cache.GetImage("ind_src").DOFade(0, 0.3f);
                    }
                }
                break;
            case ClickState.Ended:
                Debug.Log("ENDED POS:" + pos);
                if(obj != null)
                {  
                    
                    Vector2 p;
                    myTarget tg = (myTarget)targetPos[0];
                    p = tg.pos;
                    // Distance is in world units to the target position plus tdp: a target at
                    // (1,2) with tdp (0.2,0) becomes (1.2,2), so an object at (1.5,2) is 0.3 away
                    // and hits when maxDist is 0.5.
                    float distance = Vector2.Distance(obj.transform.position, p + tdp);
                    Debug.Log("Distance: " + distance);
                    if (distance < maxDist)
                    {
                        myTarget reached = (myTarget)targetPos[0];
                        Debug.Log("targetPos cnt: " + targetPos.Count);
                        //event complete
                        targetPos.RemoveAt(0);
                        // More targets remain, so the task continues with the next queue entry.
                        if (targetPos.Count > 0)
                        {
                            tg = (myTarget)targetPos[0];
                            p = tg.pos;
                            // A target given as "name:extPos" in "targ" has its object reparented
                            // under the dragged object at that local offset with unit scale, so it
                            // moves with the dragged object from now on.
                            if(reached.extPos != string.Empty && reached.extPos != null)
                            {
                                GameObject go = Cache.Get(reached.name);
                                go.transform.SetParent(obj.transform);
                                
                                go.transform.localPosition = parseStringToVector2(reached.extPos);
                                go.transform.localScale = new Vector2(1, 1);
                            }
                            
                            // Advances the source list and indicator 0; indicator 1 is then
                            // pointed at the new front target.
                            getSrcObject();
                            task.GetField("indicators").list[1].SetField("obj", tg.name);
                            execAction(task.GetField("action").str, reached, true);
                        }
                        else
                        {
                            // showInds is false here because showNextTaskStep calls showIndicators
                            // itself for the "end" step.
                            execAction(task.GetField("action").str, reached, false);
                            showNextTaskStep(task.GetField("end"));
                            Cache.GetImage("ind_targ").DOFade(0, 0.3f);
                            GameObject go = Cache.Get(task.GetField("task").GetField("src").str);
                            // The object named by the remaining "src" value loses its DRAGGED tag,
                            // so it can no longer be captured.
                            go.tag = "Untagged";
                            tnum++;
                            if (tnum < cfg.GetField("tasks").list.Count)
                            {
                                createTask(tnum);
                            } else
                            {
                                StartCoroutine(finishCorout());
                            }
                        }
                    } else
                    {
                        // Missed drop: the object is tweened back to retObjPos and the indicators
                        // reappear only after the tween completes.
                        extBeganAct(obj, false);
                        obj.transform.DOLocalMove(retObjPos, 0.3f).OnComplete(() =>
                        {
                            showIndicators();
                            Cache.GetImage("ind_src").DOFade(1, 0.3f);
                        });
                    }
                    
                }
                // Cleared on every release, even when nothing was captured.
                obj = null;
                click = ClickState.None;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs after the last task: particles and sound after 0.5 s, then after a further 1 s the
    /// dialog is shown through onHomeClick.
    /// </summary>
    IEnumerator finishCorout()
    {
        Debug.Log("call finishCorout");
        yield return new WaitForSeconds(0.5f);
        showParticleSystem();
        Cache.GetImage("ind_src").DOFade(0, 0.3f);
        PlayAudioFile("kid-giggling");
        yield return new WaitForSeconds(1.0f);
        onHomeClick();
    }
    
    /// <summary>
    /// Dispatches on the task's action string; a string matching no branch does nothing. showInds
    /// decides whether indicators are restored, but the "otkrivaem" branch restores them regardless
    /// and "semechko" always fades ind_src back in.
    /// </summary>
    private void execAction(string act, myTarget target, bool showInds)
    {
        Debug.Log("call execAction " + act + " showInds:" + showInds);
        if (act == "kopaem")
        {
            PlayAudioFile("Gryadka/lopata1");
            Cache.GetImage(target.name).DOFade(1, 0.3f);
            Tweener t;
            // The object is left 80 units left and 80 up from where it was dropped; it is not
            // returned to retObjPos.
            t = obj.transform.DOLocalMove(new Vector2(obj.transform.localPosition.x - 80, obj.transform.localPosition.y + 80), 0.3f);
            if (showInds)
            {
                t.OnComplete(() =>
                {
                    showIndicators();
                });
            }
                                    
        }
        if (act == "otkrivaem")
        {
            PlayAudioFile("Gryadka/nognicy1");
            Sequence seq = DOTween.Sequence();
            seq.Append(obj.transform.DOLocalMove(new Vector2(-283, 157), 0.3f));
            // Append returns the sequence, so this OnComplete runs after both moves, not after the
            // second tween alone.
            seq.Append(obj.transform.DOLocalMoveX(350, 1.0f)).OnComplete(()=> { 
                GameObject go = Cache.Get(target.name);
                float sc = 0.35f;
                float t = 0.5f;
                go.transform.DOScale(new Vector2(sc, sc), t);
                // Over 0.5 s the target object shrinks to 0.35, shifts by (+400, +220) and rotates
                // to 45 degrees; the indicators follow when the rotation ends.
                go.transform.DOLocalMove(new Vector2(go.transform.localPosition.x + 400, go.transform.localPosition.y + 220), t);
                Tweener tr = go.transform.DOLocalRotate(new Vector3(0,0,45),t);
                tr.OnComplete(() =>
                {
                    showIndicators();
                });

            });
        }
        if (act == "semechko")
        {
            Debug.Log("target.name:" + target.name);
            PlayAudioFile("mouthpop");
            GameObject go = Cache.Get(target.name);
            Sequence seq = DOTween.Sequence();
            // Child 0 of the target fades in, holds for 0.5 s and fades out, while the dragged
            // object returns to retObjPos at the same time.
            seq.Append(go.transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.5f));
            seq.AppendInterval(0.5f);
            seq.Append(go.transform.GetChild(0).GetComponent<Image>().DOFade(0, 0.5f));
            obj.transform.DOLocalMove(retObjPos, 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                if (showInds)
                {
                    showIndicators();
                }
                Cache.GetImage("ind_src").DOFade(1, 0.3f);
            });
        }
        if (act == "poliv")
        {
            Debug.Log("target.name:" + target.name);
            GameObject go = Cache.Get(target.name);
            float t = 0.3f;
            // Steps run one after another: move, tilt with sound, child 0 flash, tilt back, then
            // return, for 0.3+0.3+0.2+0.5+0.2+0.3+0.4 = 2.2 s before the indicators show.
            Sequence seq = DOTween.Sequence().OnComplete(() =>
            {
                if (showInds)
                {
                    showIndicators();
                }
            });
            Vector2 v2 = new Vector2(go.transform.localPosition.x + 180, go.transform.localPosition.y + 140);
            
            seq.Append(obj.transform.DOLocalMove(v2, 0.3f));
            seq.Append(obj.transform.DOLocalRotate(new Vector3(0,0,45), t).OnComplete(() =>
            {
                PlayAudioFile("Gryadka/poliv");

            }));
            seq.Append(obj.transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.2f));
            seq.AppendInterval(0.5f);
            seq.Append(obj.transform.GetChild(0).GetComponent<Image>().DOFade(0, 0.2f));
            seq.Append(obj.transform.DOLocalRotate(new Vector3(0, 0, 0), t).OnComplete(() =>
            {
                // The last character of the target name selects the object: a target named "x2"
                // grows "morkov2".
                string idx = go.name.Substring(go.name.Length - 1);
                Debug.Log("MORKOV: " + idx);
                PlayAudioFile("Gryadka/svist");
                GameObject m = Cache.Get("morkov" + idx);
                Sequence seq2 = DOTween.Sequence();
                seq2.Append(m.transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.3f));
                // The object grows in three bounce steps (0.5, then 0.75, then 1.0), with a sound
                // at the end of the first two.
                seq2.Append(m.transform.DOScale(0.5f, 0.5f).SetEase(Ease.OutBounce).OnComplete(() => { PlayAudioFile("Gryadka/svist"); }));
                seq2.AppendInterval(0.5f);
                seq2.Append(m.transform.DOScale(0.75f, 0.5f).SetEase(Ease.OutBounce).OnComplete(() => { PlayAudioFile("Gryadka/svist"); }));
                seq2.AppendInterval(0.5f);
                seq2.Append(m.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce));
            }));
            seq.Append(obj.transform.DOLocalMove(retObjPos, 0.4f).SetEase(Ease.OutQuad));
            
        }

        if (act == "morkov")
        {
            PlayAudioFile("Gryadka/bam");
            // SetParent keeps the world position by default, then the object tweens to a random
            // local offset (X in -100..100, Y in 8..25) with a tilt of up to 10 degrees, while
            // korzina dips 5 units and back.
            obj.transform.SetParent(Cache.Get("morkov0").transform);
            obj.transform.DOLocalMoveY(UnityEngine.Random.Range(8f, 25.0f), 0.2f);
            obj.transform.DOLocalMoveX(UnityEngine.Random.Range(-100.0f, 100.0f), 0.2f);
            obj.transform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-10f, 10f)), 0.2f);
            Sequence seq = DOTween.Sequence();
            seq.Append(Cache.Get("korzina").transform.DOLocalMoveY(-5f, 0.1f));
            seq.Append(Cache.Get("korzina").transform.DOLocalMoveY(0f, 0.1f));
            
            if (showInds)
            {
                showIndicators();
            }
        }
    }

    /// <summary>
    /// Despite the name, it fades to fadeVal after tm seconds, so showNextTaskStep uses it both to
    /// show (1) and to hide (0).
    /// </summary>
    IEnumerator hideWithDelay(string name, float tm, float fadeVal)
    {
        Debug.Log("call hideWithDelay " + name + " tm:" + tm);
        yield return new WaitForSeconds(tm);
        Cache.GetImage(name).DOFade(fadeVal, 0.3f);
    }

    /// <summary>
    /// Takes the first name of a '|'-separated "src" value: "a|b|c" tags a as DRAGGED, writes "b|c"
    /// back and points indicator 0 at a. With one name the value is left as is, so the same object
    /// is tagged again next time. The previous obj is untagged first.
    /// </summary>
    private void getSrcObject()
    {
        Debug.Log("call getSrcObject");
        if (obj != null)
        {
            obj.tag = "Untagged";
        }

        string[] src = task.GetField("task").GetField("src").str.Split('|');
        GameObject go = Cache.Get(src[0]);
        go.tag = "DRAGGED";
        if (src.Length > 1)
        {
            string s = string.Empty;
            for (int i = 0; i < src.Length; i++)
            {
                if (i > 0)
                {
                    s = s + "|" + src[i];
                }
            }
            task.GetField("task").SetField("src", s.Substring(1));
        }
        task.GetField("indicators").list[0].SetField("obj", go.name);
    }

    private void createTask(int tnum)
    {
        Debug.Log("call createTask: " + tnum);
        // The parameter shadows the tnum field; callers pass the field.
        task = cfg.GetField("tasks").list[tnum];
        if (task.GetField("dp") != null)
        {
            tdp = parseStringToVector2(task.GetField("dp").str);
        }
        if (task.GetField("maxDist") != null)
        {
            maxDist = task.GetField("maxDist").f;
        }

        // "targ" is '|'-separated, and each entry is "name" or "name:extPos".
        string[] targ = task.GetField("task").GetField("targ").str.Split('|');
        targetPos.Clear();
        foreach (string t in targ)
        {
            string[] tm = t.Split(':');
            string n = tm.Length>1 ? tm[0] : t;
            string epos = tm.Length > 1 ? tm[1] : null;
            GameObject go = Cache.Get(n);
            // The target's world position is captured now; later movement of that object does not
            // update the queued position.
            myTarget tmpTg = new myTarget(n, go.transform.position, epos);
            targetPos.Add(tmpTg);
        }

        getSrcObject();

        showNextTaskStep(task.GetField("start"));
    }

    /// <summary>
    /// Applies a step's "show" and "hide" lists: entries with "tm" fade after that delay, and the
    /// rest fade over 0.5 s. The indicators are then repositioned.
    /// </summary>
    private void showNextTaskStep(JSONObject t)
    {
        Debug.Log("call showNextTaskStep " + t);
        string s = string.Empty;
        foreach (JSONObject j in t.GetField("show").list)
        {
            s = j.GetField("obj").str;
            Debug.Log("show: " + s);
            if (j.GetField("tm") != null)
            {
                StartCoroutine(hideWithDelay(s, j.GetField("tm").f, 1));
            }
            else
            {
                Cache.GetImage(s).DOFade(1, 0.5f);
            }
        }

        foreach (JSONObject j in t.GetField("hide").list)
        {
            s = j.GetField("obj").str;
            Debug.Log("hide: " + s);
            if (j.GetField("tm") != null)
            {
                StartCoroutine(hideWithDelay(s, j.GetField("tm").f, 0));
            }
            else
            {
                Cache.GetImage(s).DOFade(0, 0.5f);
            }
        }
        showIndicators();
    }

    private void showIndicators()
    {
        Debug.Log("call showIndicators");
        GameObject go;
        Vector2 v;
        // Each indicator entry fades in the "ind_<name>" image and moves it onto the world
        // position of its "obj"; a ":" suffix is parsed with parseStringToVector2 and added as an
        // x/y offset.
        foreach (JSONObject j in task.GetField("indicators").list)
        {
            Debug.Log("indicator:ind_" + j.GetField("name").str + " obj:" + j.GetField("obj").str);
            go = Cache.Get("ind_" + j.GetField("name").str);
            Cache.GetImage(go.name).DOFade(1, 0.3f);
            string[] tm = j.GetField("obj").str.Split(':');
            string n = tm.Length > 1 ? tm[0] : j.GetField("obj").str;
            string epos = tm.Length > 1 ? tm[1] : null;
            v = Cache.Get(n).transform.position;
            if (tm.Length > 1)
            {
                Vector2 vd = parseStringToVector2(epos);
                v.x += vd.x;
                v.y += vd.y;
            }
            go.transform.position = v;

        }

    }

    public void onHomeClick()
    {
        Debug.Log("call onHomeClick");
        
        // "enableShow" opens the dialog that the Began branch closes with "enableHide" when the
        // press lands outside it.
        Animator anim = (Animator)Cache.GetComponent("dialog", "Animator");
        anim.SetTrigger("enableShow");

    }
    public void onPrevClick()
    {
        Debug.Log("call onPrevClick");
        string curScene = SceneManager.GetActiveScene().name;
        // Steps back one scene via getNextPrevScene with -1; onNextClick uses +1. Both fade
        // through black over 3 s.
        curScene = getNextPrevScene(curScene, -1);
        Initiate.Fade(curScene, Color.black, 3.0f);
    }
    public void onNextClick()
    {
        Debug.Log("call onNextClick");
        string curScene = SceneManager.GetActiveScene().name;
        curScene = getNextPrevScene(curScene, 1);
        Initiate.Fade(curScene, Color.black, 3.0f);
    }
    public void onExitClick()
    {
        Debug.Log("call onExitClick");
      
        Initiate.Fade("Mainmenu", Color.black, 3.0f);

    }
    public void onRefreshClick()
    {
        Debug.Log("call onRefreshClick");
        Initiate.Fade(SceneManager.GetActiveScene().name, Color.black, 3.0f);
    }
    /// <summary>
    /// Does the same indicator restore as the missed-drop tween callback in Update.
    /// </summary>
    void restoreSrcIndicator()
    {
        showIndicators();
        Cache.GetImage("ind_src").DOFade(1, 0.3f);
    }
}
