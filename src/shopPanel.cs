/*
 * Hosts the shop and switches between the bow, arrow and hero tabs. It listens for
 * Msg_ShopChangeTab, which ChildPanel sends with "bow", "arrow" or "hero", and shows only the
 * matching panel. It registers with LayerOderManager so OnBack can close it. Closing destroys the
 * shop and asks to go back to the last view, with "game" sent as "map".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class shopPanel : MonoBehaviour, LayerOderInterface
{
    public GameObject BowPanel;
    public GameObject ArrowPanel;
    public GameObject HeroPanel;
    // Use this for initialization


    public void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_ShopChangeTab", OnTabChange);
    }
    public void OnDestroy()
    {

        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_ShopChangeTab", OnTabChange);
        LayerOderManager.GetInstance().Remove(this);         
    }

    void Start()
    {
        // Start opens on the bow tab. HeroPanel is not changed here, so it keeps its state from
        // the scene.
        this.BowPanel.SetActive(true);
        this.ArrowPanel.SetActive(false);
        LayerOderManager.GetInstance().Push(this);
    }

    public void OnBack()
    {
        OnClickBack();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTabChange(object data)
    {
        string name = (string)data;
        // Any other name leaves all three panels as they are.
        if(name == "bow")
        {
            this.BowPanel.SetActive(true);
            this.ArrowPanel.SetActive(false);
            this.HeroPanel.SetActive(false);
        }
        else if(name == "arrow")
        {
            this.BowPanel.SetActive(false);
            this.ArrowPanel.SetActive(true);
            this.HeroPanel.SetActive(false);
        }
        else if(name == "hero")
        {
            this.BowPanel.SetActive(false);
            this.ArrowPanel.SetActive(false);
            this.HeroPanel.SetActive(true);
        }
    }

    public void OnClickBack()
    {
        // Destroy takes effect at the end of the frame, so the lines below still run.
        Destroy(this.gameObject);
       
        string view = LoadingManager.lastView;
       
        
        // Returning from the game view goes to the map rather than back into the game.
        if (view == "game")
        {
            view = "map";
        }
       
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo",view);
    }

    public void OnClickCoin()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_PopCoinNotEnough",null);
    }

}
