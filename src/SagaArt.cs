/*
 * While enabled, this switches the shared UI camera to perspective at a fixed field of view, and
 * each frame sets this object's local z from its parent RectTransform's bottom offset, so moving
 * the parent moves the art nearer or farther.
 */
using UnityEngine;

public class SagaArt : MonoBehaviour
{
    RectTransform parentTrans;
    Vector3 defaultPos;
	public float zOffset;

    bool isSuperWide;

    public float movementMultiplier = 1.1f;
    public float cameraFOV = 15f;
    float superWideAspectZOffset = 1000f;

    // Use this for initialization
    void Start ()
	{
        parentTrans = transform.parent.GetComponent<RectTransform>();
        defaultPos = transform.position;
    }
    void OnEnable()
    {
        float screenAspectRatio = (float)Screen.height / (float)Screen.width;
        // Height over width, so a 2400x1080 portrait screen gives 2.22 and uses the fixed 1000
        // offset instead of zOffset.
        isSuperWide = screenAspectRatio > 1.8f; // they made up something between 16:9 (1.77) and 22:9 (2.4)
		
        MenuLogic.instance.uiCam.orthographic = false;
    }

    void OnDisable()
    {
        // Restores the orthographic projection that OnEnable turned off.
        MenuLogic.instance.uiCam.orthographic = true;
    }

    void Update ()
	{
        Vector3 lp = transform.localPosition;
        if (isSuperWide)
        {
            lp.z = parentTrans.offsetMin.y * movementMultiplier + superWideAspectZOffset;
        }
        else
        {
            // Added movementMultiplier into calc so the z-offset matches the player's finger movement.
            lp.z = parentTrans.offsetMin.y * movementMultiplier + zOffset;
        }
        transform.localPosition = lp;

        if (MenuLogic.instance.uiCam.fieldOfView != cameraFOV)
            MenuLogic.instance.uiCam.fieldOfView = cameraFOV;
    }
}
