using UnityEngine;

/// <summary>
/// Tracks which garage view is in use: the pre-race view and the upgrade screen view.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public bool preraceMode;
	public bool upgradeScreenMode;

	void Awake()
	{
		instance = this;
	}

	public void SetPreraceMode(bool state)
	{
		preraceMode = state;
	}

	public void SetUpgradeScreenMode(bool state)
	{
		upgradeScreenMode = state;
	}
}
