/*
 * Turns a ScrollRect into a round joystick: dragging keeps the content inside a circle whose
 * radius is half the rect's width, and CallBack receives the content position every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollCircle : ScrollRect 
{
	public delegate void ScrollDelegate(Vector2 vec);
	protected float mRadius;

	public ScrollDelegate CallBack;
	
	protected override void Start()
	{
		base.Start();
		mRadius = (transform as RectTransform).sizeDelta.x * 0.5f;
	}


	public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnDrag(eventData);
		Vector2 v = content.anchoredPosition;
		if (v.magnitude > mRadius) 
		{
			// With radius 100, for example, a drag to (120,160) is pulled back to (60,80).
			v = v.normalized * mRadius;
			SetContentAnchoredPosition (v);
		}
	}

	void Update()
	{
		if (CallBack != null) {
			CallBack(content.anchoredPosition);
		}
	}

}
