/*
 * Runs an incubator game in which lamps, egg turning and a dragged sprayer lead to four hatched
 * chicks. OnGUI turns mouse and touch input into a click state and pointer position, and Update
 * consumes them each frame, testing each drop of the captured object against four eggs. The first
 * switch-on of a lamp unlocks its pair of eggs, each egg is turned twice by clicks, and after the
 * last turn the sprayer becomes draggable and the lamps go off. Spraying an egg starts its
 * hatching coroutine, and the fourth chick starts the finish sequence that opens the dialog. The
 * arrays and counters are shared by the handlers and coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Inkubator1 : MySceneScript
{
    private Canvas canvas;

    private JSONObject task;

    private bool leftMouseDown = false;
    private ClickState click = ClickState.None;
    private Vector3 pos;

    private GameObject obj;
    /// <summary>
    /// Taken in Start from pshik's local position. Every drop tweens the captured object back to
    /// this spot.
    /// </summary>
    private Vector2 retObjPos;

    /// <summary>
    /// taskn counts stages. Each lamp's first switch-on adds one, up to 2, and finishing all egg
    /// turns adds one more, so eggs accept clicks only at 1 or 2. lampCnt counts lit lamps and
    /// cipsCnt counts hatched chicks.
    /// </summary>
    private int taskn, lampCnt, cipsCnt;

    /// <summary>
    /// lampState[k] becomes true the first time lamp k+1 is switched on and is never cleared, so
    /// each lamp unlocks its eggs only once.
    /// </summary>
    bool[] lampState = new bool[2];
    /// <summary>
    /// lampOn[k] is whether lamp k+1 is switched on now, set on the click and not at the fade's end.
    /// </summary>
    bool[] lampOn = new bool[2];
    /// <summary>
    /// Half turns done per egg, kept between 0 and 2 by onEggClick. A sum of 8 means every egg has
    /// turned twice.
    /// </summary>
    int[] eggRots = new int[4];
    /// <summary>
    /// True while an egg can be neither turned nor sprayed: during a turn until it is re-armed,
    /// after its second turn until all turns finish, and after it has been sprayed.
    /// </summary>
    bool[] eggBlock = new bool[4];


    float bannerHeight = 90f;
    /// <summary>
    /// Compared with distances between world positions in the Ended case, not with canvas units.
    /// </summary>
    float maxDist = 1.3f;

    public void Awake()
    {
        Debug.Log("call Awake");
    }

    void Start()
    {
        cfgName = "JSON/Inkubator";
        base.Start();

        try
        {
            Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
        }
        catch(Exception e)
        {
            Debug.Log("Exception: " + e.Message);
        }
        

        Cache.debug = false;
        Cache.counter = 0;
        canvas = Cache.Get("Canvas").GetComponent<Canvas>();

        retObjPos = Cache.Get("pshik").transform.localPosition;
    }

    void OnDestroy()
    {
        Debug.Log("call OnDestroy");
        Cache.Clear();
    }

    void OnGUI()
    {
        // TOUCH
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


        // Touch overrides the mouse's click and pos. Stationary and Canceled phases keep click
        // unchanged but still update pos.
        if (Input.touchCount > 0)
        {
            Debug.Log("Touch detected");
            var touch = Input.GetTouch(0);
            switch (touch.phase)
            {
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
        // TOUCH
        Vector3 t = CanvasExtensions.WorldToCanvas(canvas, Camera.main.ScreenToWorldPoint(pos));
        switch (click)
        {
            case ClickState.Began:
                Debug.Log("BEGAN POS:" + pos + " t:" + t);
                PointerEventData pointerData = new PointerEventData(EventSystem.current);
                pointerData.position = pos;

                List< RaycastResult > raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerData, raycastResults);
                // With several DRAGGED hits, the last one captured wins, and each captured
                // object's own ind_src hint fades out.
                foreach(RaycastResult result in raycastResults)
                {
                    if(result.gameObject.tag.Equals("DRAGGED"))
                    {
                        obj = result.gameObject;
                        Cache.GetImage(obj, "ind_src").DOFade(0f, 0.3f);
                        Debug.Log("Captured " + obj);
                    }
                }

                GameObject dialog = Cache.Get("dialog");
                // The dialog counts as open only at local y of exactly 35. t is shifted into
                // dialog space, and a press outside the dialog hides it.
                if(dialog.transform.localPosition.y == 35)
                {
                    Rect r = dialog.GetComponent<RectTransform>().rect;
                    if (!r.Contains(t - dialog.transform.localPosition))
                    {
                        var anim = (Animator)Cache.GetComponent("dialog", "Animator");
                        anim.SetTrigger("enableHide");
                    }
                }
                click = ClickState.None;
                break;
            case ClickState.Moved:
                Debug.Log("MOVED " + obj + " POS: " + pos);
                if (obj != null)
                {
                    Rect rect = canvas.GetComponent<RectTransform>().rect;
                    Rect rectO = Cache.GetImage(obj.name).rectTransform.rect;
                    // Here both axes follow the pointer. With t.y = -100, rectO.yMin = -50 and
                    // scale 1, oMin.y = -240 after the bannerHeight drop, and this value must
                    // still lie inside the canvas rect.
                    Vector2 oMin = new Vector2(t.x + rectO.xMin * obj.transform.localScale.x, t.y + rectO.yMin * obj.transform.localScale.y - bannerHeight);
                    Vector2 oMax = new Vector2(t.x + rectO.xMax * obj.transform.localScale.x, t.y + rectO.yMax * obj.transform.localScale.y);
                    if(rect.Contains(oMin) && rect.Contains(oMax))
                    {
                        obj.transform.localPosition = t;
                    }
                }
                break;
            case ClickState.Ended:
                Debug.Log("ENDED POS:" + pos);
                if (obj != null)
                {
                    GameObject egg;
                    float d = 0, rd = 0;
                    Sequence mySequence = DOTween.Sequence();
                    // The eggs are checked in order from egg1 to egg4. The first unblocked egg
                    // within maxDist is sprayed and the loop stops, so one drop sprays at most one
                    // egg.
                    for (int i = 1; i <= 4; i++)
                    {
                        egg = Cache.Get("egg" + i);
                        d = Vector2.Distance(obj.transform.position, egg.transform.position);
                        Debug.Log("Distance: " + d);
                        if (!eggBlock[i - 1] && d < maxDist)
                        {
                            PlayAudioFile("Inkubator1/pshik");
                            Debug.Log("!!!!: " + egg);

                            // Blocking the egg here means each egg can be sprayed only once.
                            eggBlock[i - 1] = true;

                            // The chain places the sprayer 150 units right of the egg, tilts it 15
                            // degrees, flashes voda twice, straightens it and fades out the egg's
                            // egg_4.
                            mySequence.Append(obj.transform.DOLocalMove(new Vector2(egg.transform.localPosition.x + 150, egg.transform.localPosition.y), 0.2f));
                            mySequence.Append(obj.transform.DOLocalRotate(new Vector3(0f, 0f, 15f), 0.2f));
                            mySequence.Append(Cache.GetImage(obj, "voda").DOFade(1f, 0.1f).SetDelay(0.2f));
                            mySequence.Append(Cache.GetImage(obj, "voda").DOFade(0f, 0.1f).SetDelay(0.1f));
                            mySequence.Append(Cache.GetImage(obj, "voda").DOFade(1f, 0.1f).SetDelay(0.1f));
                            mySequence.Append(Cache.GetImage(obj, "voda").DOFade(0f, 0.1f).SetDelay(0.1f));
                            mySequence.Append(obj.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f).SetDelay(0.1f));
                            mySequence.Append(Cache.GetImage(egg, "egg_4").DOFade(0f, 0.3f).SetDelay(0.1f));
                            // rd adds a short pause before the return only when an egg was
                            // sprayed. With no hit, the sequence only moves the object back and
                            // restores its hint.
                            rd = 0.1f;
                            Cache.GetImage(egg, "ind_src").DOFade(0f, 0.2f);

                            // Hatching runs on its own timer alongside the spray sequence.
                            StartCoroutine(VilupCorout(egg));
                            break;
                        }
                    }
                    mySequence.Append(obj.transform.DOLocalMove(retObjPos, 0.3f).SetDelay(rd));
                    mySequence.Append(Cache.GetImage(obj, "ind_src").DOFade(1f, 0.3f).SetDelay(0.2f));

                    PlayAudio();
                }
                obj = null;
                click = ClickState.None;
                break;
        }
    }

    /// <summary>
    /// After 1.6 seconds, plays the shell sound and chains egg_1 in, egg_0 and egg_1 out, then the
    /// chick egg_3 in with its sound. cipsCnt rises when the chain is built, not when it ends. A
    /// second later the chick's glaza Animator is enabled, and at the fourth chick the sprayer and
    /// its hint fade out.
    /// </summary>
    IEnumerator VilupCorout(GameObject o)
    {
        
        Debug.Log("call onHomeClick "+o);
        yield return new WaitForSeconds(1.6f);
        PlayAudioFile("Inkubator1/skorlupa");

        Sequence seq = DOTween.Sequence();
        seq.Append(Cache.GetImage(o, "egg_1").DOFade(1f, 0.3f).SetDelay(0.3f));
        seq.Append(Cache.GetImage(o, "egg_0").DOFade(0f, 0f));
        seq.Append(Cache.GetImage(o, "egg_1").DOFade(0f, 0f).SetDelay(0.4f));
        seq.Append(Cache.GetImage(o, "egg_3").DOFade(1f, 0.1f).OnComplete(() =>
        {
            PlayAudioFile("Inkubator1/cipa");
        }));
        cipsCnt++;
        GameObject chick = Cache.Get(o, "egg_3");
        Animator an = chick.transform.Find("glaza").GetComponent<Animator>();

        yield return new WaitForSeconds(1f);
        an.SetBool("enableGlaza", true);
        Debug.Log("cipsCnt: " + cipsCnt);
        if (cipsCnt == 4)
        {
            Cache.GetImage("pshik").DOFade(0f, 0.3f);
            Cache.GetImage(Cache.Get("pshik"), "ind_src").DOFade(0f, 0.3f);
            StartCoroutine(finishCorout());
        }
    }

    /// <summary>
    /// After 0.5 seconds, shows particles, fades ind_src and plays the giggle, then a second later
    /// opens the dialog through onHomeClick.
    /// </summary>
    IEnumerator finishCorout()
    {
        Debug.Log("call finishCorout");
        yield return new WaitForSeconds(0.5f);
        showParticleSystem();
        Cache.GetImage("ind_src").DOFade(0f, 0.3f);

        PlayAudioFile("kid-giggling");
        yield return new WaitForSeconds(1f);
        onHomeClick();
    }

    public void onLampClick(GameObject o)
    {
        Debug.Log("call onLampClick "+o.name);
        // The lamp index is the last character of the name, so "lamp2" gives 2. Only 1 and 2 fit
        // lampState and lampOn.
        int indx = int.Parse(o.name.Substring(o.name.Length - 1));
        GameObject lampo = Cache.Get("lamp" + indx);
        Image svet = Cache.GetImage(lampo, "svet");
        // Toggles by the switch state, so a fast second click during the fade switches it back.
        float alpha = lampOn[indx - 1] ? 0f : 1f;
        lampOn[indx - 1] = alpha == 1f;
        svet.DOFade(alpha, 0.2f);

        if (alpha == 1f)
            lampCnt++;
        else
            lampCnt--;
        // The spirt Y scale follows the number of lit lamps: 0, 40 or 80.
        Cache.Get("spirt").transform.DOScaleY(40 * lampCnt, 0.5f).SetEase(Ease.OutBack);

        Debug.Log("taskn: "+taskn);
        // Only the first switch-on of each lamp unlocks eggs: lamp 1 unlocks eggs 1 and 2, and
        // lamp 2 unlocks eggs 3 and 4. Their egg_4 fades in over 2 seconds, and their turn
        // indicators start 0 and 1.5 seconds apart.
        if (taskn < 2 && alpha == 1f && !lampState[indx - 1])
        {
            int[] a = new int[2];
            if (indx == 1)
            {
                a[0] = 1;
                a[1] = 2;
            }
            else
            {
                a[0] = 3;
                a[1] = 4;
            }
            GameObject e;
            for (int i = a[0]; i <= a[1]; i++)
            {
                e = Cache.Get("egg" + i);
                Cache.GetImage(e, "egg_4").DOFade(1f, 2f);
                StartCoroutine(enableEggRotateInd(e, (i-a[0])*1.5f));
            }

            lampState[indx - 1] = true;
            taskn++;
        }

        var ind = Cache.GetImage(lampo, "ind_src");
        // Once a lamp has unlocked its eggs, its hint fades and its Animator is stopped, and this
        // repeats on each later click.
        if (lampState[indx - 1])
        {
            ind.DOFade(0f, 0.2f);
            Animator anim = (Animator)Cache.GetComponent(lampo, "ind_src", "Animator");
            anim.Stop();
        }
        PlayAudioFile("Inkubator1/switch");
    }

    /// <summary>
    /// Serves both the first unlock and the re-arming between turns. After the delay it clears the
    /// egg's block, shows ind and starts enablePovorot. The index comes from the last character of
    /// the egg's name.
    /// </summary>
    IEnumerator enableEggRotateInd(GameObject egg, float delay)
    {
        Debug.Log("call enableEggRotateInd "+egg.name+" delay:"+delay);
        yield return new WaitForSeconds(delay);
        int indx = int.Parse(egg.name.Substring(egg.name.Length - 1));
        eggBlock[indx - 1] = false;
        Cache.GetImage(egg, "ind").DOFade(1f, 0.3f);
        Debug.Log("Start animation "+egg.name);
        var anim = (Animator)Cache.GetComponent(egg, "ind", "Animator");
        anim.SetBool("enablePovorot", true);
    }

    /// <summary>
    /// Called when a half turn started in onEggClick completes. After the first turn, the egg is
    /// re-armed 2 seconds later. After the second, its indicator stops and egg_4 fades back in.
    /// </summary>
    public void onRotateEndCallback(GameObject o)
    {
        Debug.Log("call onRotateEndCallback " + o.name);
        int indx = int.Parse(o.name.Substring(o.name.Length - 1));

        if (eggRots[indx - 1] == 1)
        {
            StartCoroutine(enableEggRotateInd(o, 2));
        }
        else
        {
            Cache.GetImage(o, "ind").DOFade(0f, 0.3f);
            var anim = (Animator)Cache.GetComponent(o, "ind", "Animator");
            anim.SetBool("enablePovorot", false);
            Cache.GetImage(o, "egg_4").DOFade(1f, 2f);
            int n = 0;
            for (int i = 0; i < 4; i++)
            {
                n += eggRots[i];
            }
            // Tagging pshik DRAGGED lets the Began raycast capture it. The eggs are unblocked for
            // spraying with their ind_src hints shown, and taskn moves past 2 so onEggClick
            // ignores further clicks.
            if (n >= 8)
            {
                GameObject p = Cache.Get("pshik");
                p.tag = "DRAGGED";
                Cache.GetImage("pshik").DOFade(1f, 0.3f);
                Cache.GetImage(p, "ind_src").DOFade(1f, 0.3f);
                taskn++;
                for (int i = 1; i <= 4; i++)
                {
                    Cache.GetImage(Cache.Get("egg" + i), "ind").DOFade(0f, 0.1f);
                    Cache.GetImage(Cache.Get("egg" + i), "ind_src").DOFade(1f, 0.3f);
                    eggBlock[i - 1] = false;
                    
                }
                // Toggling the lit lamps turns them off; lampState stays true so eggs do not
                // re-unlock.
                if (lampOn[0])
                    onLampClick(Cache.Get("lamp1"));
                if (lampOn[1])
                    onLampClick(Cache.Get("lamp2"));
            }
        }
    }

    public void onEggClick(GameObject o)
    {
        int indx = int.Parse(o.name.Substring(o.name.Length - 1));
        Debug.Log("call onEggClick "+o.name + " taskn:"+taskn+" eggBlock:"+eggBlock[indx-1]);
        // Clicks count only after a lamp has unlocked eggs and before all turns finish. Eggs 1 and
        // 2 also need lamp 1's lampState, and eggs 3 and 4 need lamp 2's.
        if (taskn == 1 || taskn == 2)
        {
            if (!eggBlock[indx - 1])
            {
                if((lampState[0] && indx < 3) || (lampState[1] && indx > 2))
                {
                    if (eggRots[indx - 1] < 2)
                    {
                        // Blocking before the tween keeps clicks made during the turn, and until
                        // enableEggRotateInd re-arms the egg, from starting another turn.
                        eggBlock[indx - 1] = true;
                        // LocalAxisAdd adds -180 degrees to the current angle, so two turns bring
                        // the egg back to its starting rotation.
                        o.transform.DOLocalRotate(new Vector3(0f, 0f, -180f), 0.5f, RotateMode.LocalAxisAdd).OnComplete(() =>
                        {
                            onRotateEndCallback(o);
                        });
                        eggRots[indx - 1]++;
                        Cache.GetImage(o, "egg_4").DOFade(0f, 2f);
                        Cache.GetImage(o, "ind").DOFade(0f, 0.3f);
                        PlayAudioFile("Inkubator1/povorot");
                    }
                }
            }
        }
    }

    IEnumerator onRotateFinish(GameObject o, float delay)
    {
        Debug.Log("call onRotateFinish delay:"+delay);
        yield return new WaitForSeconds(delay);
        Debug.Log("o: " + o);
    }

    /// <summary>
    /// Opens the dialog through its enableShow trigger. finishCorout also ends here.
    /// </summary>
    public void onHomeClick()
    {
        Debug.Log("call onHomeClick");
        var anim = (Animator)Cache.GetComponent("dialog", "Animator");
        anim.SetTrigger("enableShow");
    }

    public void onPrevClick()
    {
        Debug.Log("call onPrevClick");
        String name = SceneManager.GetActiveScene().name;
        // Steps back by one scene through getNextPrevScene and fades to it over 3 seconds.
        name = getNextPrevScene(name, -1);
        Initiate.Fade(name, Color.black, 3.0f);
    }

    public void onNextClick()
    {
        Debug.Log("call onNextClick");
        String name = SceneManager.GetActiveScene().name;
        name = getNextPrevScene(name, 1);
        Initiate.Fade(name, Color.black, 3.0f);
    }

    public void onExitClick()
    {
        Debug.Log("call onExitClick");
        Initiate.Fade("Mainmenu", Color.black, 3.0f);
    }

    public void onRefreshClick()
    {
        Debug.Log("call onRefreshClick");
        // Reloads the scene by fading to the active scene's own name.
        Initiate.Fade(SceneManager.GetActiveScene().name, Color.black, 3.0f);
    }
}
