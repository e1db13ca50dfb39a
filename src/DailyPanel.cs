/*
 * A seven-day sign-in popup. Each day's button is marked signed, signable or locked from the
 * user's current sign day index and shows that day's coin reward. Signing, or pressing back, calls
 * UserData.Sign, then slides the panel out and destroys it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
public class DailyPanel : MonoBehaviour, LayerOderInterface {
	public RectTransform bg;
	public DailyButton[] btns = new DailyButton[7];
	// Use this for initialization
	void Start () {
		int index = UserData.GetInstance().GetSignDayIndex();

		// Days are numbered from 1: buttons use index i-1 and SignData uses i. For example, with
		// index 3 and day 3 not yet signed, days 1 and 2 show as signed, day 3 as signable and
		// days 4 to 7 as locked.
		for (int i = 1; i <= 7; i++) {
			if (i < index) {
				btns [i - 1].SignedDay ();
			} else if (i == index) {
				if (UserData.GetInstance ().IsSign (i)) {
                    btns [i - 1].SignedDay ();
				} else {
					btns [i - 1].CanSignDay ();
				}
			} else {
				btns [i - 1].CannotSignDay ();
			}

			btns [i - 1].InitCoin (GameData.GetInstance ().SignData [i].coin);
		}
		bg.anchoredPosition += new Vector2 (0, 1700);
		StartCoroutine (IntoAct());
		LayerOderManager.GetInstance ().Push (this);
	}
    void OnDestroy() {
        LayerOderManager.GetInstance().Remove(this);
    }
    public void OnBack()
    {
		// Back navigation counts as signing, so leaving the panel always calls Sign.
		OnClickSign();
    }
    void Update () {
	}

    public void OnClickSign() {
		UserData.GetInstance ().Sign ();
		OutToAct ();
	}
    public IEnumerator IntoAct() {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        // This tween starts where the previous one ends, so it only delays destruction by another
        // 0.3 s.
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(delegate ()
        {
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();

    }
}
