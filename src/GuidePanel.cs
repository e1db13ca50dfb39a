/*
 * A tutorial overlay that shows the bowsight hint when mode is 1 and the wind hint for any other
 * mode. It removes itself 0.1 s after Msg_RemoveGuide. The mode must be set before Start runs.
 */
using UnityEngine;
using System.Collections;

public class GuidePanel : MonoBehaviour, LayerOderInterface
{

    public int mode
    {
        get;
        set;
    }

    public GameObject bowsight;
    public GameObject wind;
    public void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_RemoveGuide", OnRemoveGuide);
    }

    public void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_RemoveGuide", OnRemoveGuide);
        LayerOderManager.GetInstance().Remove(this);
    }
    /// <summary>
    /// Back navigation is ignored while the guide is showing, because OnBack is empty.
    /// </summary>
    public void OnBack()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (mode == 1)
        {
            bowsight.SetActive(true);
            wind.SetActive(false);
        }
        else
        {
            bowsight.SetActive(false);
            wind.SetActive(true);
        }
        LayerOderManager.GetInstance().Push(this);
    }
	
	// Update is called once per frame
	void Update () {
	}
    public void OnRemoveGuide(object data)
    {
        StartCoroutine(DelayDestroy());
    }

    public IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }
}
