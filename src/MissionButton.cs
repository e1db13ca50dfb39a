/*
 * Drives the mission button from the mission state stored in UserData, showing one of three looks:
 * no mission held, a finished mission ready to collect, or a running mission with a countdown.
 * InitUI reads the state and sets the panels. Update rechecks the countdown once per real-time
 * second and calls InitUI when it runs out. Msg_GetMission and Msg_CompleteMission also call
 * InitUI. A click opens a MissionPanel offering either a new random mission or the current one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : MonoBehaviour
{
    public GameObject CangetMission;
    public GameObject CangetReward;
    public GameObject Doing;
    public Text time;
    public GameObject progressObj;
    public Image progressImage;
    public Button self;

    private bool complete;
    private int  missionType;
    private int  timeOffset;
    private DateTime lastTime;
    /// <summary>
    /// Unscaled seconds since the last countdown tick.
    /// </summary>
    private float    counter;

    void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(Msg.Msg_GetMission, OnGetMission);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(Msg.Msg_CompleteMission, OnComplete);
    }

    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove(Msg.Msg_GetMission, OnGetMission);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove(Msg.Msg_CompleteMission, OnComplete);
    }

	void Start ()
    {
        InitUI();
	}

    void Update ()
    {
        // Unscaled time keeps the countdown running when the game's time scale is changed or zero.
        counter += Time.unscaledDeltaTime;

        if(counter >= 1.0f)
        {
            counter = 0;

            if (missionType != 0 && !complete)
            {
                // Seconds left are the mission's length minus the seconds since lastTime; at 0 or
                // below, InitUI re-reads whether the mission is now complete.
                timeOffset = GameData.GetInstance().MissionData[UserData.GetInstance().GetLastMissionType()].time - UserData.GetTimeOffset(
                    System.DateTime.Now
                    , lastTime);

                if (timeOffset <= 0)
                {
                    InitUI();
                }
                else
                {
                    time.text = UtilFunction.ConvertToTimeStr(timeOffset);
                    // Progress is elapsed time over length: a 600 s mission started 150 s ago
                    // shows 0.25 with 450 s left.
                    progressImage.fillAmount = (float) UserData.GetTimeOffset(System.DateTime.Now, lastTime)
                             / (float)GameData.GetInstance().MissionData[missionType].time;
                }
            }
        }
	}

    public void InitUI()
    {
        missionType = UserData.GetInstance().GetLastMissionType();
        lastTime    = UserData.GetInstance().GetLastMissionTime();

        // Type 0 means no mission is held, and the button stays clickable to fetch one.
        if (missionType == 0)
        {
            CangetMission.SetActive(true);
            CangetReward.SetActive(false);
            Doing.SetActive(false);

            complete = false;
            self.interactable = true;

            time.gameObject.SetActive(false);

            progressObj.SetActive(true);
            progressImage.fillAmount = 1.0f;
        }
        else if(UserData.GetInstance().IsLastMissionComplete())
        {
            CangetMission.SetActive(false);
            CangetReward.SetActive(true);
            Doing.SetActive(false);

            time.text = "COMPLETE";

            complete         = true;
            self.interactable = true;

            time.gameObject.SetActive(true);

            progressObj.SetActive(true);
            progressImage.fillAmount = 1.0f;
        }
        else
        {
            CangetMission.SetActive(false);
            CangetReward.SetActive(false);
            Doing.SetActive(true);

            progressObj.SetActive(true);

            timeOffset = GameData.GetInstance().MissionData[missionType].time - UserData.GetTimeOffset(
                System.DateTime.Now, lastTime);

            time.text = UtilFunction.ConvertToTimeStr(timeOffset);

            complete = false;
            // Locked while the mission runs; the complete branch above unlocks it again.
            self.interactable = false;
            time.gameObject.SetActive(true);

            progressImage.fillAmount = (float)UserData.GetTimeOffset(System.DateTime.Now, lastTime)
                                        / (float)GameData.GetInstance().MissionData[missionType].time;
        }
    }

    public void OnClickMission()
    {
        if (missionType == 0)
        {
            // Mode 1 shows a newly rolled mission to start.
            int index = UserData.GetInstance().RandMission();
            int mode  = 1;
            var panel =  (GameObject) GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/missionPanel"));

            // Placed under the button's grandparent. mode and curIndex are set right after
            // Instantiate, before the panel's Start reads them.
            panel.transform.SetParent(this.transform.parent.parent, false);

            panel.GetComponent<MissionPanel>().mode     = mode;
            panel.GetComponent<MissionPanel>().curIndex = index;
        }
        else
        {
            int index = missionType;
            // Mode 2 shows the held mission so its reward can be collected.
            int mode  = 2;
            var panel = (GameObject)GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/missionPanel"));

            panel.transform.SetParent(this.transform.parent.parent, false);

            panel.GetComponent<MissionPanel>().mode     = mode;
            panel.GetComponent<MissionPanel>().curIndex = index;
        }
    }

    public void OnComplete(object data)
    {
        InitUI();
    }

    public void OnGetMission(object data)
    {
        InitUI();
    }
}
