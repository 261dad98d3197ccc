/*
 * Builds each scene from code: Register maps each scene name to a builder, and Engine runs that
 * builder after the previous scene's objects are destroyed. A builder first calls Canvas, which
 * stores the canvas that Img parents to by default, and then makes Images at canvas-local
 * positions. Camera<T> comes last, so every object already exists when the scene script's Awake
 * runs; fields set on the script after it returns appear only from Start on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build's scene list: each scene is built with the objects its scripts and configs name, at
/// canvas places where the game makes sense. The bottom 90 units are the banner strip.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by each Canvas call and read by every Img without a parent, so a builder must call
	/// Canvas before its first Img.
	/// </summary>
	static Transform canvas;

	public static void Register()
	{
		Engine.AddScene("Splash", () => Camera<Splash>());
		Engine.AddScene("Mainmenu", Mainmenu);
		Engine.AddScene("Dog", Dog);
		Engine.AddScene("Gryadka", Gryadka);
		Engine.AddScene("Inkubator", Inkubator);
		Engine.AddScene("Inkubator1", Inkubator1);
		Engine.AddScene("Mices", Mices);
		Engine.AddScene("Korm", () => Korm<Korm>());
		Engine.AddScene("Dialog", () => Korm<Dialog>());
	}

	// Main Camera with its AudioSource, the scene script and the script's particles.
	static T Camera<T>() where T : MySceneScript, new()
	{
		GameObject cam = new GameObject("Main Camera");
		// The tag makes this Camera.main, which maps positions to the screen; the name is what the
		// player's click command looks up.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		GameObject ps = new GameObject("ps");
		ps.transform.SetParent(cam.transform);
		T script = cam.AddComponent<T>();
		// ps is assigned after AddComponent has already run the script's Awake, so Awake still
		// sees it unset.
		script.ps = ps.AddComponent<ParticleSystem>();
		return script;
	}

	// The Canvas, and the closing dialog resting off screen.
	static void Canvas()
	{
		GameObject c = new GameObject("Canvas");
		c.AddComponent<Canvas>();
		canvas = c.transform;
		((RectTransform)canvas).sizeDelta = new Vector2(1280, 720);
		// 720 canvas units become 10 world units, the camera's full height: canvas y 360 lands on
		// world 5, the top edge, and x 640 on about 8.89, the right edge.
		canvas.localScale = new Vector3(10f / 720, 10f / 720, 10f / 720);
		// Centred 720 above the middle, the 400-high dialog spans 520 to 920, wholly above the top
		// edge at 360.
		Img("dialog", 0, 720, 600, 400, 1).AddComponent<Animator>();
	}

	static GameObject Img(string name, float x, float y, float w, float h, float alpha, GameObject parent = null)
	{
		GameObject o = new GameObject(name);
		o.transform.SetParent(parent != null ? parent.transform : canvas);
		// Set after SetParent, which keeps the world position, so the values given end up local to
		// the new parent.
		o.transform.localPosition = new Vector3(x, y, 0);
		((RectTransform)o.transform).sizeDelta = new Vector2(w, h);
		o.AddComponent<Image>().color = new Color(1, 1, 1, alpha);
		return o;
	}

	static void Indicators()
	{
		Img("ind_src", 0, 0, 60, 60, 0);
		Img("ind_targ", 0, 0, 60, 60, 0);
	}

	static void Mainmenu()
	{
		Canvas();
		Img("title", 0, 260, 600, 120, 1);
		Img("title_ru", 0, 260, 600, 120, 0);
		for (int i = 1; i <= 6; i++) {
			// Two rows of three: items 1 to 3 at x -400, 0 and 400 with y 60; items 4 to 6 at the
			// same x with y -160.
			Img("item" + i, -400 + 400 * ((i - 1) % 3), (i <= 3) ? 60 : -160, 250, 180, 1).AddComponent<Animator>();
		}
		Img("lang_en", 460, 300, 80, 60, 1).AddComponent<UserData>().data = "en";
		Img("lang_ru", 560, 300, 80, 60, 1).AddComponent<UserData>().data = "ru";
		Camera<Mainmenu>();
	}

	static void Dog()
	{
		Canvas();
		GameObject head = Img("head", 0, 100, 200, 200, 1);
		head.AddComponent<AudioSource>();
		head.AddComponent<DogHead>();
		Img("sheya", -60, 20, 100, 60, 1);
		Img("spina", 150, 40, 120, 80, 1);
		// An Image with alpha 0 is invisible but still hit by EventSystem.RaycastAll, which checks
		// only that an Image is present.
		Img("kakashka", 250, -150, 80, 60, 0);
		Img("musor", 500, -80, 120, 140, 1);
		Img("miska", -250, -180, 120, 60, 1);
		Img("osheynik", -520, 220, 100, 100, 0);
		Img("sovok", -520, 60, 100, 100, 0);
		Img("kost", -520, -100, 100, 100, 0);
		Img("shpric", -350, 220, 100, 100, 0);
		Indicators();
		Camera<Dog>();
	}

	static void Gryadka()
	{
		Canvas();
		Img("lopata", -520, 150, 100, 140, 1);
		Img("paket", -280, 160, 100, 140, 0);
		Img("nognicy", -520, -20, 100, 100, 0);
		Img("semena", -520, 150, 100, 100, 0);
		// The inner Img runs first, so leika exists and becomes voda's parent; voda sits at its
		// centre.
		Img("voda", 0, 0, 60, 60, 0, Img("leika", -500, 0, 120, 100, 0));
		for (int i = 1; i <= 3; i++) {
			Img("semechko", 0, 0, 30, 30, 0, Img("lunka" + i, -300 + 150 * i, -150, 100, 60, 0));
			GameObject m = Img("morkov" + i, -300 + 150 * i, -110, 80, 120, 0);
			// Scaled to a quarter; img and svet inherit that through lossyScale, which positions
			// and raycasts use.
			m.transform.localScale = new Vector3(0.25f, 0.25f, 1);
			Img("img", 0, 0, 80, 120, 0, m);
			Img("svet", 0, 0, 90, 130, 0, m);
		}
		Img("morkov0", 0, 20, 200, 60, 1, Img("korzina", 450, 0, 220, 150, 1));
		Indicators();
		Camera<Gryadka>();
	}

	// Korm and the Dialog script share these objects and JSON/Korm.
	static void Korm<T>() where T : MySceneScript, new()
	{
		Canvas();
		Img("vily", -520, 150, 100, 140, 0);
		Img("seno", -300, 150, 120, 80, 1);
		Img("cow", 350, 150, 250, 200, 1).AddComponent<AudioSource>();
		Img("meshok", -520, -40, 100, 120, 0);
		Img("kormushka", 305, -135, 160, 60, 1);
		Img("vedro", -520, -170, 100, 100, 0);
		Img("poilka", -270, 5, 160, 60, 1);
		foreach (string n in new[] { "kurica1", "kurica2", "utka1", "utka2" }) {
			bool duck = n.StartsWith("utka");
			// kurica1 at (200, -60), kurica2 at (440, -60), utka1 at (-420, 90), utka2 at (-180,
			// 90).
			Img(n, (duck ? -420 : 200) + (n.EndsWith("2") ? 240 : 0), duck ? 90 : -60, 100, 100, 1).AddComponent<Animator>();
		}
		Indicators();
		Camera<T>();
	}

	static void Inkubator()
	{
		Canvas();
		for (int i = 1; i <= 3; i++) {
			GameObject hen = Img("kurica" + i, -350 * (2 - i), 170, 160, 160, 1);
			hen.AddComponent<Animator>();
			hen.AddComponent<AudioSource>();
			hen.AddComponent<Kurica>();
		}
		for (int i = 1; i <= 10; i++) {
			Img("egg" + i, -450 + 100 * (i - 1), 320, 40, 50, 0);
		}
		Img("korzina", 0, -200, 220, 120, 1).tag = "DRAGGED";
		GameObject ind = Img("ind", 0, -110, 60, 60, 1);
		Inkubator ink = Camera<Inkubator>();
		ink.ind = ind;
		// ind and audios are set after Awake; the camera ends up with four AudioSources, the one
		// Camera<T> adds and these three.
		ink.audios = new[] { ink.gameObject.AddComponent<AudioSource>(), ink.gameObject.AddComponent<AudioSource>(), ink.gameObject.AddComponent<AudioSource>() };
	}

	static void Inkubator1()
	{
		Canvas();
		for (int i = 1; i <= 2; i++) {
			GameObject lamp = Img("lamp" + i, i == 1 ? -300 : 300, 250, 160, 100, 1);
			Img("svet", 0, -60, 160, 60, 0, lamp);
			Img("ind_src", 0, 0, 60, 60, 1, lamp).AddComponent<Animator>();
		}
		Img("spirt", 0, 150, 20, 1, 1).transform.localScale = new Vector3(1, 0, 1);
		for (int i = 1; i <= 4; i++) {
			GameObject egg = Img("egg" + i, -750 + 300 * i, -50, 120, 150, 1);
			Img("egg_0", 0, 0, 120, 150, 1, egg);
			Img("egg_1", 0, 0, 120, 150, 0, egg);
			Img("glaza", 0, 20, 60, 20, 1, Img("egg_3", 0, 0, 120, 150, 0, egg)).AddComponent<Animator>();
			Img("egg_4", 0, 0, 140, 170, 0, egg);
			Img("ind", 0, 100, 60, 60, 0, egg).AddComponent<Animator>();
			Img("ind_src", 0, 100, 60, 60, 0, egg);
		}
		GameObject pshik = Img("pshik", 0, -200, 100, 120, 0);
		Img("voda", -70, 30, 60, 40, 0, pshik);
		Img("ind_src", 0, 80, 60, 60, 0, pshik);
		Camera<Inkubator1>();
	}

	static void Mices()
	{
		Canvas();
		for (int i = 1; i <= 4; i++) {
			Img("kletka" + i, -750 + 300 * i, 200, 150, 150, 1);
			Img("glaza", 0, 10, 60, 20, 1, Img("mouse" + i, -750 + 300 * i, 200, 100, 60, 0)).AddComponent<Animator>().enabled = false;
		}
		Img("mouse", -500, -200, 100, 60, 1);
		GameObject plate = Img("plate", 380, -190, 200, 80, 1);
		Img("sir", -40, 20, 60, 40, 1, plate);
		Img("sir1", 0, 20, 60, 40, 1, plate);
		Img("sir2", 40, 20, 60, 40, 1, plate);
		Img("dimok", 0, 70, 80, 60, 1, plate).AddComponent<Animator>();
		// 600 high at y -695, lapa spans -995 to -395, wholly below the bottom edge at -360.
		Img("lapa", 0, -695, 150, 600, 1);
		Camera<Mices>();
	}
}
