/*
 * Shifts and scales a UI element on very tall screens, and tells whether a screen point falls
 * inside trimmed margins. Each instance saves its original transform on Awake and applies offsets.
 * The first SetUIOffsets call sets shared static aspect and orientation state. A master instance
 * decides whether orientation can swap and later rewrites the shared landscape flag. Every
 * instance then restores and reapplies its offsets when that flag differs from its own copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class iPhoneXCompliance : MonoBehaviour {
	private Transform trans;
	private RectTransform rectTrans;

	private bool localIsLandscape = false;

	private Vector3 origPos;
	private Vector3 origScale;
	private Vector2 origAnchoredPos;

	// small default margin on all sides, in screen percentages
	const float safeMarginTopBottom = 0.04f;
	const float safeMarginLeftRight = 0.036f;

	[Header("General")]
	public bool isMaster = false;
	public bool updateEveryFrame = false;
	public bool modifyInLandscape = false;
	public bool modifyInPortrait = true;
	/// <summary>
	/// Set once when the longer side divided by the shorter exceeds 1.8. For 1125 by 2436 the ratio
	/// is about 2.17, so it is set. For 1080 by 1920 it is 1.78, so it stays false.
	/// </summary>
	public static bool iPhoneX;

	[Header("Adjustments - Common")]
	public float relativeVerticalOffset = -80;

	[Header("Adjustments - Portrait")]
	public Vector3 portraitPositionOffset = Vector3.zero;
	public Vector3 portraitScaleMult = Vector3.one;

	[Header("Adjustments - Landscape")]
	public Vector3 landscapePositionOffset = Vector3.zero;
	public Vector3 landscapeScaleMult = Vector3.one;

	public static bool isLandscape = false;

	/// <summary>
	/// Only a master writes this, in Awake. While it is false and updateEveryFrame is off,
	/// LateUpdate disables the component.
	/// </summary>
	static bool orientationCanSwap = false;

	static float screenWidth;
	static float screenHeight;
	static float oneOverScreenWidth;
	static float oneOverScreenHeight;

	void Awake() {
		if (isMaster)
			orientationCanSwap = (Screen.orientation == ScreenOrientation.AutoRotation);

		trans = transform;
		rectTrans = GetComponent<RectTransform>();

		origPos = trans.localPosition;
		origScale = trans.localScale;

		if (rectTrans)
			origAnchoredPos = rectTrans.localPosition;

		// The first instance to reach this call, anywhere, fixes the static aspect flag and
		// orientation for all of them.
		SetUIOffsets(Screen.width, Screen.height);
	}

	void LateUpdate() {
		// An instance that needs neither per-frame updates nor orientation tracking turns itself
		// off on its first LateUpdate.
		if (!updateEveryFrame && !orientationCanSwap) {
			enabled = false;
			return;
		}

		// Without updateEveryFrame the screen is checked on every 45th frame, about 0.75 s at 60
		// fps.
		if (updateEveryFrame || Time.frameCount % 45 == 0) {
			screenWidth = Screen.width;
			screenHeight = Screen.height;

			// Only the master recomputes isLandscape from the screen size; other instances react
			// to the value it writes.
			if (isMaster)
				isLandscape = (screenWidth > screenHeight);

			// localIsLandscape starts false, so an instance already in landscape restores and
			// reapplies its offsets at the first check, even without a rotation.
			if (localIsLandscape != isLandscape) {
				localIsLandscape = isLandscape;

				// Restoring the originals first keeps offsets from stacking across orientation
				// changes.
				trans.localPosition = origPos;
				trans.localScale = origScale;

				if (rectTrans)
					rectTrans.localPosition = origAnchoredPos;

				SetUIOffsets(screenWidth, screenHeight);
			}
		}
	}

	public static bool initComplete = false;

	public void SetUIOffsets(float _screenWidth, float _screenHeight) {
		// initComplete is static, so only the first call anywhere measures the aspect ratio. Later
		// instances reuse that result.
		if (!initComplete) {
			float dimensionsRatio = 1;
			if (_screenWidth > _screenHeight) {
				dimensionsRatio = _screenWidth / _screenHeight;
				isLandscape = true;
			}
			else {
				dimensionsRatio = _screenHeight / _screenWidth;
				isLandscape = false;
			}
			if (dimensionsRatio > 1.8f) {
				iPhoneX = true;
			}
			initComplete = true;
		}

		// Reciprocals are cached so IsPosInSafeZone can multiply instead of divide.
		oneOverScreenWidth = 1f / _screenWidth;
		oneOverScreenHeight = 1f / _screenHeight;
		
		if (iPhoneX) {
			// Landscape changes need both the landscape flag and modifyInLandscape. Otherwise the
			// portrait settings apply whenever modifyInPortrait is set, even in landscape.
			if (modifyInLandscape && isLandscape) {
				trans.localPosition = origPos + landscapePositionOffset;
				trans.localScale = new Vector3(origScale.x * landscapeScaleMult.x, origScale.y * landscapeScaleMult.y, origScale.z * landscapeScaleMult.z);

				// In landscape relativeVerticalOffset moves the rect along x; the portrait branch
				// below moves it along y.
				if (rectTrans)
					rectTrans.localPosition = origAnchoredPos + new Vector2(relativeVerticalOffset, 0);
			}
			else if (modifyInPortrait) {
				trans.localPosition = origPos + portraitPositionOffset;
				trans.localScale = new Vector3(origScale.x * portraitScaleMult.x, origScale.y * portraitScaleMult.y, origScale.z * portraitScaleMult.z);

				if (rectTrans)
					rectTrans.localPosition = origAnchoredPos + new Vector2(0, relativeVerticalOffset);
			}
		}
	}

	public static bool IsPosInSafeZone(Vector3 _screenPos) {
		// On screens that are not tall, every point counts as inside.
		if (!iPhoneX)
			return true;

		// Turns the position into a 0 to 1 fraction. At width 1000, an x of 30 gives 0.03, which
		// is inside the 0.04 margin, so the point is rejected in landscape.
		float percX = _screenPos.x * oneOverScreenWidth;
		float percY = _screenPos.y * oneOverScreenHeight;

		if (isLandscape) {
			// In landscape the top/bottom margin bounds x and the left/right margin bounds y, the
			// reverse of portrait.
			return percX > safeMarginTopBottom && percX < (1 - safeMarginTopBottom) && percY > safeMarginLeftRight && percY < (1 - safeMarginLeftRight);
		}
		else {
			return percX > safeMarginLeftRight && percX < (1 - safeMarginLeftRight) && percY > safeMarginTopBottom && percY < (1 - safeMarginTopBottom);
		}
	}
}
