using UnityEngine;

/// <summary>
/// One menu screen. A transition that brings the panel in activates its GameObject, one that takes
/// it out deactivates it; either way the panel's Animator, if it has one, gets a trigger named
/// after the transition (for example "FadeIn").
/// </summary>
public class Panel : MonoBehaviour
{
	public enum TransitionType
	{
		FadeIn,
		FadeOut
	}

	public TransitionType defaultOnTransition = TransitionType.FadeIn;
	public TransitionType defaultOffTransition = TransitionType.FadeOut;

	public void Transition(TransitionType transition)
	{
		// The Animator is looked up here rather than in Awake, because a panel that starts
		// inactive has not been awoken when it is first transitioned.
		Animator animator = GetComponent<Animator>();

		if (IsInTransition(transition))
		{
			gameObject.SetActive(true);
			if (animator != null)
			{
				animator.SetTrigger(transition.ToString());
			}
		}
		else
		{
			// The trigger is set while the object is still active, then the panel is hidden.
			if (animator != null)
			{
				animator.SetTrigger(transition.ToString());
			}
			gameObject.SetActive(false);
		}
	}

	static bool IsInTransition(TransitionType transition)
	{
		return transition == TransitionType.FadeIn;
	}
}
