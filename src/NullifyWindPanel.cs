/*
 * A popup panel that sells wind removal. Confirming charges 100 coins, sets GameConfig.removeWind,
 * asks the game UI to refresh and slides the panel out. Start pushes the background up and
 * animates it in, and registers the panel with LayerOderManager until OnDestroy removes it. Every
 * exit runs through OutToAct, whose act flag makes later OK presses return early, so the charge
 * can't repeat while the panel animates away.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NullifyWindPanel : MonoBehaviour, LayerOderInterface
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
        GameConfig.GetInstance().removeWind = true;
        OutToAct();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GameUIRefresh", null);
    }


    public void OnClickClose()
    {
        OutToAct();
    }




    public IEnumerator IntoAct()
    {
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
        // Auto-kill frees the sequence once it completes. The callback destroys the GameObject
        // after the 0.3 s slide to y 1800.
        sq.SetAutoKill(true);
        sq.Play();
    }
}
