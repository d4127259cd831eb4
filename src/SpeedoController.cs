/*
 * Runs the race-mode speedometer. Each frame it reads the player car's normalised speed and eases
 * the needle toward a matching angle. It adds jitter above a quarter of top speed and tints the
 * text near the top. A timer rewrites the number about every 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedoController : MonoBehaviour {

	[Header("Objects")]
	public Transform needleParent;
	public Text txtSpeed;
	public Text txtMeasureType;

	[Header("Variables")]
	public float maxRotation = 180f;
	public float changeSpeed = 10f;
	public float needleShake = 5f;

	float targetRotation;
	float rotation;
	float nSpeed;

	float refreshTimer;
	float refreshTime = 0.2f;

	void Start() {
		gameObject.SetActive(Global.CurrentLevelInfo.gameMode == GameMode.Race);
	}

	// Update is called once per frame
	void Update() {
		if(Global.CurrentLevelInfo.gameMode != GameMode.Race) {
			return;
		}
		nSpeed = Car.currentPlayer.CurrentSpeedNormalised();
		SetSpeedo();

		if (nSpeed > 0.25f)
			ApplyShake();
		needleParent.rotation = Quaternion.Euler(0, -180, rotation);

		if (nSpeed >= 0.992f) {
			txtSpeed.color = Color.cyan;
		} else {
			txtSpeed.color = Color.white;
		}

		if(refreshTimer > refreshTime) {
			RefreshSpeedText();
			refreshTimer = 0;
		}
		else {
			refreshTimer += Time.deltaTime;
		}
	}

	void RefreshSpeedText() {
		bool isMetric = LocManager.Instance.CurrentLanguage != LocManager.Languages.English;
		if (isMetric) {
			// Times 18/5 (3.6) turns metres per second into km/h, so 20 m/s shows 72. Every
			// language except English uses this branch.
			txtSpeed.text = ((int)(Car.currentPlayer.CurrentSpeed() * 18 / 5)).ToString();
		}
		else {
			// Dividing by 0.44704 gives mph, so 20 m/s is 44.7, which shows as 44.
			txtSpeed.text = ((int)(Car.currentPlayer.CurrentSpeed() / 0.44704f)).ToString();
		}
	}

	void SetSpeedo() {
		// With maxRotation 180, a speed of 0.5 gives 90 degrees. Speed above 1 adds more, so 1.2
		// gives 216.
		targetRotation = Mathf.Lerp(0, maxRotation, Mathf.Clamp(nSpeed, 0, 1));
		if (nSpeed > 1)
			targetRotation += Mathf.Lerp(0, maxRotation, nSpeed - 1);
		// The needle turns at most changeSpeed degrees per frame.
		rotation = Mathf.MoveTowards(rotation, targetRotation, changeSpeed);
	}

	void ApplyShake() {
		rotation = Mathf.MoveTowards(rotation, rotation + Random.Range(-needleShake, needleShake), 1);
	}
}
