/*
 * Fades the Text to alpha 0.3 and back to 1 over 0.8 seconds each way, looping without end from
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextFade : MonoBehaviour {

	Text txt;

	void Start () {
		txt = GetComponent<Text>();
		Sequence fadeSeq = DOTween.Sequence();
		fadeSeq.Append(txt.DOFade(0.3f, 0.8f).SetEase(Ease.Linear));
		fadeSeq.Append(txt.DOFade(1f, 0.8f).SetEase(Ease.Linear));
		fadeSeq.SetLoops(-1);
		fadeSeq.SetAutoKill(true);
		fadeSeq.Play();
	}
	
	void Update () {
		
	}
}
