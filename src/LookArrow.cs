/*
 * Drives this transform and the Hero animator through aiming, drawing and shooting phases,
 * reacting to named messages registered on MSGCenter in Awake and removed in OnDestroy. Free
 * allows horizontal turning of this transform, Lakai allows turning the Hero and setting its
 * Blend, and Shoot makes LateUpdate chase and face Target. The view moves between a starting pose
 * and a draw pose with DOTween tweens. A control setting of 2 mirrors the x positions and yaws.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LookArrow : MonoBehaviour {
	/// <summary>
	/// Starting pose captured in Start and mirrored for control setting 2 or on Msg_ChangeContrl;
	/// OnRetry and both return-to-normal methods go back to it.
	/// </summary>
	private Vector3 originPos;
	private Vector3 originRotation;
	public Animator Hero{get;set;}
	public Transform HandArrow{get;set;}
	public PowerButton Power{get;set;}
	public bool Lakai{get;set;}
	public bool Free{get;set;}
	public bool Shoot{get;set;}
	public Transform Target{get;set;}
	/// <summary>
	/// Kept so that a move toward one view can kill an unfinished move toward the other.
	/// </summary>
	private Tweener lakaiTweener;
	private Tweener lakaiRotateTweener;
	private Tweener normalTweener;
	private Tweener normalRotateTweener;
	
	private float r = 209.5f;
	
	public float RotateSpeed = 20f;
	
	private float smoothing = 5f;
////入口
	void Awake () 
	{	
		// Each registration has a matching Remove with the same handler in OnDestroy, so the
		// handlers are detached when the object is destroyed.
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_Retry", OnRetry);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_LaikaiBegin", OnBeginLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_DidLaikai", OnDidLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_DidShoot", OnDidShoot);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_Shoot", OnShoot);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_LaGong", OnLaGong);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_CameReturn", OnCamReturn);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_BackToDagong", OnBackToLagong);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_FirstView", GotoFirstView);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_ChangeContrl", OnChangeContrl);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Register ("Msg_WinAnim", OnWinAnim);	
	}
	
	void OnDestroy()
	{
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_Retry", OnRetry);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_LaikaiBegin", OnBeginLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_DidLaikai", OnDidLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_DidShoot", OnDidShoot);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_Shoot", OnShoot);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_LaGong", OnLaGong);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_CameReturn", OnCamReturn);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_BackToDagong", OnBackToLagong);	
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_FirstView", GotoFirstView);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_ChangeContrl", OnChangeContrl);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove ("Msg_WinAnim", OnWinAnim);
	}
	// Use this for initialization
	void Start () 
	{
		originPos = transform.position;
		originRotation = transform.eulerAngles;
		// Key contrl defaults to 1; value 2 flips the x position and yaw, e.g. x 5 and yaw 20
		// become -5 and -20.
		if(PlayerPrefs.GetInt("contrl", 1) == 2){
			originPos.x *= -1;
			originRotation.y *= -1;
		}
		transform.position = originPos;
		transform.eulerAngles = originRotation;
		Free = true;
	}
	
	public void SetCallBack()
	{
		// Power must be assigned first; afterwards the power button's callback feeds RotateV.
		Power.callBack = new PowerButton.CallBack (RotateV);
	}
	
	void Update () 
	{
		
	}

	void LateUpdate () 
	{

		if(Shoot && Target != null)
		{
			// Eases toward the point offset (0, 0.2, 0.3) from Target each frame while keeping
			// Target in view.
			Vector3 targetCamPos = Target.position + new Vector3(0f,0.2f,0.3f);
			transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * Time.deltaTime);
			transform.LookAt(Target);
		}
	}
	
	
	public void RotateH(int dir)
	{
		if(Free)
		{
			// The step is 0.5 × dir × RotateSpeed × deltaTime, e.g. 0.2 degrees for dir 1, speed
			// 20 and dt 0.02; a yaw above 180 is shifted down by 360, so 350 becomes -10 and falls
			// inside the -60 to 30 clamp.
			float angle = transform.localEulerAngles.y +0.5f * dir * RotateSpeed*Time.deltaTime;
			if(angle > 180)
			{
				angle -= 360;
			}
			angle = angle < -60 ? -60:angle;
			angle = angle > 30 ? 30:angle;
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,angle,transform.localEulerAngles.z);
		}
		
		if(Lakai && Hero != null)
		{
			float angle = Hero.transform.localEulerAngles.y +0.5f * dir * RotateSpeed*Time.deltaTime;
			if(angle > 180)
			{
				angle -= 360;
			}
			// Hero yaw is limited to -16 to 15 degrees.
			angle = angle < -16 ? -16:angle;
			angle = angle > 15 ? 15:angle;
			Hero.transform.localEulerAngles = new Vector3(Hero.transform.localEulerAngles.x,angle,Hero.transform.localEulerAngles.z);
		}
		
		if(Lakai && Hero != null)
		{
			float angle = Hero.transform.localEulerAngles.y +0.5f * dir * RotateSpeed*Time.deltaTime;
			if(angle > 180)
			{
				angle -= 360;
			}
			angle = angle < -16 ? -16:angle;
			angle = angle > 15 ? 15:angle;
			Hero.transform.localEulerAngles = new Vector3(Hero.transform.localEulerAngles.x,angle,Hero.transform.localEulerAngles.z);
		}
	}
	public void RotateV(float angle)
	{
		// Clamps the input to 0 to 1 and writes it to the Blend parameter only while Lakai is set
		// and Hero exists, e.g. 1.3 becomes 1.
		if(Lakai && Hero != null)
		{
			float final = angle;
			final = final > 1? 1 : final;final = final <0? 0:final;
			Hero.SetFloat("Blend",final);
		}
	}
	
	public void Rotate(Vector2 vec)
	{
		
	}
	/// <summary>
	/// Kills unfinished return tweens so they cannot fight the new ones, resets Hero's Blend to
	/// 0.25 and its rotation to zero, then moves this transform to the draw pose over 0.3 s. Hero
	/// must be assigned.
	/// </summary>
	public void GotoLakaiView()
	{
		if(normalTweener != null)
		{
			normalTweener.Kill();
			normalTweener = null;
		}
		if(normalRotateTweener != null)
		{
			normalRotateTweener.Kill();
			normalRotateTweener = null;
		}
		Vector3 targetPos = new Vector3(5.4f,2.08f,-30);
		Vector3 endRotation = new Vector3(0,-96,0);
		if(PlayerPrefs.GetInt("contrl", 1) == 2){
			targetPos = new Vector3(-5.3f,2.08f,-30);
			endRotation = new Vector3(0,96,0);
		}
		Hero.SetFloat("Blend",0.25f);
		Hero.transform.DORotate(Vector3.zero,0.3f);
		lakaiTweener = this.transform.DOMove(targetPos,0.3f,false);
		lakaiTweener.SetAutoKill(true);
		lakaiTweener.Play();
		lakaiRotateTweener = this.transform.DORotate(endRotation,0.3f);
		lakaiRotateTweener.SetAutoKill(true);
		lakaiRotateTweener.Play();
	}
	
	public void GotoFirstView(object data)
	{
		// Target z is the configured distance minus GameConfig.PreLen minus 5; after the 0.5 s
		// move and turn, the sequence sends Msg_FirstViewDone.
		float dest = GameConfig.GetInstance().config.JianBaDistance - GameConfig.PreLen - 5;
		this.transform.DOMove(new Vector3(0f,2.7f,dest),0.5f).SetEase(Ease.InSine);
		this.transform.DORotate(new Vector3(0,0,0),0.5f).SetEase(Ease.InSine);
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(0.5f);
		sequence.AppendCallback(()=>{
			BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_FirstViewDone",null);
		});
		sequence.SetAutoKill(true);
		sequence.Play();
	}
	
	public void OnWinAnim(object data)
	{
		this.transform.DOMove(new Vector3(0,1.4f,-33f),0.5f).SetEase(Ease.InSine);
		this.transform.DORotate(new Vector3(0,-164f,0f),0.5f).SetEase(Ease.InSine);
	}
	
	/// <summary>
	/// Free becomes true only after t seconds, once the return has finished, so RotateH cannot turn
	/// the view during the tween.
	/// </summary>
	public void GotoNormalView(float t)
	{
		if(lakaiTweener != null)
		{
			lakaiTweener.Kill();
			lakaiTweener = null;
		}
		Hero.SetFloat("Blend",0.25f);
		Hero.transform.DORotate(new Vector3(0,0,0),t);
		normalTweener = this.transform.DOMove(originPos,t,false);
		normalTweener.SetAutoKill(true);
		normalTweener.Play();
		normalRotateTweener = this.transform.DORotate(originRotation,t);
		normalRotateTweener.SetAutoKill(true);
		normalRotateTweener.Play();
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(t);
		seq.AppendCallback(()=>{
			Free = true;
		});
		seq.Play();
	}
	/// <summary>
	/// Waits 1 s, then runs the t-second return; after another t seconds it sets Free and sends
	/// Msg_Ready. With OnCamReturn's t of 1.5, Msg_Ready arrives 2.5 s after the call.
	/// </summary>
	public void DelayGotoNormalView(float t)
	{
		if(lakaiTweener != null)
		{
			lakaiTweener.Kill();
			lakaiTweener = null;
		}
		Hero.SetFloat("Blend",0.25f);
		Hero.transform.DORotate(new Vector3(0,0,0),0.3f);
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(1);
		seq.AppendCallback(()=>{
			this.transform.DOMove(originPos,t,false);
			this.transform.DORotate(originRotation,t);
		});
		seq.AppendInterval(t);
		seq.AppendCallback(()=>{
			Free = true;
			BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_Ready",null);
		});
		seq.SetAutoKill(true);
		seq.Play();
	}
	
	public void OnBeginLakai(object data)
	{
		// Once drawing begins, neither view turning nor Hero aiming is allowed until
		// Msg_DidLaikai.
		Free = false;
		Lakai = false;
	}
	
	public void OnDidLakai(object data)
	{
		StartCoroutine(DelayLakai());
	}
	
	IEnumerator DelayLakai()
	{
		// Hero aiming is enabled only at the end of the current frame.
		yield return new WaitForEndOfFrame();
		Lakai = true;
		Free = false;
	}
	
	public void OnDidShoot(object data)
	{
		Lakai = false;
		Shoot = true;
		// Detaches from any parent while keeping the world pose, so the parent no longer moves the
		// chase toward Target.
		this.transform.SetParent(null,true);
	}
	
	public void OnShoot(object data)
	{
	}
	public void OnLaGong(object data)
	{
		GotoLakaiView();
	}
	public void OnRetry(object data)
	{
		// Snaps back without tweens; Free is left unchanged.
		Shoot = false;
		Lakai = false;
		transform.position = originPos;
		transform.eulerAngles = originRotation;
	}
	public void OnCamReturn(object data)
	{
		Shoot = false;
		DelayGotoNormalView(1.5f);
	}
	
	public void OnBackToLagong(object data)
	{
		GotoNormalView(0.3f);
	}
	public void OnChangeContrl(object data)
	{
		// Mirrors the stored pose each time, so two messages restore the original.
		originPos.x *= -1;
		originRotation.y *= -1;
		transform.position = originPos;
		transform.eulerAngles = originRotation;
	}
}
