using System.Collections.Generic;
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
        GameHost.Find<StageInfo>().OnClickOK();
        GameHost.Run(0.5f);
        HeroCtrl hero = battle.Hero.GetComponent<HeroCtrl>();
        hero.Dagong();
        hero.OnDidDagong();

        Host.SetMousePosition(new Vector3(960, 540, 0));
        view.Power.OnPointerDown();
        GameHost.Run(0.1f);
        Host.SetMousePosition(new Vector3(660, 540, 0));
        view.Power.OnPointMove();
        hero.OnHeroLakai();
        GameHost.Run(0.1f);
        Assert.Equal(GameConfig.StrenthLimite, GameConfig.GetInstance().strenth);
        Assert.Equal(100f, battle.Drawer.StartV, 3);

        view.Power.OnPointerUp();
        GameHost.Run(0.4f);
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
        GameHost.RunUntil(() => arrow.ArrowHead.position.z >= center.position.z, 1);
        arrow.OnCollisionEnter(Host.Collide(center.parent.GetComponent<Collider>()));
        GameHost.Run(0.1f);
        Assert.Equal(new object[] { 11 }, results);
    }
}
