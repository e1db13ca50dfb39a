/*
 * Moves a fired arrow each frame along a ballistic path set up by a DrawGravityCurve, and ends the
 * shot in one of several ways. Shoot reads the start direction and speed from Drawer, and Update
 * then adds gravity to the vertical speed, applies wind and a fixed horizontal speed, and records
 * trail points. A shot ends when the tail passes a z limit, the head reaches y 0, or the arrow
 * hits an object tagged "jianba" or "obstacle". Each ending sends camera messages, reports to
 * GameConfig.OneShootResult, and removes the trail effect half a second later.
 */
using System;
using UnityEngine;
using System.Collections; 
public class Arrow : MonoBehaviour 
{
    private Transform myTransform;

    private Vector3 TempPos;

    public  bool    IsShooted{get;set;}

    public  bool    IsLanded { get; set; }

    public  bool    IsLeave { get; set; }

    public  Transform   ArrowHead;

    public  Transform   ArrowTail;

    public  DrawGravityCurve Drawer{get;set;}

    private GameObject eff;

    /// <summary>
    /// Vertical speed, seeded in Shoot and changed by Drawer.g every frame; the horizontal speed
    /// never changes.
    /// </summary>
    private float vv;

    private float counter;

    /// <summary>
    /// Next trail slot passed to Drawer.SetGuiji; Shoot resets it to 0.
    /// </summary>
    private int index;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }

	void Start ()
    {
        myTransform = transform;
	}
	
	void Update ()
    {
        if (IsShooted && !IsLanded)
        {
            // Only the horizontal part of the start direction is scaled by StartV here; height
            // comes from vv, so the vertical part of StartVNormal is read only in Shoot.
            Vector3 vns = new Vector3(Drawer.StartVNormal.x, 0, Drawer.StartVNormal.z);
            float delt = Time.deltaTime;
            // E.g. StartV 10, StartVNormal (0, 0.6, 0.8), g -9.8 and a 0.02 s frame: vv starts at
            // 6 and becomes 5.804, giving a step of (0, 0.116, 0.16) plus wind times 0.02.
            vv += Drawer.g * delt;
            Vector3 move = delt * vns * Drawer.StartV + Drawer.windVelocity * delt + new Vector3(0, vv, 0) *delt;

            TempPos += move;
            myTransform.position = TempPos;

            // The facing uses the speed one step ahead, so the arrow points where it goes next.
            float cur_vv = vv + Drawer.g * delt;
            Vector3 cur_move = delt * vns * Drawer.StartV + Drawer.windVelocity * delt + new Vector3(0, cur_vv, 0) * delt;

            myTransform.forward = cur_move;

            counter += Time.deltaTime;
            // At most one trail point per frame, once 0.08 s has built up; resetting to 0 drops
            // any excess time.
            if (counter >= 0.08f)
            {
                counter = 0;

                Drawer.SetGuiji(index, myTransform.position);
                index++;
            }

            // Runs once: after IsLeave is set, later landings and obstacle hits skip their own
            // messages and zero result.
            if (!IsLeave)
            {
                if (ArrowTail.position.z >= -GameConfig.PreLen + GameConfig.GetInstance().config.JianBaDistance + 4)
                {
                    IsLeave = true;

                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CameReturn, null);
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_JianbaDown, null);

                    GameConfig.GetInstance().OneShootResult(0);

                    StartCoroutine(DelayDestroyEff());
                }
            }

            if (ArrowHead.position.y <= 0)
            {
                IsLanded = true;

                if(!IsLeave)
                {
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CameReturn, null);
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_JianbaDown, null);

                    GameConfig.GetInstance().OneShootResult(0);
                }

                StartCoroutine(DelayDestroyEff());
            }
        }
	}

    public  void Shoot()
    {
        var disToCenter         = Vector3.Distance(myTransform.position, GameConfig.GetInstance().Center.position);

        // Must come before vv is seeded, since vv reads StartVNormal after FixStartVNoraml adjusts
        // it for the distance to Center. Start must already have cached myTransform, and Drawer
        // must be set.
        Drawer.FixStartVNoraml(disToCenter);

        counter = 0;
        index   = 0;

        IsShooted = true;
        vv        = Drawer.StartVNormal.y * Drawer.StartV;

        TempPos = myTransform.position;

        int type = UserData.GetInstance().GetEquipArrow();
        // Types above 3 share the last trail: an equipped type of 5 loads "prefab/arrow/tuowei3".
        type     = type > 3 ? 3 : type;

        string path = "prefab/arrow/tuowei" + type;

        eff = (GameObject)GameObject.Instantiate(LoadingManager.GetInstance().GetObject(path));
        eff.transform.SetParent(transform, false);

        eff.transform.localEulerAngles = new Vector3(-90, 0, 0);
        eff.transform.localPosition    = new Vector3(0, 0, 0);
    }

    IEnumerator DelayDestroyEff()
    {
        yield return new WaitForSeconds(0.5f);

        // Several endings can each start this coroutine; the null check lets only the first one
        // destroy the effect.
        if (eff != null)
        {
            Destroy(eff);
            eff = null;
        }
    }
    public void OnCollisionEnter(Collision collision)
    {
        if (IsShooted == false)
        {
            return;
        }

        var hitCollider = collision.collider;

        if (hitCollider.tag.CompareTo("jianba") == 0)
        {
            var centerTransform = hitCollider.transform.FindChild("center");
            // From the first touch on a "jianba" collider the arrow's box collider is a trigger,
            // whether or not the hit scores.
            myTransform.GetComponent<BoxCollider>().isTrigger = true;

            var  zPos = centerTransform.position.z;
            // Extends the head-to-tail line to the center's z. E.g. head (0, 1, 10), tail (0, 1.2,
            // 9), center z 10.5: 0.2 * 0.5 / -1 + 1 = 0.9.
            float y = (ArrowTail.position.y - ArrowHead.position.y) * (zPos - ArrowHead.position.z) / (ArrowTail.position.z - ArrowHead.position.z) + ArrowHead.position.y;
            float x = (ArrowTail.position.x - ArrowHead.position.x) * (zPos - ArrowHead.position.z) / (ArrowTail.position.z - ArrowHead.position.z) + ArrowHead.position.x;

            // The cast drops z, so the grade depends only on the x-y offset at the center's depth.
            var centerPos = (Vector2)centerTransform.position;
            var hitPoint  = new Vector2(x, y);

            int grade = GetGrade(Vector2.Distance(hitPoint, centerPos));
            // A grade of 0 leaves IsLanded false, so Update keeps flying the arrow.
            if (grade > 0)
            {
                Debug.Log(grade.ToString() + "!!!!!!!!!!!!!!!!!!!");
                IsLanded = true;
                myTransform.SetParent(hitCollider.transform,true);

                StartCoroutine(DelayPostHitPos(hitCollider.transform));

                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CameReturn, null);
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_JianbaDown, null);

                GameConfig.GetInstance().OneShootResult(grade);
                StartCoroutine(DelayDestroyEff());
            }
        }
        else if (hitCollider.tag.CompareTo("obstacle") == 0)
        {
            IsLanded = true;
            myTransform.SetParent(hitCollider.transform, true);

            // An obstacle hit sends only Msg_CameReturn, not Msg_JianbaDown.
            if (!IsLeave)
            {
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CameReturn, null);

                GameConfig.GetInstance().OneShootResult(0);
            }
            StartCoroutine(DelayDestroyEff());
        }
    }

    /// <summary>
    /// The first threshold at or above dis sets the grade: 0.05 gives 10, 0.2 gives 7, and anything
    /// beyond 0.6005 gives 0.
    /// </summary>
    int GetGrade(float dis)
    {
        if (dis <= 0.0430f)
        {
            return 11;
        }

        if (dis <= 0.0700f)
        {
            return 10;
        }

        if (dis <= 0.1176f)
        {
            return 9;
        }

        if (dis <= 0.1715f)
        {
            return 8;
        }

        if (dis <= 0.2350f)
        {
            return 7;
        }

        if (dis <= 0.2951f)
        {
            return 6;
        }

        if (dis <= 0.3614f)
        {
            return 5;
        }

        if (dis <= 0.4171f)
        {
            return 4;
        }

        if (dis <= 0.4797f)
        {
            return 3;
        }

        if (dis <= 0.5403f)
        {
            return 2;
        }

        if (dis <= 0.6005f)
        {
            return 1;
        }

        return 0;

    }

    public Vector3 GetHitPos()
    {
        Vector3 headPos = ArrowHead.position;
        Vector3 tailPos = ArrowTail.position;

        Vector3 ht = (headPos - tailPos).normalized;
        // Walks from the tail toward the head by this transform's absolute local y, which after
        // the SetParent in OnCollisionEnter is measured in the hit object's space.
        Vector3 p = tailPos + Mathf.Abs(transform.localPosition.y) * ht;

        return p;
    }

    public float GetArrowLentgh()
    {
        return Vector3.Distance(ArrowHead.position,ArrowTail.position);
    }

    IEnumerator DelayPostHitPos(Transform t)
    {
        yield return new WaitForEndOfFrame();

        // The point is expressed relative to the hit object before it is sent.
        Vector3 hitPos = t.InverseTransformPoint(GetHitPos());
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_SendHitPos, hitPos);
    }
}
