/*
 * A target whose move child travels a closed loop of waypoints, taken from child transforms named
 * "way0 (0)" up to "way0 (ListSize-1)". It moves only while JianBaMode is above 4 and movement is
 * enabled. It sits 2 units closer than the configured distance, at a height of 0.15. Each Update
 * either picks the next waypoint, wrapping to 0, and works out a normalized direction in x and y,
 * or takes one speed-scaled step along that direction until it is within one step of the waypoint.
 * Its messages work like those of the plain target, but with its own view heights.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialJianba : MonoBehaviour
{
    public Transform center;

    Transform myTransform;

    List<Transform> posList = new List<Transform>();

    public int JianBaMode;
    public Transform move;

    AudioSource source;

    bool yidong;

    int curIndex;
    int nextIndex;
    bool reachNext = true;
    Vector3 dir = Vector3.zero;

    public int ListSize;

    float speed = 0.25f;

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
    void Start() 
    {
        myTransform = transform;
        speed = GameConfig.GetInstance().JianbaSpeed * 0.01f;
        source = GetComponent<AudioSource>();
        source.loop = false;

        // The extra -2 places this target two units nearer than the ordinary target distance.
        float z = GameConfig.GetInstance().config.JianBaDistance - GameConfig.PreLen - 2;

        transform.position = new Vector3(0, 0.15f, z);

        yidong = true;

        for (int i = 0; i < ListSize; i++)
        {
            // For example, i = 2 looks up the child "way0 (2)". ListSize must not exceed the
            // number of waypoints, or Update indexes past the list.
            posList.Add(myTransform.FindChild(string.Format("way0 ({0})",i.ToString())));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (JianBaMode > 4)
        {
            if (yidong)
            {
                if (!reachNext)
                {
                    // The direction has no z part, so the child's z never changes.
                    Vector3 pos = move.localPosition + dir * speed * Time.deltaTime;
                    move.localPosition = pos;
                    Vector2 aim = posList[nextIndex].localPosition;
                    // Both Vector2 values become Vector3 with z = 0, so only distance in x and y
                    // counts.
                    float d = Vector3.Distance(new Vector2(pos.x, pos.y), aim);

                    // The arrival limit is one frame's step; for example, speed 0.25 at dt 0.02
                    // gives 0.005. The child is not snapped onto the waypoint, but the next
                    // direction is measured from where it actually stopped.
                    if (d <= speed * Time.deltaTime)
                    {
                        reachNext = true;
                    }
                }
                else
                {
                    // On the first frame, reachNext starts true and nextIndex is 0, so the first
                    // target is waypoint 1. With a ListSize of 1, the index wraps straight back to
                    // 0.
                    curIndex = nextIndex;
                    nextIndex += 1;
                    if (nextIndex == ListSize)
                    {
                        nextIndex = 0;
                    }

                    dir = posList[nextIndex].localPosition - move.localPosition;
                    dir.z = 0;
                    dir.Normalize();
                    reachNext = false;
                }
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
        yidong = (bool)data;
    }

    public void GotoFirstView(object data)
    {
        // In the first-person view, this target rises to y 0.54, and OnDidShoot returns it to its
        // starting height of 0.15.
        transform.position = new Vector3(0, 0.54f, transform.position.z);
    }

    public void OnDidShoot(object data)
    {
        transform.position = new Vector3(0, 0.15f, transform.position.z);
    }
}
