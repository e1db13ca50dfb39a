/*
 * Shows either the On or the Off object by IsOn. Start applies the inspector value, and InitOn or
 * InitOff set it from code.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyToggle : MonoBehaviour {

	public GameObject Off;
	public GameObject On;
	public MyToggleMode Mode;
	public bool IsOn = true;

	void Start () {
		Init();
	}

	void Update () {
	}

	void SetOn() {
		Off.SetActive(false);
		On.SetActive(true);
	}
	void SetOff() {
		Off.SetActive(true);
		On.SetActive(false);
	}

	public void OnClick() {
		// Only Click mode flips the state on a click. Other modes change only through InitOn or
		// InitOff.
		if (Mode == MyToggleMode.Click) {
			IsOn = !IsOn;
			Init();
		}
	}

	void Init() {
		if (IsOn) {
			SetOn();
		}
		else {
			SetOff();
		}
	}
	public void InitOn() {
		IsOn = true;
		Init();
	}
	public void InitOff() {
		IsOn = false;
		Init();
	}

	public bool CanPlaySound() {
		// Click mode always allows the sound. Other modes allow it only while on.
		if (Mode == MyToggleMode.Click) {
			return true;
		}
		else {
			if (IsOn) {
				return true;
			}
			else {
				return false;
			}
		}
	}
}
