/*
 * Pops up a result image for each Msg_HitResult message: the image scales up from half size and
 * fades in over 0.2 s, holds, then fades out over 0.4 s. While one popup runs, act is set and
 * further messages are dropped, so a result arriving within 1.8 s of the last one is not shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResTxt : MonoBehaviour
{
    public Image self;
    private bool act;
    public Sprite[] sprits = new Sprite[12];
    private void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_HitResult", OnHitResult);
    }

    private void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_HitResult", OnHitResult);
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OnHitResult(object data)
    {
        if (act)
        {
            return;
        }
        act = true;
        // data must be a boxed int within sprits' length (12 slots by default); a value of another
        // type fails the cast.
        int index = (int)data;
        self.sprite = sprits[index];
        self.SetNativeSize();
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        self.DOFade(1, 0.2f).SetEase(Ease.Linear);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1.4f);
        seq.Append(self.DOFade(0, 0.4f).SetEase(Ease.Linear));
        seq.AppendCallback(() =>
        {
            act = false;
        });
        seq.SetAutoKill().Play();
    }
}
