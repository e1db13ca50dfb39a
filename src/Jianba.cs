/*
 * The main target, placed at the configured distance along z and at a resting height that depends
 * on JianBaMode. In mode 2 its move child sweeps left and right between x = -2.17 and 2.17. It
 * publishes its center transform to GameConfig.Center. Handlers react to four messages:
 * "Msg_JianbaPerfect" plays its sound, "Msg_EnableJianbaMove" turns the sweep on or off with a
 * bool payload, "Msg_FirstView" lifts it to y 1.56, and "Msg_DidShoot" puts it back at its resting
 * height.
 */
using UnityEngine;

public class Jianba : MonoBehaviour
{
	public Transform center;

    public int JianBaMode;
    public Transform move;

    AudioSource source;

    bool yidong;
    float speed = 0.25f;
    int dir = -1;

    public void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_JianbaPerfect", OnJianbaPerfect);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_EnableJianbaMove", OnJianbaMoveEnable);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_FirstView", GotoFirstView);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidShoot", OnDidShoot);
    }

    public void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_JianbaPerfect", OnJianbaPerfect);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_EnableJianbaMove", OnJianbaMoveEnable);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_FirstView", GotoFirstView);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidShoot", OnDidShoot);
    }

	// Use this for initialization
	void Start () 
	{
        // The speed is JianbaSpeed divided by 100. For example, 25 gives 0.25 units per second, so
        // one 4.34-unit sweep takes about 17 s.
        speed = GameConfig.GetInstance().JianbaSpeed * 0.01f;
        source = GetComponent<AudioSource>();
        source.loop = false;

        float distance = GameConfig.GetInstance().config.JianBaDistance;

		float z = distance - GameConfig.PreLen;
		
        if (JianBaMode == 1)
        {
            transform.position = new Vector3(0, 0.019f, z);
        }
        else
        {
            transform.position = new Vector3(0, 0.01f, z);
        }

        GameConfig.GetInstance().Center = center;

        yidong = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (JianBaMode == 2)
        {
            if (yidong)
            {
                // The direction flips only once a bound is reached or passed, so the move child
                // can go past ±2.17 by up to one frame's step. The sweep starts moving left.
                if (dir == -1)
                {
                    if (move.localPosition.x <= -2.17f)
                    {
                        dir = 1;
                    }
                }
                else if (dir == 1)
                {
                    if (move.localPosition.x >= 2.17f)
                    {
                        dir = -1;
                    }
                }

                move.localPosition += new Vector3(speed * Time.deltaTime * dir, 0, 0);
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

    public void OnJianbaMoveEnable(object data)
    {
        // The payload must be a boxed bool, or this cast throws.
        yidong = (bool)data;
    }

    public void GotoFirstView(object data)
    {
        transform.position = new Vector3(0, 1.56f, transform.position.z);
    }

    public void OnDidShoot(object data)
    {
        // These are the same heights that Start uses for each mode.
        transform.position = new Vector3(0, JianBaMode == 1 ? 0.019f : 0.01f, transform.position.z);
    }
}
