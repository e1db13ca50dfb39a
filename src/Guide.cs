/*
 * Drives a three-step tutorial overlay. Each Step method turns on the shared background and shows
 * only that step's elements, and steps one and two loop their Spine animation on track 0.
 * GuideOver hides every element and sets "guide" to 0 both in PlayerPrefs and in GameConfig.guide,
 * so the value holds for the current session and after a restart.
 */
using Spine.Unity;
using UnityEngine;

public class Guide : MonoBehaviour
{
    [SpineAnimation]
    public string step1;
    [SpineAnimation]
    public string step2;

    public SkeletonGraphic skeletonAnimation1;
    public GameObject step1Txt;
    public SkeletonGraphic skeletonAnimation2;
    public GameObject step2Txt;
    public GameObject step3;

    public GameObject bg;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void Step1()
    {
        bg.SetActive(true);
        skeletonAnimation1.gameObject.SetActive(true);
        step1Txt.SetActive(true);
        step2Txt.SetActive(false);
        skeletonAnimation2.gameObject.SetActive(false);
        step3.SetActive(false);
        // Passing true loops step1 until another step or GuideOver hides this skeleton. Setting
        // track 0 replaces whatever was playing there.
        skeletonAnimation1.AnimationState.SetAnimation(0, step1, true);
    }

    public void Step2()
    {
        bg.SetActive(true);
        skeletonAnimation1.gameObject.SetActive(false);
        skeletonAnimation2.gameObject.SetActive(true);
        step3.SetActive(false);
        step1Txt.SetActive(false);
        step2Txt.SetActive(true);
        skeletonAnimation2.AnimationState.SetAnimation(0, step2, true);
    }


    public void Step3()
    {
        bg.SetActive(true);
        step1Txt.SetActive(false);
        step2Txt.SetActive(false);
        skeletonAnimation1.gameObject.SetActive(false);
        skeletonAnimation2.gameObject.SetActive(false);

        // Step three has no Spine animation; it only shows the step3 object.
        step3.SetActive(true);
    }

    public void GuideOver()
    {
        PlayerPrefs.SetInt("guide", 0);
        GameConfig.guide = 0;
        bg.SetActive(false);
        skeletonAnimation1.gameObject.SetActive(false);
        skeletonAnimation2.gameObject.SetActive(false);
        step3.SetActive(false);
        step1Txt.SetActive(false);
        step2Txt.SetActive(false);
    }
}
