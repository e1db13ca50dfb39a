/*
 * Runs the bow tab of the shop. It shows one of four bow models at a time and lets the player
 * equip the shown bow or buy it. Start loads a shop effect and every bow model, then shows the
 * first one. The left and right buttons move a 1-based index that wraps at both ends, then call
 * RefreshBow and RefreshUI. The index is used directly as the key into GameData.bowData and the
 * UserData bow checks, while the bows list is 0-based. OnEquipClick either equips a bow the player
 * owns, buys and equips it when there are enough coins, or broadcasts Msg_PopCoinNotEnough.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BowPanel : MonoBehaviour
{
    public Text bowName;    //弓名称
    public Text Price;     //弓价格
    public Text Desc;      //装备描述
    public Text EquipTxt;
    public Image Coin;
    /// <summary>
    /// Shop effect instance. It has no parent, so OnDestroy removes it, and OnEnable and OnDisable
    /// show and hide it.
    /// </summary>
    private GameObject effect;
    public Button Equip;
    public ShopToggleGroup tgroup;
    private List<GameObject> bows = new List<GameObject>();
    /// <summary>
    /// Selected bow, kept in the range 1..limite. Its model is bows[index - 1].
    /// </summary>
    private int index = 1;
    /// <summary>
    /// Number of bow prefabs loaded (gong1..gong4). Every value from 1 to limite must be a key in
    /// bowData.
    /// </summary>
    private int limite = 4;
    // Use this for initialization

    public void Awake()
    {


    }
    public void OnDestroy()
    {
        if (effect)
        {
            GameObject.Destroy(effect.gameObject);
        }
    }
    void Start()
    {
        effect = GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/shopeffect")) as GameObject;

      
        for (int i = 0; i < limite; i++)
        {
            // For example, i = 0 gives "prefab/bow/gong1".
            string str = "prefab/bow/gong" + (i + 1).ToString();
            GameObject bow = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
            // Unlike the arrow tab, the models keep their prefab scale and layer and get no
            // rotating component here.
            bow.SetActive(false);
            bows.Add(bow);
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
        // Wraps backwards: index 1 becomes 0, which is replaced by limite (4).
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
        // Wraps forwards: index 4 becomes 5, which is replaced by 1.
        if (index == limite + 1)
        {
            index = 1;
        }
        this.RefreshBow();
        this.RefreshUI();
    }

    /// <summary>
    /// Shows only bows[index - 1]. For example, index 2 shows bows[1] and hides the other three.
    /// </summary>
    public void RefreshBow()
    {
        for (int i = 0; i < limite; i++)
        {
            if (i + 1 == index)
            {
                bows[i].SetActive(true);
            }
            else
            {
                bows[i].SetActive(false);
            }
        }
    }


    public void RefreshUI()
    {
        this.bowName.text = GameData.GetInstance().bowData[index].Name;
        this.Price.text = GameData.GetInstance().bowData[index].Price.ToString();
        this.Desc.text = GameData.GetInstance().bowData[index].Desc;

        // Chooses the label and button state from whether the bow is owned and whether it is
        // equipped.
        if (UserData.GetInstance().HaveOwnBow(index)) //拥有
        {
            if (UserData.GetInstance().HaveEquipBow(index))   //装备中
            {
                this.EquipTxt.text = "Equiped";
                // The label is at half alpha and the button disabled while this bow is the
                // equipped one.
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
            this.Price.text = GameData.GetInstance().bowData[index].Price.ToString();
            // Not owned: the price and coin icon are shown, and the button stays clickable so
            // OnEquipClick can attempt the purchase.
            this.Equip.interactable = true;
            this.EquipTxt.gameObject.SetActive(false);
            this.Price.gameObject.SetActive(true);
            this.Coin.gameObject.SetActive(true);
        }

        tgroup.RefreshToggle(index);

    }


    /// <summary>
    /// Destroys the models and empties the list. The Count checks in OnEnable and OnDisable then
    /// keep those callbacks from touching the models.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < limite; i++)
        {
            GameObject.Destroy(bows[i]);
        }
        bows.Clear();
    }


    public void HideBows()
    {
        for (int i = 0; i < limite; i++)
        {
            // Unity's bool check skips models that have already been destroyed.
            if (bows[i])
            {
                bows[i].SetActive(false);
            }
        }
    }
    public void OnDisable()
    {
        // OnEnable fires before Start has filled the list, so the Count check keeps both callbacks
        // from indexing an empty list.
        if (bows != null && bows.Count != 0)
        {
            HideBows();
        }
        if (effect)
        {
            effect.SetActive(false);
        }

    }

    public void OnEnable()
    {
        if (bows != null && bows.Count != 0)
        {
            RefreshBow();
        }
        if (effect)
        {
            effect.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing for a bow that is owned and already equipped.
    /// </summary>
    public void OnEquipClick()
    {
        if (UserData.GetInstance().HaveOwnBow(index))   //拥有
        {
            if (!UserData.GetInstance().HaveEquipBow(index))   //未装备中
            {
                UserData.GetInstance().EquipBow(index);
                this.RefreshUI();

                MicData data = new MicData("equip", false);
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);

            }
        }
        else
        {
            // Buys only when coins are at least the price. For example, 200 coins against a price
            // of 200 passes.
            if (UserData.GetInstance().GetCoin() >= GameData.GetInstance().bowData[index].Price)
            {
                // The bow is unlocked, then the coins are taken, then it is equipped, and only
                // then does RefreshUI read the new state.
                UserData.GetInstance().UnlockBow(index);
                UserData.GetInstance().AddCoin(-GameData.GetInstance().bowData[index].Price);
                UserData.GetInstance().EquipBow(index);
                this.RefreshUI();
                MicData data = new MicData("equip", false);
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);
            }
            else
            {
                // Asks the scene to open the coin purchase panel.
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_PopCoinNotEnough",null);

            }
        }
    }

}
