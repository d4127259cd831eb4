using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fuel pop-up above the race loading screen, showing the fuel the level costs.
/// </summary>
public class FuelDoober : MonoBehaviour
{
	public static FuelDoober instance;

	public GameObject doober;
	public Text fuelCostText;

	void Awake()
	{
		instance = this;
	}

	public void ShowDoober()
	{
		if (fuelCostText != null)
		{
			fuelCostText.text = "-" + Global.CurrentLevelInfo.fuelCost;
		}

		doober.SetActive(true);
		Animator animator = doober.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("Show");
		}
	}
}
