/*
 * A popup panel that slides in from above and charges 100 coins when confirmed, then slides out
 * and destroys itself. Start pushes the background up and starts the entry coroutine, and it
 * registers the panel with LayerOderManager, which OnDestroy undoes. OnBack, close and OK all
 * leave through OutToAct. The act flag set there makes a later OK return early, so the charge
 * can't repeat during the exit animation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BowSightPanel : MonoBehaviour,LayerOderInterface
{
    public Text Price;
    public RectTransform bg;
    private bool act;
    // Start is called before the first frame update
    void Start()
    {
        Init();
        bg.anchoredPosition += new Vector2(0, 1700);
        StartCoroutine(IntoAct());
        LayerOderManager.GetInstance().Push(this);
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
    void Update()
    {

    }

    void Init()
    {
        
    }

    public void OnClickOK()
    {
        if (act)
        {
            return;
        }
        UserData.GetInstance().AddCoin(-100);
        OutToAct();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GameUIRefresh", null);
    }


    public void OnClickClose()
    {
        OutToAct();
    }




    public IEnumerator IntoAct()
    {
        // Waits 0.3 s, then eases the background from its raised start back to anchored position
        // (0, 0).
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        act = true;
        Sequence sq = DOTween.Sequence();
        sq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        sq.AppendCallback(() => {
            Destroy(this.gameObject);
        });
        sq.SetAutoKill(true);
        sq.Play();
    }
}
