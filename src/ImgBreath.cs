/*
 * Pulses the scale between about 0.9 and 1.1 each frame. It grows all three axes equally but
 * checks only x.
 */
using UnityEngine;
using DG.Tweening;

public class ImgBreath : MonoBehaviour {
	private Transform myTransform;
	private float counter = 0;
	private float flag = 1;

	void Start () {
		myTransform = transform;
	}

	void Update () {
		// Each 0.2 swing takes about 0.2 / 0.071 ≈ 2.8 seconds.
		float step = 0.071f * Time.deltaTime;
		if (flag == 1) {
			if (myTransform.localScale.x >= 1.1f) {
				flag = -1;
			}
		}
		else {
			if (myTransform.localScale.x <= 0.9f) {
				flag = 1;
			}
		}
		myTransform.localScale += new Vector3(step, step, step) * flag;
	}
}
