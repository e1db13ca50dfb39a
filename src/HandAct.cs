/*
 * Moves a pointing hand back and forth between two anchored positions, 0.3 s per leg, forever.
 */
using UnityEngine;

using DG.Tweening;

public class HandAct : MonoBehaviour {

	RectTransform myTransform;

	public Vector2 pos1 = new Vector2(-387, 90);
	public Vector2 pos2 = new Vector2(-424, 127);
	// Use this for initialization
	void Start () {
		myTransform = GetComponent<RectTransform> ();
		Sequence seq = DOTween.Sequence ();
		seq.Append (myTransform.DOAnchorPos (pos1, 0.3f));
		seq.Append (myTransform.DOAnchorPos (pos2, 0.3f));

		// A value of -1 repeats the sequence without end, restarting from the move toward pos1
		// each time.
		seq.SetLoops (-1);
		seq.SetAutoKill (true);
		seq.Play ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
