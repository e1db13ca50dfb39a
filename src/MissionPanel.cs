/*
 * A sliding mission card that offers a mission to start in mode 1, or its reward to collect in any
 * other mode, filled from GameData.MissionData at curIndex. It drops in from above after creation.
 * Its button either takes the mission and slides away, or completes it and slides out and back in
 * with a new random mission. The act flag blocks clicks while a slide-out runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionPanel : MonoBehaviour,LayerOderInterface
{
    public Text   ButtonTxt;

    public Text   MissionTitle;
    public Text   MissionDesc;
    public Text   MissionReward;

    public RectTransform    bg;
    private bool act;

    /// <summary>
    /// pics[i] belongs to mission index i + 1, and only that one is shown.
    /// </summary>
    public List<GameObject> pics = new List<GameObject>(); 

    public int curIndex { get; set; }
    public int mode     { get; set; }
    void Start ()
    {

        LayerOderManager.GetInstance().Push(this);
        InitUI();

        // Pushed 1700 up so IntoAct can slide it down to (0, 100) after a 0.3 s wait.
        bg.anchoredPosition += new Vector2(0,1700);

        StartCoroutine(IntoAct());
    }
    void OnDestroy()
    {
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        OnClickClose();
    }
	
	void Update ()
    {
		
	}

    void InitUI()
    {
        if (mode == 1)
        {
            ButtonTxt.text = "START";
        }
        else
        {
            ButtonTxt.text = "COLLECT";
        }

        var count = pics.Count;
        for(int i = 0;i < count;i++)
        {
            if (i+1 == curIndex)
            {
                pics[i].SetActive(true);
            }
            else
            {
                pics[i].SetActive(false);
            }
        }
        MissionTitle.text = GameData.GetInstance().MissionData[curIndex].name;
        MissionDesc.text  = GameData.GetInstance().MissionData[curIndex].desc;

        MissionReward.text = "+" + GameData.GetInstance().MissionData[curIndex].reward.ToString();
    }

    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0,100),0.3f).SetEase(Ease.OutBack);
    }

    public IEnumerator IntoAct1()
    {
        yield return new WaitForSeconds(0.1f);
        bg.DOAnchorPos(new Vector2(0, 100), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        // Set before the tween, so OnClickMid ignores further clicks until the panel is gone.
        act = true;
        Sequence sequence = DOTween.Sequence();

        sequence.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        sequence.AppendCallback(()=>{
            Destroy(this.gameObject);
        });

        sequence.SetAutoKill(true);
        sequence.Play();

    }

    public void OutToAndFreshIn()
    {
        act = true;
        Sequence sequence = DOTween.Sequence();

        sequence.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        // Runs once the card is off screen: a new mission is rolled, the mode resets to 1, clicks
        // are allowed again, and it slides back in after 0.1 s.
        sequence.AppendCallback(() => {
            var index = UserData.GetInstance().RandMission();

            curIndex    = index;
            mode        = 1;
            act         = false;
            InitUI();

            StartCoroutine(IntoAct1());
        });

        sequence.SetAutoKill(true);
        sequence.Play();
    }

    public void OnClickMid()
    {
        if (act)
        {
            return;
        }
        if (mode == 1)
        {
            OutToAct();

            // The mission is taken at once; only the panel's removal waits for the tween.
            UserData.GetInstance().GetMission(curIndex);
        }
        else
        {
            // Runs before the slide-out, so the next mission is rolled after CompleteMission.
            UserData.GetInstance().CompleteMission(curIndex);
            OutToAndFreshIn();
        }
    }

    public void OnClickClose()
    {
        OutToAct();
    }
}
