/*
 * Runs a scene where one tagged image can be dragged sideways across the canvas. OnGUI turns mouse
 * and touch input into a click state and pointer position, and Update consumes them once per
 * frame. On a press, Update raycasts the UI under the pointer, captures an object tagged DRAGGED,
 * fades out the ind hint and hides an open dialog when the press lands outside it. While moving,
 * the captured object follows the pointer's x only, and a release restores the hint and drops the
 * capture. The button handlers open the dialog or fade to the previous, next, menu or same scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Inkubator : MySceneScript
{
    private Canvas canvas;
    public AudioSource[] audios;
    public GameObject ind;

    private JSONObject task;

    private bool leftMouseDown = false;
    /// <summary>
    /// Handoff between OnGUI, which writes it, and Update, which reads it. Began and Ended go back
    /// to None after one Update, but Moved stays until another state is written.
    /// </summary>
    private ClickState click = ClickState.None;
    private Vector3 pos;
    private GameObject obj;

    float bannerHeight = 90f;
    float maxDist = 0.5f;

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
            // A failing banner call is only logged, so Start still reaches the Cache setup and
            // canvas lookup.
            Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
        }
        catch (Exception e)
        {
            Debug.Log("Exception: " + e.Message);
        }
        Cache.debug = false;
        Cache.counter = 0;
        canvas = Cache.Get("Canvas").GetComponent<Canvas>();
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


        // Touch is read after the mouse, so a touch overrides both click and pos. Stationary and
        // Canceled phases leave click as it was but still move pos.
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

                List<RaycastResult> raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerData, raycastResults);
                // If several hits are tagged DRAGGED, the last one in raycast order stays
                // captured.
                foreach (RaycastResult result in raycastResults)
                {
                    if (result.gameObject.tag.Equals("DRAGGED"))
                    {
                        obj = result.gameObject;
                        Debug.Log("Captured " + obj);
                        Cache.GetImage(ind.name).DOFade(0f, 0.3f);
                    }
                }

                GameObject dialog = Cache.Get("dialog");
                // The dialog counts as open only at local y of exactly 35. Subtracting its
                // position puts t into dialog-local space for the rect test.
                if (dialog.transform.localPosition.y == 35)
                {
                    Rect r = dialog.GetComponent<RectTransform>().rect;
                    if (!r.Contains(t - dialog.transform.localPosition))
                    {
                        var anim = (Animator)Cache.GetComponent("dialog", "Animator");
                        anim.SetTrigger("enableHide");
                    }
                }
                // Began is consumed at once, so capture and the dialog test run once per press.
                click = ClickState.None;
                break;
            case ClickState.Moved:
                Debug.Log("MOVED " + obj + " POS: " + pos);
                if (obj != null)
                {
                    Rect rect = canvas.GetComponent<RectTransform>().rect;
                    Rect rectO = Cache.GetImage(obj.name).rectTransform.rect;
                    // The object keeps its own y, so only the pointer's x decides. The bottom bound
                    // is lowered by bannerHeight so the object cannot be dragged into the strip a
                    // banner occupies; e.g. with y = -200, rectO.yMin = -50 and scale 1, oMin.y = -340.
                    Vector2 oMin = new Vector2(t.x + rectO.xMin * obj.transform.localScale.x, obj.transform.localPosition.y + rectO.yMin * obj.transform.localScale.y - bannerHeight);
                    Vector2 oMax = new Vector2(t.x + rectO.xMax * obj.transform.localScale.x, obj.transform.localPosition.y + rectO.yMax * obj.transform.localScale.y);
                    // If either corner would leave the canvas, the object keeps its last position
                    // for this frame.
                    if (rect.Contains(oMin) && rect.Contains(oMax))
                    {
                        obj.transform.localPosition = new Vector2(t.x, obj.transform.localPosition.y);
                    }
                }
                break;
            case ClickState.Ended:
                Debug.Log("ENDED POS:" + pos);
                Cache.GetImage(ind.name).DOFade(1f, 0.3f);
                // With obj cleared, later Moved states do nothing until a new press captures
                // something.
                obj = null;
                click = ClickState.None;
                break;
        }
    }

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
        // getNextPrevScene is given -1 here and +1 in onNextClick, and the result is faded in over
        // 3 seconds.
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
