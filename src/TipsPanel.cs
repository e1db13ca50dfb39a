/*
 * Pops up a message box. Start writes txt into the label, so txt must be set before Start; it then
 * moves the background 1700 units up and, after 0.3 seconds, slides it back to the origin. OK,
 * Close and OnBack all slide it up to 1800 and then destroy the panel, which stays in
 * LayerOderManager's stack from Start until it is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class TipsPanel : MonoBehaviour,LayerOderInterface {
	public Text tip;
	public RectTransform bg;
	public string  txt{set;get;}
	void Start () {
		Init();
		bg.anchoredPosition += new Vector2(0,1700);
		StartCoroutine(IntoAct());
		LayerOderManager.GetInstance ().Push (this);
	}
	void OnDestroy()
	{
		LayerOderManager.GetInstance().Remove(this);
	}
	public void OnBack()
	{
		OutToAct();
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	void Init()
	{
		tip.text = txt;
	}
	public void OnClickOK()
	{
		OutToAct();
	}

	public void OnClickClose()
	{
		OutToAct();
	}

	public IEnumerator IntoAct()
	{
		yield return new WaitForSeconds(0.3f);
		bg.DOAnchorPos(new Vector2(0,0),0.3f).SetEase(Ease.OutBack);
	}
	public void OutToAct()
	{
		Sequence outSeq = DOTween.Sequence();
		outSeq.Append(bg.DOAnchorPos(new Vector2(0,1800),0.3f).SetEase(Ease.OutSine));
		outSeq.AppendCallback(()=>{
			Destroy(gameObject);
		});
		outSeq.SetAutoKill(true);
		outSeq.Play();
	}
}
