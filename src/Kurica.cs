/*
 * Drives one hen in the incubator scene. Start loads every sprite of an atlas into a static
 * name-to-sprite map, passes level to the hen's Animator and turns on enableGlaza after a random
 * whole 1 to 5 second wait. onGolovaEnd plays one of two chicken sounds and lays an egg. The egg
 * is an Image built from atlas sprite egg1 and parented to the hen, with an Egg component and an
 * Animator given the same level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Calvavan;


public class Kurica : MySceneScript
{
    
    public Canvas canvas;
    public int level;
    public Object eggPrefab;
    public GameObject egg;
    public int eggCnt;

    public Animator an;

    /// <summary>
    /// Shared by every instance; each Start clears and refills it, so all hens see whichever atlas
    /// was loaded last.
    /// </summary>
    static Dictionary<string, UnityEngine.Sprite> atlas = new Dictionary<string, UnityEngine.Sprite>();

    void Start()
    {
        base.Start();
        loadAtlasSprites("Images/Inkubator/inkubator");
        an = GetComponent<Animator>();
        an.SetInteger("level", level);
        StartCoroutine(startKuricaAnim());
    }

    IEnumerator startKuricaAnim()
    {
        Debug.Log("call startKuricaAnim");
        int tm = Random.Range(1, 6);
        yield return new WaitForSeconds(tm);
        an.SetBool("enableGlaza", true);
    }

    

    // Update is called once per frame
    void Update()
    {
       
    }

    void loadAtlasSprites(string nameAtlas){
		Sprite[] sprArr = Resources.LoadAll<Sprite> (nameAtlas);
		atlas.Clear();
		foreach(Sprite s in sprArr)
		{
            atlas[s.name]=s;
		}
	}
	

	public void OnDestroy()
    {
    }
    public void onGolovaEnd()
    {
        Debug.Log("call onGolovaEnd " + name);
        // The integer Range excludes its upper bound, so this picks 0 or 1.
        int playCnt = Random.Range(0, 2);
        PlayAudioFile("Inkubator/chicken"+playCnt);

        JSONObject eggJson= new JSONObject();
        eggJson.SetField("img", "egg1");
        // With eggCnt at 1 the name is <hen>/egg1 and eggCnt becomes 2, so each egg of one hen
        // gets a distinct name.
        eggJson.SetField("name", name+"/egg" + eggCnt++);
        eggJson.SetField("scale", 1.0f);
        eggJson.SetField("pos", "0,0");
        egg = createImageObject(eggJson);
        egg.transform.SetParent(transform);
        egg.transform.localPosition = new Vector3(0, 52, 0);
        egg.transform.localScale = new Vector3(1, 1, 1);
        egg.transform.localEulerAngles = new Vector3(0, 0);
        egg.AddComponent<Egg>();
        Animator eggAn = egg.AddComponent<Animator>();
        eggAn.runtimeAnimatorController = Resources.Load("Animation/egg/egg") as RuntimeAnimatorController;
        // Index 1 places the egg after the hen's first child, so later siblings draw over it.
        egg.transform.SetSiblingIndex(1);
        eggAn.SetInteger("level", level);
    }

    /// <summary>
    /// Adding Image brings a RectTransform, which is sized to the sprite's texture rect; the JSON
    /// is kept in UserData. A name missing from atlas makes the lookup throw.
    /// </summary>
    GameObject createImageObject(JSONObject json)
    {
        Debug.Log("call createImageObject: "+json.GetField("img").str);
        string nameimg = json.GetField("img").str;
        GameObject go = new GameObject();
        go.name = json.GetField("name")==null?nameimg:json.GetField("name").str;

        Image im = go.AddComponent<Image>();

		im.sprite = atlas[nameimg];

        RectTransform r = go.GetComponent<RectTransform>();
        r.sizeDelta = new Vector2(im.sprite.textureRect.width, im.sprite.textureRect.height);

        UserData ud = go.AddComponent<UserData>();
        ud.json = json;

        return go;
    }


}
