/*
 * Plays one round of level 1 through the game's own handlers: map to game, stage dialog closed,
 * hero animation callbacks called by hand, a full-strength drag on the power control, then a shot.
 * It checks that point 10 of the drawn aiming curve lies on the target center, that the arrow
 * reaching the center and colliding sends result 11, that the hit point is reported in the
 * target's local space, and that one arrow is used up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void RoundOfShooting_ArrowFliesTheShownCurveAndScoresByRing()
    {
        GameHost.GoTo("map");
        GameHost.Find<ViewMap>().view.ScrollToPage(0);
        GameHost.GoTo("game");
        Assert.Equal(1, GameConfig.LevelId);
        SceneBattle battle = GameHost.Find<SceneBattle>();
        ViewGame view = GameHost.Find<ViewGame>();
        List<object> results = GameHost.Listen(Msg.Msg_HitResult);
        List<object> firstViewDone = GameHost.Listen(Msg.Msg_FirstViewDone);
        List<object> hitPos = GameHost.Listen(Msg.Msg_SendHitPos);
        List<object> ready = GameHost.Listen(Msg.Msg_Ready);
        StageInfo stage = GameHost.Find<StageInfo>();
        stage.OnClickOK();
        stage.OnClickOK();
        GameHost.Run(0.5f);
        Assert.Single(ready);
        HeroCtrl hero = battle.Hero.GetComponent<HeroCtrl>();
        hero.Dagong();
        hero.OnDidDagong();

        Host.SetMousePosition(new Vector3(960, 540, 0));
        view.Power.OnPointerDown();
        GameHost.Run(0.1f);
        // The drag moves the pointer 300 px left of where it went down, enough for strength to
        // reach StrenthLimite and the start speed 100.
        Host.SetMousePosition(new Vector3(660, 540, 0));
        view.Power.OnPointMove();
        hero.OnHeroLakai();
        GameHost.Run(0.1f);
        Assert.Equal(GameConfig.StrenthLimite, GameConfig.GetInstance().strenth);
        Assert.Equal(100f, battle.Drawer.StartV, 3);

        // Point 10 of the shown curve, 0.2 s out: 20 m at full strength, level 1's target.
        Vector3 shown = battle.Drawer.transform.GetChild(9).position;
        view.Power.OnPointerUp();
        GameHost.Run(0.4f);
        // Frames of 1 ms stop soon after the first view ends, so the shot follows it closely.
        while (firstViewDone.Count == 0)
        {
            Host.Frame(0.001f);
        }
        view.OnClickShoot();
        Host.Frame(0.001f);
        hero.OnHeroShoot();
        Transform center = GameConfig.GetInstance().Center;
        GameHost.Run(1 / 60f);
        Arrow arrow = battle.LookCamera.Target.GetComponent<Arrow>();
        Assert.Equal(center.position.z, shown.z, 2);
        Assert.InRange(Mathf.Abs(center.position.y - shown.y), 0, 0.043f);
        // At most 60 frames for the head to reach the center's depth; the collision is then raised
        // by hand on the target's collider.
        GameHost.RunUntil(() => arrow.ArrowHead.position.z >= center.position.z, 1);
        arrow.OnCollisionEnter(Host.Collide(center.parent.GetComponent<Collider>()));
        GameHost.Run(0.1f);
        Assert.Equal(new object[] { 11 }, results);
        // The hit point is sent in the target's own space.
        Assert.Equal(center.parent.InverseTransformPoint(arrow.GetHitPos()), (Vector3)hitPos.Single());
        ready.Clear();
        GameHost.RunUntil(() => ready.Count > 0, 3);
        Assert.Equal(GameConfig.GetInstance().config.ArrowNum - 1, GameConfig.GetInstance().ArrowNum);
    }
}
