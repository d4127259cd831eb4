using UnityEngine;

/// <summary>
/// Tracks which garage view is in use and moves the garage camera to its anchor: the upgrade
/// screen view wins over the pre-race view, and with neither the camera sits at the garage anchor.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public Transform garageCamera;
	public Transform garageAnchor;
	public Transform preraceAnchor;
	public Transform upgradeScreenAnchor;

	private bool preraceMode;
	private bool upgradeScreenMode;

	void Awake()
	{
		instance = this;
	}

	public void SetPreraceMode(bool state)
	{
		preraceMode = state;
		MoveCamera();
	}

	public void SetUpgradeScreenMode(bool state)
	{
		upgradeScreenMode = state;
		MoveCamera();
	}

	void MoveCamera()
	{
		Transform anchor = garageAnchor;
		if (upgradeScreenMode && upgradeScreenAnchor != null)
		{
			anchor = upgradeScreenAnchor;
		}
		else if (preraceMode && preraceAnchor != null)
		{
			anchor = preraceAnchor;
		}

		if (garageCamera == null || anchor == null)
		{
			return;
		}
		garageCamera.position = anchor.position;
		garageCamera.rotation = anchor.rotation;
	}
}
