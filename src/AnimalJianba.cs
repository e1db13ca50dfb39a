/*
 * A target that stands at the configured target distance with a random sideways offset and turns
 * about its x axis to fall flat or stand back up. The message center drives it:
 * "Msg_JianbaPerfect" plays its audio clip when sound effects are on, and "Msg_JianbaDown" starts
 * the fall. GetUp starts a rise, and SetPullDown lays it flat at once. Update turns it at 360
 * degrees per second, so a full 90 degree turn takes about 0.25 s. A finished fall destroys the
 * object, and a finished rise sets the rotation back to exactly zero.
 */
using UnityEngine;
using DG.Tweening;

public class AnimalJianba : MonoBehaviour
{
	public Transform center;

    Transform myTransform;

    public int JianBaMode;

    AudioSource source;

    bool down;
    bool up;

    public void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_JianbaPerfect", OnJianbaPerfect);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_JianbaDown", PullDown);
    }

    public void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_JianbaPerfect", OnJianbaPerfect);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_JianbaDown", PullDown);
    }

	// Use this for initialization
	void Start () 
	{
        myTransform = transform;

        source = GetComponent<AudioSource>();
        source.loop = false;

		float distance = GameConfig.GetInstance().config.JianBaDistance;
        // The sideways offset is picked once, uniformly in [-1.5, 1.5].
        float offset = Random.Range(-1.5f, 1.5f);
		float z = distance - GameConfig.PreLen;

        transform.position = new Vector3(offset, 0.15f, z);

        // If the object already starts tilted, it rises back upright on its own.
        if (myTransform.localEulerAngles.x > 0)
        {
            up = true;
        }

	}
	
	// Update is called once per frame
	void Update () 
	{

        // A fall takes priority over a rise in the same frame, and the object is destroyed once
        // the angle reaches 90 degrees.
        if (down && myTransform.localEulerAngles.x <= 90)
        {
            Vector3 rot = myTransform.localEulerAngles + new Vector3(360*Time.deltaTime, 0, 0);
            myTransform.localEulerAngles = rot;
            if (rot.x >= 90)
            {
                down = false;
                Destroy(gameObject);
            }
        }
        else if (up && myTransform.localEulerAngles.x > 0)
        {
            Vector3 rot = myTransform.localEulerAngles - new Vector3(360 * Time.deltaTime, 0, 0);
            myTransform.localEulerAngles = rot;
            if (rot.x <= 0)
            {
                up = false;
                // The last step can overshoot below zero, so the rotation is set to exactly
                // upright.
                myTransform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
	}

	public void OnJianbaPerfect(object data)
    {
        if (source && SoundManager.GetInstance().isEffectOpen())
        {
            source.Play();
        }
    }

    public void PullDown(object data)
    {
        down = true;
    }

    public void GetUp()
    {
        up = true;
    }

    public void SetPullDown()
    {
        transform.localEulerAngles = new Vector3(90, 0, 0);
    }
}
