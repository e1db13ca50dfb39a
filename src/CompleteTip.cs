/*
 * Shows a text tip that stretches open sideways, stays up, then shrinks away and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CompleteTip : MonoBehaviour
{
    private Transform myTransform;

    public  Text      showTxt;
    public  string    txt { get; set; }

    void Start()
    {
        myTransform = transform;
        // txt is copied into the label only here, so it has to be set before Start runs.
        showTxt.text = txt;

        IntoAct();
    }

    void Update()
    {
    }

    public void IntoAct()
    {
        // Starts collapsed on x; after a 0.2 s pause it opens to full width over 0.2 s.
        myTransform.localScale = new Vector3(0, 1, 1);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);
        sequence.Append(myTransform.DOScaleX(1.0f,0.2f).SetEase(Ease.OutBack));

        sequence.SetAutoKill(true);
        sequence.Play();

        // The 2.5 s wait starts together with the opening, so the tip stays fully open for about
        // 2.1 s.
        StartCoroutine(DelayOut());
    }

    public void OuttoAct()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(myTransform.DOScaleX(0.0f, 0.2f).SetEase(Ease.OutSine));
        sequence.AppendCallback(() =>
        {
            if (gameObject != null)
            {
                Destroy(this.gameObject);
            }
        });

        sequence.SetAutoKill(true);
        sequence.Play();
    }

    public IEnumerator DelayOut()
    {
        yield return new WaitForSeconds(2.5f);

        OuttoAct();

    }

}
