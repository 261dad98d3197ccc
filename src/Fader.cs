using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Made by Initiate.Fade: fades a full-screen fadeColor in at fadeDamp per second, loads fadeScene
/// once opaque, fades out again and destroys itself. It outlives the scene load.
/// </summary>
public class Fader : MonoBehaviour
{
	public bool start;
	public float fadeDamp;
	public string fadeScene;
	public Color fadeColor;
	float alpha;
	bool loaded;

	void Awake()
	{
		Debug.Log("call Awake");
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (!start) {
			return;
		}
		if (!loaded) {
			alpha = Mathf.Min(1f, alpha + fadeDamp * Time.deltaTime);
			if (alpha >= 1f) {
				Debug.Log("call LoadScene " + fadeScene);
				loaded = true;
				SceneManager.LoadScene(fadeScene);
			}
		} else {
			alpha = Mathf.Max(0f, alpha - fadeDamp * Time.deltaTime);
			if (alpha <= 0f) {
				Destroy(gameObject);
			}
		}
	}

	void OnGUI()
	{
		GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
	}
}
