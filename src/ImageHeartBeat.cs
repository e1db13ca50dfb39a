/*
 * Plays an endless heartbeat on this transform: a one-second pause, 0.2 s up to scale 1.2, then
 * 0.2 s back to 1.0.
 */
using UnityEngine;
using DG.Tweening;

public class ImageHeartBeat : MonoBehaviour
{
	private Transform myTransform;

	void Start ()
	{
		myTransform = transform;

		// heart beat
		Sequence mySequence = DOTween.Sequence ();
		mySequence.AppendInterval(1);
		mySequence.Append(myTransform.DOScale(1.2f, 0.2f).SetEase(Ease.Linear));
		mySequence.Append(myTransform.DOScale(1.0f, 0.2f).SetEase(Ease.Linear));
		mySequence.SetAutoKill(true);
		// -1 repeats forever, and each cycle lasts 1.4 s.
		mySequence.SetLoops(-1);
	}

	void Update () {
	}
}
