using UnityEngine;

public class Aroud : MonoBehaviour {
	private bool around = true;
	public float RotateSpeed = 5f;
	private Transform myTransform;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Yaw grows by RotateSpeed degrees per second, pitch is kept and roll is forced to zero.
		if (around)
			myTransform.localEulerAngles = new Vector3 (myTransform.localEulerAngles.x,myTransform.localEulerAngles.y + RotateSpeed * Time.deltaTime,0);
	}

	public void EnableAround(bool enable)
	{
		around = enable;
	}
}
