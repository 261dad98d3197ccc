/*
 * Main menu scene. Start loads its config, asks the ad manager for a banner and an interstitial
 * (logging any exception), starts six sticker animations at random delays and swaps in the ru
 * title when lang is ru. A sticker click maps the last digit of the object's name to a game scene.
 * A language button stores its UserData.data as the lang preference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;


using Calvavan;

public class Mainmenu : MySceneScript
{
    // Use this for initialization
    void Start()
    {
        cfgName = "JSON/Mainmenu";
        base.Start();

        Debug.Log("show ads (Splash.Instance:" + Splash.Instance + ")");
        try
        {
            Splash.Instance.adm.showBannerForScene(SceneManager.GetActiveScene().name);
            Splash.Instance.adm.showInterstitial();
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception: " + e.Message);
        }

        // Stickers item1 to item6 each wait their own random 0.1 to 2 s before enabling, so they
        // don't start in step.
        for(int i = 1; i <= 6; i++)
            StartCoroutine(startStickerAnim(i));

        if (lang == "ru")
        {
            // Zero-duration fades switch the two titles at once.
            Cache.GetImage("title").DOFade(0, 0);
            Cache.GetImage("title_ru").DOFade(1, 0);
        }

    }


    IEnumerator startStickerAnim(int i)
    {
        Debug.Log("call startStickerAnim");
        Animator an = (Animator)Cache.GetComponent("item" + i, "Animator");
        float tm = Random.Range(0.1f, 2f);
        yield return new WaitForSeconds(tm);
        an.SetBool("enable", true);
    }


    public void OnDestroy()
    {
        Debug.Log("OnDestroy "+GetType().ToString());
        Cache.Clear();
    }

    public void onLogoClick()
    {
        Debug.Log("onLogoClick");
    }
    public void onItemsClick(GameObject o)
    {
        Debug.Log("onItemsClick: "+o.name);
        // Only the name's last character is parsed, so item6 opens Korm; a digit outside 1 to 6
        // leaves scene empty, and a non-digit makes int.Parse throw.
        int i = int.Parse(o.name.Substring(o.name.Length - 1));
        string scene = string.Empty;
        switch (i)
        {
            case 1:
                scene = "Dog";
                break;
            case 2:
                scene = "Gryadka";
                break;
            case 3:
                scene = "Inkubator";
                break;
            case 4:
                scene = "Inkubator1";
                break;
            case 5:
                scene = "Mices";
                break;
            case 6:
                scene = "Korm";
                break;
        }
        Initiate.Fade(scene, Color.black, 6f);
    }

    public void onLangChangeClick(GameObject o)
    {
        Debug.Log("onLangChangeClick: "+ o);
        UserData ud = o.GetComponent<UserData>();
        PlayerPrefs.SetString("lang", ud.data);
        // The language setting is stored, then the menu is reloaded, and its Start shows the title
        // for that language.
        Initiate.Fade("Mainmenu", Color.black, 3f);
    }
}
