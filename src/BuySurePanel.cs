/*
 * Shows a confirmation dialog for a coin purchase during play. Start fills in the text from data:
 * BuyType 1 offers arrows for the round and shows their Defend value from arrowData, and any other
 * value offers a bow sight. Start also moves the background 1700 units up, slides it in after a
 * delay and registers the dialog with LayerOderManager. OK takes the coins, slides the dialog out
 * and broadcasts Msg_GameUIRefresh; close only slides it out. data must be set before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuySurePanel : MonoBehaviour, LayerOderInterface
{
    public RectTransform bg;
    public Text text;
    public Text descText;
    /// <summary>
    /// Set once the slide-out starts, so a second OK press during the animation cannot charge
    /// again.
    /// </summary>
    private bool act;

    public BuyData data { get; set; }

    // Use this for initialization
    void Start()
    {
        if (data.BuyType == 1)
        {
            text.text = "Do you want to buy arrows with <color=#ffa300ff>" + data.price + "</color> coins for this round？";
            descText.text = "Function : Wind - " + GameData.GetInstance().arrowData[data.id].Defend;
        }
        else
        {
            text.text = "Do you want to buy 1 Bow sight with <color=#ffa300ff>" + data.price + "</color> coins？";
            descText.text = "Function : The score = 10";
        }

        // Starts the panel above its placed position so that IntoAct can slide it down to (0,
        // 100).
        bg.anchoredPosition += new Vector2(0, 1700);
  
        StartCoroutine(IntoAct());

        LayerOderManager.GetInstance().Push(this);
    }

    void OnDestroy()
    {       
        // Unregisters from the layer order stack that Start pushed onto.
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        OnClickClose();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickClose()
    {
        OutToAct();
    }

    public void OnClickOk()
    {
        if (act)
        {
            return;
        }
        // Coins are taken without a balance check here.
        UserData.GetInstance().AddCoin(-data.price);
        OutToAct();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GameUIRefresh", null);
    }


    public IEnumerator IntoAct()
    {
        // Waits 0.3 s, then eases in over 0.3 s with an overshoot.
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 100), 0.3f).SetEase(Ease.OutBack);

    }


    public void OutToAct()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        // Slides up to y = 1800 and destroys the dialog only after the tween finishes.
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }
}
