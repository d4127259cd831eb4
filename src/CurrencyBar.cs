using UnityEngine;

/// <summary>
/// The bar showing the player's currencies at the top of the menu.
/// </summary>
public class CurrencyBar : MonoBehaviour
{
	public static CurrencyBar instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows or hides the bar; when animating, its Animator also gets "Show" or "Hide".
	/// </summary>
	public void ShowCurrencyBar(bool state, bool animate)
	{
		if (state)
		{
			gameObject.SetActive(true);
		}

		if (animate)
		{
			Animator animator = GetComponent<Animator>();
			if (animator != null)
			{
				animator.SetTrigger(state ? "Show" : "Hide");
			}
		}

		if (!state)
		{
			gameObject.SetActive(false);
		}
	}
}
