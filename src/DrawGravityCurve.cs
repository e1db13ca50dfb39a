using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the bow is pulled, works out the launch from the arrow in the hero's hand and shows the
/// path an arrow so launched takes as a row of points. Arrow flies by the same values, and marks
/// its trail with the Guiji points.
/// </summary>
public class DrawGravityCurve : MonoBehaviour
{
    public Transform JianTrans { get; set; }
    public bool StartDraw { get; set; }
    public Vector3 StartVNormal { get; set; }
    public float StartV { get; set; }
    public Vector3 windVelocity { get; set; }
    public float g = -9.8f;
    public int PointNum = 30;
    public float PointTime = 0.02f;
    // How far aside, at the target, the widest stop of the aim (35 degrees) sends the arrow.
    public float AimRange = 1f;

    private List<Transform> points = new List<Transform>();
    private List<Transform> guijiBalls = new List<Transform>();

    public void DrawCurve()
    {
        if (!GameConfig.GetInstance().ShouldDraw)
        {
            return;
        }
        GameConfig cfg = GameConfig.GetInstance();
        StartVNormal = JianTrans.forward.normalized;
        double power = GameData.GetInstance().bowData[UserData.GetInstance().GetEquipBow()].Power;
        StartV = cfg.strenth / GameConfig.StrenthLimite * (float)power;
        float wind = cfg.removeWind ? 0 : Mathf.Max(0, cfg.Wind - (float)cfg.DefWind.Defend);
        windVelocity = new Vector3(wind * cfg.WindDir, 0, 0);

        // The arrow leaves from x = 0 at the hand's height and depth (SceneBattle.OnDidShoot).
        Vector3 start = new Vector3(0, JianTrans.position.y, JianTrans.position.z);
        Vector3 flat = new Vector3(StartVNormal.x, 0, StartVNormal.z) * StartV + windVelocity;
        float vv = StartVNormal.y * StartV;
        for (int i = 0; i < PointNum; i++)
        {
            float t = (i + 1) * PointTime;
            Transform point = GetPoint(points, i, "point");
            point.position = start + flat * t + new Vector3(0, vv * t + 0.5f * g * t * t, 0);
        }
        StartDraw = true;
    }

    public void HideDraw()
    {
        HidePoints(points);
        StartDraw = false;
    }

    /// <summary>
    /// Turns the launch aside by where the aim stopped: Userangle 0..35 and 325..360 stand for
    /// 0..35 and -35..0 degrees; a stop to the left (positive) sends the arrow left.
    /// </summary>
    public void FixStartVNoraml(float disToCenter)
    {
        float angle = GameConfig.GetInstance().Userangle;
        if (angle > 180)
        {
            angle -= 360;
        }
        float aside = angle / 35f * AimRange;
        float turn = Mathf.Atan2(aside, disToCenter) * Mathf.Rad2Deg;
        StartVNormal = Quaternion.AngleAxis(-turn, Vector3.up) * StartVNormal;
    }

    public void SetGuiji(int index, Vector3 pos)
    {
        GetPoint(guijiBalls, index, "guiji").position = pos;
    }

    public void HideGuijiBalls()
    {
        HidePoints(guijiBalls);
    }

    private Transform GetPoint(List<Transform> list, int index, string pointName)
    {
        while (list.Count <= index)
        {
            GameObject point = new GameObject(pointName + list.Count);
            point.transform.SetParent(transform, false);
            list.Add(point.transform);
        }
        list[index].gameObject.SetActive(true);
        return list[index];
    }

    private void HidePoints(List<Transform> list)
    {
        foreach (Transform point in list)
        {
            point.gameObject.SetActive(false);
        }
    }
}
