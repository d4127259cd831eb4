/*
 * Keeps one child UIToggleButton active. OnEnable re-initialises every child with the default
 * selected. Picking another button deregisters the old one before activating the new one.
 */
using UnityEngine;

public class UIToggleManager : MonoBehaviour {

	UIToggleButton activeButton;

	public UIToggleButton defaultToggleButton;

	UIToggleButton[] toggleButtons;

	public bool showOnAwake = true;

	public void Init () {
		toggleButtons = GetComponentsInChildren<UIToggleButton>();
		activeButton = defaultToggleButton;
		for (int i = 0; i < toggleButtons.Length; i++) {
			toggleButtons[i].Init(this, defaultToggleButton == toggleButtons[i], showOnAwake);
		}
	}

	void OnEnable() {
		Init();
	}

	public void RegisterActiveButton(int _index) {
		// Indices past the end are ignored; a negative index still throws.
		if (_index < toggleButtons.Length) {
			RegisterActiveButton(toggleButtons[_index]);
		}
	}

	public void RegisterActiveButton(UIToggleButton _activeButton) {
		// Picking the current button again does nothing, so its Enable trigger does not replay.
		if (activeButton != _activeButton) {
			if (activeButton) {
				activeButton.DeregisterButton();
			}
			activeButton = _activeButton;
			activeButton.RegisterButtonAsActive();
		}
	}

	void DeregisterActiveButton() {
		// Does nothing when no button is active.
		if (activeButton) {
			activeButton.DeregisterButton();
			activeButton = null;
		}
	}

	public void DeregisterAllButtons(bool _playAnim) {
		for (int i = 0; i < toggleButtons.Length; i++) {
			toggleButtons[i].DeregisterButton();
		}
		activeButton = null;
	}
}
