using UnityEngine;

public class TitleSplashPFX : MonoBehaviour
{
	[SerializeField]
    GameObject pfx;
	bool prevVisible = true;

	public static bool visible = true;

	// Update is called once per frame
	void Update ()
	{
		// SetActive runs only when the static flag changes, not every frame.
		if (visible != prevVisible)
		{
			prevVisible = visible;
			pfx.SetActive(prevVisible);
		}
	}
}
