/*
 * Shows GameConfig's wind strength as one of five markers plus a one-decimal number, and turns the
 * markers round when WindDir is -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wind : MonoBehaviour 
{
    public Text num;
    public GameObject[] winds = new GameObject[5];

	void Start ()
    {
        FreshWind();
    }
	
	void Update ()
    {
	
	}

    void OnEnable()
    {
    }

    public void FreshWind()
    {
        if (num != null)
        {
            for (int i = 0; i < 5; i++)
            {
                // Wind is rounded up, and marker i lights for value i + 1: wind 2.3 gives 3 and
                // lights winds[2], while 0 or anything above 5 lights none.
                int val = (int)Mathf.Ceil( GameConfig.GetInstance().Wind );
                if (val == i+1)
                {
                    winds[i].SetActive(true);
                }
                else
                {
                    winds[i].SetActive(false);
                }

                // Wind direction -1 turns every marker 180 degrees to point the other way.
                if (GameConfig.GetInstance().WindDir == -1)
                {
                    winds[i].transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                else
                {
                    winds[i].transform.localEulerAngles = new Vector3(0, 0, 0);
                }
            }

            num.text = string.Format("{0:N1}", GameConfig.GetInstance().Wind);
        }
    }
}
