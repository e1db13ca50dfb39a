/*
 * Runs the hero tab of the shop. It shows one of two hero models and lets the player equip the
 * shown hero or buy it. Start instantiates both models hidden, at a fixed position and facing,
 * then shows the first. The left and right buttons move a 1-based index that wraps at both ends,
 * then call RefreshBow and RefreshUI. The index is used directly as the key into GameData.HeroData
 * and the UserData hero checks, while the heroes list is 0-based. Unlike the bow and arrow tabs
 * there is no shop effect, no description and no equip sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroPanel : MonoBehaviour
{
    public Text bowName;
    public Text Price;
    public Button Equip;
    public Text EquipTxt;
    public Image Coin;
    public ShopToggleGroup tgroup;
    /// <summary>
    /// Hero models in prefab order. heroes[i] belongs to index i + 1.
    /// </summary>
    private List<GameObject> heroes = new List<GameObject>();
    /// <summary>
    /// Selected hero, kept in the range 1..limite.
    /// </summary>
    private int index = 1;
    /// <summary>
    /// Number of hero prefabs loaded (GGShop1 and GGShop2). Every value from 1 to limite must be a
    /// key in HeroData.
    /// </summary>
    private int limite = 2;


    public void Awake()
    {
  
    }
    public void OnDestroy()
    {

    }
    void Start()
    {
   

        for (int i = 0; i < limite; i++)
        {
            // For example, i = 1 gives "prefab/hero/GGShop2".
            string str = "prefab/hero/GGShop" + (i + 1).ToString();
            GameObject hero = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
            hero.SetActive(false);
            // Every hero is placed at the same local position and turned 173 degrees around Y, so
            // only one may be active at a time.
            hero.transform.localPosition = new Vector3(0, -0.78f, 0.67f);
            hero.transform.localEulerAngles = new Vector3(0, 173, 0);
            heroes.Add(hero);
        }

        this.RefreshBow();
        this.RefreshUI();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickLeft()
    {
        index--;
        // With limite 2, stepping left from 1 wraps to 2.
        if (index == 0)
        {
            index = limite;
         

        }
        this.RefreshBow();
        this.RefreshUI();
    }

    public void OnClickRight()
    {
        index++;
        // Stepping right from 2 gives 3, which wraps back to 1.
        if (index == limite + 1)
        {
            index = 1;
        }
        this.RefreshBow();
        this.RefreshUI();
    }

    /// <summary>
    /// Activates heroes[index - 1] and deactivates the other one.
    /// </summary>
    public void RefreshBow()
    {
        for (int i = 0; i < limite; i++)
        {
            if (i + 1 == index)
            {
                heroes[i].SetActive(true);
            }
            else
            {
                heroes[i].SetActive(false);
            }
        }
    }


    public void RefreshUI()
    {
        // This reads the lowercase name and price fields of HeroData.
        this.bowName.text = GameData.GetInstance().HeroData[index].name;
        this.Price.text = GameData.GetInstance().HeroData[index].price.ToString();
        // Chooses the button state from the player's ownership and equip state for this hero.
        if (UserData.GetInstance().HaveOwnHero(index)) //拥有
        {
            if (UserData.GetInstance().HaveEquipHero(index))   //装备中
            {
                this.EquipTxt.text = "Equiped";
                // Half-alpha label and disabled button while this hero is the equipped one.
                this.EquipTxt.color = new Color(1, 1, 1, 0.5f);
                this.Equip.interactable = false;
                this.EquipTxt.gameObject.SetActive(true);
                this.Price.gameObject.SetActive(false);
                this.Coin.gameObject.SetActive(false);
            }
            else
            {
                this.EquipTxt.text = "Equip";
                this.EquipTxt.color = new Color(1, 1, 1, 1);
                this.Equip.interactable = true;
                this.EquipTxt.gameObject.SetActive(true);
                this.Price.gameObject.SetActive(false);
                this.Coin.gameObject.SetActive(false);
            }
        }
        else  //未拥有
        {
            this.Price.text = GameData.GetInstance().HeroData[index].price.ToString();
            // Not owned: the price and coin icon are shown, and the button stays clickable so a
            // purchase can be tried.
            this.Equip.interactable = true;
            this.EquipTxt.gameObject.SetActive(false);
            this.Price.gameObject.SetActive(true);
            this.Coin.gameObject.SetActive(true);
        }

        tgroup.RefreshToggle(index);

    }


    /// <summary>
    /// Destroys both models and empties the list. The Count checks in OnEnable and OnDisable then
    /// keep those callbacks from touching them.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < limite; i++)
        {
            GameObject.Destroy(heroes[i]);
        }
        heroes.Clear();
    }


    public void HideBows()
    {
        for (int i = 0; i < limite; i++)
        {
            if (heroes[i])
            {
                heroes[i].SetActive(false);
            }
        }
    }
    public void OnDisable()
    {
        // OnEnable runs before Start fills the list, so both callbacks check Count first.
        if (heroes != null && heroes.Count != 0)
        {
            HideBows();
        }

    }

    public void OnEnable()
    {
        if (heroes != null && heroes.Count != 0)
        {
            RefreshBow();
        }
    }

    /// <summary>
    /// Does nothing for a hero that is owned and already equipped.
    /// </summary>
    public void OnEquipClick()
    {
        if (UserData.GetInstance().HaveOwnHero(index))   //拥有
        {
            if (!UserData.GetInstance().HaveEquipHero(index))   //未装备中
            {
                UserData.GetInstance().EquipHero(index);
                this.RefreshUI();
            }
        }
        else
        {
            // For example, with 1000 coins and a price of 800 the hero is unlocked, 800 is taken
            // off and the hero is equipped.
            if (UserData.GetInstance().GetCoin() >= GameData.GetInstance().HeroData[index].price)
            {
                UserData.GetInstance().UnlockHero(index);
                UserData.GetInstance().AddCoin(-GameData.GetInstance().HeroData[index].price);
                UserData.GetInstance().EquipHero(index);
                this.RefreshUI();
            }
            else
            {
                // Not enough coins: the scene listens for this message and opens the coin purchase
                // panel.
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_PopCoinNotEnough", null);

            }
        }
    }

}
