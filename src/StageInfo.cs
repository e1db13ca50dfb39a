/*
 * Stage information popup showing the stage number and the three task score thresholds. It slides
 * in and registers with LayerOderManager like the settings panel. OK slides it out, broadcasts
 * Msg_Ready, and destroys it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageInfo : MonoBehaviour, LayerOderInterface
{
    public Text level;

    public Text GoldScore;
    public Text SilverScore;
    public Text TongScore;
    public Text TargetScore;

    public RectTransform bg;
    private bool act;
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

    /// <summary>
    /// Left empty, so the back action does not close this popup; only OK does.
    /// </summary>
    public void OnBack()
    {
        
    }

    void Update()
    {

    }

    private void Init()
    {
        level.text = "STAGE " + GameConfig.LevelId.ToString();

        TargetScore.text = "TARGET SCORE : " + GameConfig.GetInstance().config.TaskOneScore.ToString();
        // TaskOneScore is used both for the target line and for the Tong threshold.
        TongScore.text = GameConfig.GetInstance().config.TaskOneScore.ToString() + " SCORE";
        SilverScore.text = GameConfig.GetInstance().config.TaskTwoScore.ToString() + " SCORE";
        GoldScore.text = GameConfig.GetInstance().config.TaskThreeScore.ToString() + " SCORE";
    }

    public void OnClickOK()
    {
        if (act)
        {
            return;
        }
        OutToAct();
    }

    /// <summary>
    /// 弹出界面
    /// </summary>
    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// 收起界面
    /// </summary>
    public void OutToAct()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            // Msg_Ready is sent once the slide-out finishes, before the popup is destroyed.
            MSGCenter.GetInstance().RunListener("Msg_Ready", null);
            Destroy(gameObject);
        }
        );
        seq.SetAutoKill(true);
        seq.Play();
    }
}
