using UnityEngine;

/// <summary>
/// A drivable character car. The garage instance of the selected car is the current player.
/// </summary>
public class Car : MonoBehaviour
{
	public static Car currentPlayer;

	/// <summary>
	/// The prefab's name, which is also the key for the car's saved progress.
	/// </summary>
	public string carPrefabName;

	/// <summary>
	/// Speed in m/s that counts as full speed for CurrentSpeedNormalised.
	/// </summary>
	public float topSpeed = 40f;

	/// <summary>
	/// The race's result, written by the race: the milestone count reached (for a boss race, its
	/// seconds).
	/// </summary>
	public float milestoneScore;

	private Vector3 lastPosition;
	private float currentSpeed;

	void OnEnable()
	{
		// Starts measuring from where the car is now, so a moved or respawned car does not
		// report a jump as speed.
		lastPosition = transform.position;
		currentSpeed = 0f;
	}

	void Update()
	{
		Vector3 position = transform.position;
		if (Time.deltaTime > 0f)
		{
			Vector3 moved = position - lastPosition;
			currentSpeed = Mathf.Sqrt(moved.x * moved.x + moved.y * moved.y + moved.z * moved.z) / Time.deltaTime;
		}
		lastPosition = position;
	}

	/// <summary>
	/// Speed in m/s over the last frame.
	/// </summary>
	public float CurrentSpeed()
	{
		return currentSpeed;
	}

	/// <summary>
	/// Speed as a fraction of topSpeed; above 1 when the car goes faster than topSpeed.
	/// </summary>
	public float CurrentSpeedNormalised()
	{
		if (topSpeed <= 0f)
		{
			return 0f;
		}
		return CurrentSpeed() / topSpeed;
	}

	/// <summary>
	/// Counts the current level's star targets that milestoneScore reaches. Every level's targets
	/// rise from one star to three, boss races' seconds too.
	/// </summary>
	public int StarsEarned()
	{
		LevelInfo level = Global.CurrentLevelInfo;
		if (level == null)
		{
			return 0;
		}

		int[] targets = { level.target1Star, level.target2Star, level.target3Star };
		int stars = 0;
		for (int i = 0; i < targets.Length; i++)
		{
			if (milestoneScore >= targets[i])
			{
				stars++;
			}
		}
		return stars;
	}

	/// <summary>
	/// Plays the car's idle fidget animation now.
	/// </summary>
	public void ForceFidget()
	{
		Animator animator = GetComponentInChildren<Animator>(true);
		if (animator != null)
		{
			animator.SetTrigger("Fidget");
		}
	}
}
