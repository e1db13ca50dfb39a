/*
 * Moves the attached camera: in Mode 1 it eases toward Target plus offset; in other modes it
 * either turns to face LookTarget or eases toward LookTarget plus offset. In Mode 2 while looking,
 * Update runs a slow-motion dip in Time.timeScale that ends by switching from looking to
 * following.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
	
	public Transform Target{ get; set;}
	public Transform LookTarget{ get; set;}
	private Transform myTransform;
	private Vector3 originPos;
	public Vector3 offset;
	public Vector3 min;
	public Vector3 max;
	private bool follow;
	private bool look;
	public int Mode{ get; set;}
	public float smoothing = 5f;
	/// <summary>
	/// Direction of the timeScale ramp: -1 lowers it, then 1 raises it once the floor is reached.
	/// </summary>
	private float flag = -1;
	public void Awake()
	{
		
	}
	// Use this for initialization
	void Start () {
		Mode = 1;
		myTransform = transform;
		originPos = myTransform.position;
	}
	
	void OnEnable () {
		
	}
	
	public void OnDestroy()
	{
		
	}
	// Update is called once per frame
	void Update(){
		if (Mode == 2 && look) {
			if(Time.timeScale < 1.0f){
				// Starting below 1, timeScale falls until it is clamped at 0.005, then rises; at
				// 0.9 it stops and the camera switches to following LookTarget.
				Time.timeScale += flag * Time.deltaTime * 3;
				if(Time.timeScale <= 0.005f){
					Time.timeScale = 0.005f;
					flag = 1;
				}
				if(Time.timeScale >= 0.9f){
					Time.timeScale = 0.9f;
					this.GetComponent<Camera>().fieldOfView = 60;
					follow = true;
					look = false;
					offset = new Vector3(0.18f,(myTransform.position.y - LookTarget.position.y) * 0.2f,-0.34f);
				}
			}
		}
	}
	
	void LateUpdate ()
	{
		if (Mode == 1) {
			if (follow && Target) {
				Vector3 targetCamPos = Target.position + offset;
				// The eased-to position is kept within y 0.5 to 4 and x -2.9 to 2.9, wherever the
				// target is.
				targetCamPos.y = Mathf.Clamp(targetCamPos.y,0.5f,4);
				targetCamPos.x = Mathf.Clamp(targetCamPos.x,-2.9f,2.9f);
				// smoothly interpolate from current to target position
				myTransform.position = Vector3.Lerp (myTransform.position, targetCamPos, smoothing * Time.deltaTime);
			}
		}else{
			if(look && LookTarget != null){
				Vector3 direct = LookTarget.position - myTransform.position + new Vector3(0,0,0.6f);
				direct.Normalize();
				myTransform.forward = direct;
			}else if (follow && LookTarget) {
				Vector3 targetCamPos = LookTarget.position + offset;
				targetCamPos.y = Mathf.Clamp(targetCamPos.y,0.5f,4);
				targetCamPos.x = Mathf.Clamp(targetCamPos.x,-2.9f,2.9f);
				myTransform.position = Vector3.Lerp (myTransform.position, targetCamPos, smoothing * Time.deltaTime);
			}
		}
	}
	
	public void StopFollow()
	{
		follow = false;
	}
	public void StartFollow()
	{
		follow = true;
		Time.timeScale = 0.6f;
	}
}
