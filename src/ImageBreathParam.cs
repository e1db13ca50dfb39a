/*
 * Fades the Image's alpha up and down each frame, turning back at 1 and at 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageBreathParam : MonoBehaviour {
	private Transform myTransform;
	private Image self;
	private float counter = 0;
	private float flag = 1;
	public float speed = 0.071f;

	void Start () {
		myTransform = transform;
		self = GetComponent<Image>();
	}

	void Update () {
		// At speed 0.071, one sweep from 0.3 to 1 takes about 0.7 / 0.071 ≈ 10 seconds.
		float step = speed * Time.deltaTime;
		if (flag == 1) {
			// The limit is checked before the step, so alpha can pass it slightly.
			if (self.color.a >= 1) {
				flag = -1;
			}
		}
		else {
			if (self.color.a <= 0.3f) {
				flag = 1;
			}
		}
		self.color = new Color(self.color.r, self.color.g, self.color.b, self.color.a+ step*flag);
	}
}
