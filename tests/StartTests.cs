/*
 * xUnit tests that drive Unity scenes through the Play helper: Play.Start loads a scene and runs a
 * script of wait and click steps, Play.Do continues that run, and the asserts then read
 * Play.Output, PlayerPrefs, alpha values and transforms. They cover splash language choice, menu
 * navigation and language switching, button pulses, sound playback, scene wrapping, config
 * loading, user data, canvas mapping and Cache lookups. Tests share state through PlayerPrefs, the
 * static Config.cfgName and the static ran flag, so tests that change the culture or cfgName set
 * them back.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Runs the Splash scene for 4.5 seconds under the given UI culture, then checks what every
	/// language has in common: Mainmenu loaded, no Fader left, an interstitial call, autoplay 0 and
	/// adCounter 1. The -1 defaults tell a missing key apart from a stored 0.
	/// </summary>
	static void Splash(string culture)
	{
		CultureInfo ui = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try {
			Play.Start("Splash", "wait 4.5");
		} finally {
			// Restored in finally, so even if Play.Start throws, later tests run under the
			// original culture.
			CultureInfo.CurrentUICulture = ui;
		}
		Assert.Contains("scene Mainmenu", Play.Output);
		Assert.DoesNotContain("Fader", Play.Output + string.Join(",", Engine.All()));
		Assert.Equal(0, PlayerPrefs.GetInt("autoplay", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("adCounter", -1));
		Assert.Contains("call showInterstitial", Play.Output);
		Play.NoUncaught();
	}

	[Fact]
	public void SplashInRussianOpensTheRussianMenu()
	{
		Splash("ru-RU");
		Assert.Equal("ru", PlayerPrefs.GetString("lang", null));
		Assert.Equal(0, PlayerPrefs.GetInt("disableLangSwitch", -1));
		Assert.Equal(1, Play.Alpha("title_ru"));
		Assert.Equal(0, Play.Alpha("title"));
	}

	[Fact]
	public void SplashInAnUnknownLanguageFallsBackToEnglish()
	{
		// An empty name is the invariant culture, which has no menu of its own: the tests expect
		// English, the language switch disabled and all six items enabled.
		Splash("");
		Assert.Equal("en", PlayerPrefs.GetString("lang", null));
		Assert.Equal(1, PlayerPrefs.GetInt("disableLangSwitch", -1));
		Assert.Equal(1, Play.Alpha("title"));
		Assert.Equal(0, Play.Alpha("title_ru"));
		for (int i = 1; i <= 6; i++) {
			Assert.True(Play.Flag("item" + i, "enable"));
		}
	}

	[Fact]
	public void LanguageButtonReloadsTheMenuInItsLanguage()
	{
		Play.Start("Mainmenu", "wait 0.1", "click onLangChangeClick lang_ru", "wait 2");
		// One load at startup plus one reload from the language click gives two.
		Assert.Equal(2, Play.Count("scene Mainmenu"));
		Assert.DoesNotContain("couldn't be loaded", Play.Output);
		Assert.Equal(1, Play.Alpha("title_ru"));
		// Switching back and forth checks that every reload shows the title of the newly chosen
		// language, not just the first switch.
		Play.Do("click onLangChangeClick lang_en", "wait 2");
		Assert.Equal("en", PlayerPrefs.GetString("lang", null));
		Assert.Equal(1, Play.Alpha("title"));
		Play.Do("click onLangChangeClick lang_ru", "wait 2");
		Assert.Equal(1, Play.Alpha("title_ru"));
		Assert.Equal(0, Play.Alpha("title"));
	}

	[Fact]
	public void MenuItemsOpenTheirScenes()
	{
		string[] scenes = { "Dog", "Gryadka", "Inkubator", "Inkubator1", "Mices", "Korm" };
		for (int i = 0; i < scenes.Length; i++) {
			Play.Start("Mainmenu", "wait 0.1", "click onItemsClick item" + (i + 1), "wait 1");
			Assert.Contains("scene " + scenes[i], Play.Output);
			Assert.Equal(scenes[i], UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void ButtonEffectPulsesTheButton()
	{
		Play.Start("Mainmenu", "wait 0.1", "click PlayButtonEffect item2", "wait 0.2");
		// Sampled at 0.2 s, near the peak of the pulse; 0.3 s later the scale must be back at
		// exactly 1.
		Assert.InRange(Play.Obj("item2").transform.localScale.x, 1.09f, 1.1f);
		Play.Do("wait 0.3");
		Assert.Equal(1f, Play.Obj("item2").transform.localScale.x);
	}

	[Fact]
	public void PlayAudioFileReadsNameVolumeAndDelay()
	{
		Play.Start("Mainmenu", "wait 0.1");
		Mainmenu menu = Play.Obj("Main Camera").GetComponent<Mainmenu>();
		// An unknown clip and an empty name both return 0. For "Dog/puppy:0.3#18000" the part
		// after the colon becomes the volume 0.3, and the call is expected to return 0.5.
		Assert.Equal(0f, menu.PlayAudioFile("Dog/nosuch"));
		Play.InRussian(() => Assert.Equal(0.5f, menu.PlayAudioFile("Dog/puppy:0.3#18000")));
		Assert.Equal("puppy", menu.audio.clip.name);
		Assert.Equal(0.3f, menu.audio.volume);
		Assert.Equal(0f, menu.PlayAudioFile(string.Empty));

		// A sounds_vol entry of 0 for mouthpop overrides the 0.8 passed in, and the change is
		// logged as "corrected vol:0".
		menu.cfg = new JSONObject("{\"sounds_vol\": {\"mouthpop\": 0}}", -2, false, false);
		menu.PlayAudioFile("mouthpop", 0.8f);
		Assert.Equal("mouthpop", menu.audio.clip.name);
		Assert.Equal(0f, menu.audio.volume);
		Assert.Contains("corrected vol:0", Play.Output);
	}

	/// <summary>
	/// Set by After, so the test can tell when PlaySoundList starts the coroutine it was given.
	/// </summary>
	static bool ran;

	static IEnumerator After()
	{
		ran = true;
		yield break;
	}

	[Fact]
	public void PlaySoundListPlaysEachThenStartsTheCoroutine()
	{
		Play.Start("Mainmenu", "wait 0.1");
		Mainmenu menu = Play.Obj("Main Camera").GetComponent<Mainmenu>();
		ran = false;
		// Three entries with a 0.2 delay: mouthpop plays at once and is still the clip at 0.8 s,
		// kid-giggling at volume 0.5 by 1.1 s, and After runs only after a further 0.6 s.
		menu.StartCoroutine(menu.PlaySoundList(new ArrayList { "mouthpop", "", "kid-giggling:0.5" }, 0.2f, After()));
		Assert.Equal("mouthpop", menu.audio.clip.name);
		Play.Do("wait 0.8");
		Assert.Equal("mouthpop", menu.audio.clip.name);
		Play.InRussian(() => Play.Do("wait 0.3"));
		Assert.Equal("kid-giggling", menu.audio.clip.name);
		Assert.Equal(0.5f, menu.audio.volume);
		Assert.False(ran);
		Play.Do("wait 0.6");
		Assert.True(ran);
	}

	[Fact]
	public void NextAndPreviousScenesWrapAround()
	{
		Play.Start("Mainmenu");
		Mainmenu menu = Play.Obj("Main Camera").GetComponent<Mainmenu>();
		// The order wraps: before Dog comes Korm, after Korm comes Dog. Mainmenu is not in the
		// order and gives an empty string.
		Assert.Equal("Korm", menu.getNextPrevScene("Dog", -1));
		Assert.Equal("Dog", menu.getNextPrevScene("Korm", 1));
		Assert.Equal("Inkubator1", menu.getNextPrevScene("Inkubator", 1));
		Assert.Equal(string.Empty, menu.getNextPrevScene("Mainmenu", 1));
	}

	[Fact]
	public void ConfigLoadsTheNamedResource()
	{
		// The config resource has no langs entry, while JSON/Splash maps Russian to ru. cfgName is
		// set back to config at the end for later tests.
		Config.cfgName = "config";
		Config.load();
		Assert.Null(Config.getJSON("langs"));
		Config.cfgName = "JSON/Splash";
		Config.load();
		Assert.Equal("ru", Config.getJSON("langs").GetField("Russian").str);
		Config.cfgName = "config";
	}

	[Fact]
	public void EachObjectKeepsItsOwnUserData()
	{
		Play.Start("Mainmenu");
		GameObject a = Play.Obj("item1"), b = Play.Obj("item2");
		// Data that was never set reads as empty, while lang_ru already carries ru from the scene.
		Assert.Equal(string.Empty, a.getUserData());
		a.setUserData("a");
		b.setUserData("b");
		Assert.Equal("a", a.getUserData());
		Assert.Equal("b", b.getUserData());
		Assert.Equal("ru", Play.Obj("lang_ru").getUserData());
	}

	[Fact]
	public void WorldToCanvasMapsWorldPointsToCanvasUnits()
	{
		Play.Start("Dog");
		Canvas canvas = Play.Obj("Canvas").GetComponent<Canvas>();
		Assert.Equal(new Vector2(0, 0), canvas.WorldToCanvas(new Vector3(0, 0, 0)));
		// Both axes give 72 canvas units per world unit: -80/9 × 72 = -640 and 5 × 72 = 360,
		// compared to 3 decimals.
		Vector2 corner = canvas.WorldToCanvas(new Vector3(-80f / 9, 5, 0));
		Assert.Equal(-640f, corner.x, 3);
		Assert.Equal(360f, corner.y, 3);
	}

	[Fact]
	public void CacheFindsObjectsChildrenAndComponentsUntilCleared()
	{
		Play.Start("Mices");
		GameObject plate = Cache.Get("plate");
		Assert.Same(Play.Obj("plate"), plate);
		Assert.Same(Play.Obj("dimok"), Cache.Get(plate, "dimok"));
		Assert.Same(Play.Obj("dimok").GetComponent<Animator>(), Cache.GetComponent(plate, "dimok", "Animator"));
		Assert.Same(Play.Obj("lapa").GetComponent<Image>(), Cache.GetImage("lapa"));
		Assert.Same(Play.Obj("dialog").GetComponent<Animator>(), Cache.GetComponent("dialog", "Animator"));
		Assert.Same(Play.Obj("dialog").GetComponent<Image>(), Cache.GetImage("dialog"));

		// Objects that share a name each keep their own children.
		GameObject mouse1 = Play.Obj("mouse1"), mouse2 = Play.Obj("mouse2");
		// Once both mice share a name, each lookup must still return that object's own glaza, so
		// child lookups depend on the object and not only on its name.
		mouse2.name = "mouse1";
		Assert.Same(mouse1.transform.Find("glaza").GetComponent<Animator>(), Cache.GetComponent(mouse1, "glaza", "Animator"));
		Assert.Same(mouse2.transform.Find("glaza").GetComponent<Animator>(), Cache.GetComponent(mouse2, "glaza", "Animator"));
		// The renamed plate is still returned from the cache until Clear. After Clear, nothing
		// named plate exists and the lookup gives null.
		plate.name = "tarelka";
		Assert.Same(plate, Cache.Get("plate"));
		Cache.Clear();
		Assert.Null(Cache.Get("plate"));
	}
}
