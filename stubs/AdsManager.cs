// Stand-in for the game's ad service, which is not rebuilt: it prints what it would show and shows no ads.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public void Init()
	{
		Debug.Log("call Init (ads stand-in: no ads)");
	}

	public void showBannerForScene(string scene)
	{
		Debug.Log("call showBannerForScene " + scene + " (ads stand-in: no banner shown)");
	}

	public void showInterstitial()
	{
		Debug.Log("call showInterstitial (ads stand-in: no interstitial shown)");
	}
}
