using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// First scene: records the full screen size before anything changes the resolution, then opens
/// the main menu.
/// </summary>
public class SplashScreenLoader : MonoBehaviour
{
	// Used when the device does not report its density (Screen.dpi is 0).
	private const float fallbackDpi = 160f;

	public static float screenFullWidth;
	public static float screenFullHeight;
	public static float screenFullDpi;

	void Awake()
	{
		screenFullWidth = Screen.width;
		screenFullHeight = Screen.height;
		screenFullDpi = Screen.dpi > 0f ? Screen.dpi : fallbackDpi;
	}

	void Start()
	{
		SceneManager.LoadScene("MainMenu");
	}
}
