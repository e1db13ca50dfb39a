using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class ButtonSound : MonoBehaviour, IPointerDownHandler {
	private AudioSource source;
	private AudioClip clip;
	private Button btn;
	private Toggle tg;
	private MyToggle mytg;

	void Start() {
		//add an audiosource, and get it
		source = GetComponent<AudioSource>();
		source.playOnAwake = false;
		//get the click sound from database, and set it to the audiosource
		clip = SoundManager.GetInstance().GetAudioClip("tap");
		source.clip = clip;
		source.loop = false;
		//get the button component
		btn = GetComponent<Button>();
		if (btn == null) {
			tg = GetComponent<Toggle>();
			if (tg == null) {
				mytg = GetComponent<MyToggle>();
			}
		}
	}
	void Update() {
	}

	/// <summary>
	/// Only the first component found is checked: Button, then Toggle, then MyToggle; with none of
	/// them, no sound ever plays.
	/// </summary>
	bool CanSound() {
		if (btn != null) {
			if (btn.interactable == true) {
				return true;
			}
			else {
				return false;
			}
		}
		else if (tg != null) {
			if (tg.interactable == true) {
				return true;
			}
			else {
				return false;
			}
		}
		else if (mytg != null) {
			return mytg.CanPlaySound();
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Sound plays on press rather than release, and only when the effect switch is on and the
	/// control is interactable.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) {
		//if the audio switch is on, and the button is interactable, then play the audiosource
		if (SoundManager.GetInstance().isEffectOpen() && CanSound()) {
			source.Play();
		}
	}
}
