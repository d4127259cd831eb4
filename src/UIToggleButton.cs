/*
 * Works as one tab in a group run by UIToggleManager. It shows or hides its screen object and sets
 * Animator bools and triggers. A click asks the manager to activate it rather than switching on
 * its own.
 */
using UnityEngine;

public class UIToggleButton : MonoBehaviour {

	public Animator anim;
	[SerializeField] GameObject screenGameOject;
	[HideInInspector] public bool toggledOn;
	UIToggleManager toggleManager;

	public void Init(UIToggleManager _toggleManager, bool firstSelected, bool showOnAwake = false) {

		toggleManager = _toggleManager;
		toggledOn = firstSelected;
		anim.SetBool("ToggledOn", toggledOn);
		screenGameOject.SetActive(toggledOn);
		if (showOnAwake) {
			anim.SetTrigger("On");
		}
	}

	public void RegisterButtonAsActive() {
		screenGameOject.SetActive(true);

		toggledOn = true;
		anim.SetBool("ToggledOn", toggledOn);
		anim.SetTrigger("Enable");
	}

	public void DeregisterButton() {
		screenGameOject.SetActive(false);

		toggledOn = false;
		anim.SetBool("ToggledOn", toggledOn);
		anim.SetTrigger("Disable");
	}

	public void Toggle() {
		// A click on the button that is already on returns here, so it never re-registers itself.
		if (toggledOn)
			return;
		toggleManager.RegisterActiveButton(this);
	}
}
