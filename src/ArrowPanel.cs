/*
 * Runs the arrow tab of the shop. It shows one of six spinning arrow models at a time and lets the
 * player equip the shown arrow or buy it. Start loads a shop effect and every arrow model, then
 * shows the first one. The left and right buttons move a 1-based index that wraps at both ends,
 * then call RefreshBow and RefreshUI in that order. The same index is used directly as the key
 * into GameData.arrowData and into the UserData ownership checks, while the arrows list is
 * 0-based. OnEquipClick either equips an arrow the player owns, buys it when there are enough
 * coins, or broadcasts Msg_PopCoinNotEnough.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArrowPanel : MonoBehaviour
{
    public Text bowName;  
    public Text Price;     
    public Text Desc;     
    public Text EquipTxt;

    public Image Coin;
    
    /// <summary>
    /// Shop effect instance made in Start. It is shown and hidden with the panel and destroyed in
    /// OnDestroy.
    /// </summary>
    private GameObject effect;
    public Button Equip;
    public ShopToggleGroup tgroup;
    private List<GameObject> arrows = new List<GameObject>();
    /// <summary>
    /// Selected arrow, kept in the range 1..limite. The model for it is arrows[index - 1].
    /// </summary>
    private int index = 1;
    /// <summary>
    /// Number of arrow prefabs loaded (jian1..jian6) and the upper bound of index. Every value from
    /// 1 to limite is used as a key into arrowData.
    /// </summary>
    private int limite = 6;
    // Use this for initialization

    public void Awake()
    {


    }
    /// <summary>
    /// The effect is instantiated with no parent, so it does not go away with this panel and must
    /// be destroyed here.
    /// </summary>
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
            // For example, i = 0 gives "prefab/arrow/jian1", so the prefab numbers match the
            // 1-based index.
            string str = "prefab/arrow/jian" + (i + 1).ToString();
            GameObject arrow = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
            arrow.transform.localScale = Vector3.one * 1.4f;
            arrow.layer = LayerMask.NameToLayer("shop");
            // Each model starts hidden; RefreshBow then turns on only the selected one.
            arrow.SetActive(false);
            // ArrowAround turns the model by 3 degrees around its local Z axis every frame.
            arrow.AddComponent<ArrowAround>();
            arrows.Add(arrow);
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
        // Wraps backwards: index 1 becomes 0, which is replaced by limite (6).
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
        // Wraps forwards: index 6 becomes 7, which is replaced by 1.
        if (index == limite + 1)
        {
            index = 1;
        }
        this.RefreshBow();
        this.RefreshUI();
    }

    /// <summary>
    /// Activates only the model at position index - 1 and hides the rest. For example, index 3
    /// shows arrows[2].
    /// </summary>
    public void RefreshBow()
    {
        for (int i = 0; i < limite; i++)
        {
            if (i + 1 == index)
            {
                arrows[i].SetActive(true);
            }
            else
            {
                arrows[i].SetActive(false);
            }
        }
    }


    public void RefreshUI()
    {
        this.bowName.text = GameData.GetInstance().arrowData[index].Name;
        this.Price.text = GameData.GetInstance().arrowData[index].Price.ToString();
        this.Desc.text = GameData.GetInstance().arrowData[index].Desc;

        // Three states follow: owned and equipped, owned but not equipped, and not owned.
        if (UserData.GetInstance().HaveOwnArrow(index)) //拥有
        {
            if (UserData.GetInstance().HaveEquipArrow(index))   //装备中
            {
                this.EquipTxt.text = "Equiped";
                // The text is dimmed to half alpha and the button disabled, because equipping
                // again would do nothing.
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
            this.Price.text = GameData.GetInstance().arrowData[index].Price.ToString();
            // The button stays clickable here so that OnEquipClick can try the purchase.
            this.Equip.interactable = true;
            this.EquipTxt.gameObject.SetActive(false);
            this.Price.gameObject.SetActive(true);
            this.Coin.gameObject.SetActive(true);
        }

        // Passes the current 1-based index on to the toggle group.
        tgroup.RefreshToggle(index);

    }


    /// <summary>
    /// Destroys the models and empties the list. The Count checks in OnEnable and OnDisable then
    /// skip any work on the models.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < limite; i++)
        {
            GameObject.Destroy(arrows[i]);
        }
        arrows.Clear();
    }


    public void HideBows()
    {
        for (int i = 0; i < limite; i++)
        {
            // Unity's bool check on a GameObject also fails for an object that has been destroyed.
            if (arrows[i])
            {
                arrows[i].SetActive(false);
            }
        }
    }
    public void OnDisable()
    {
        // OnEnable runs before Start on first activation, when the list is still empty, so both
        // callbacks only touch the models once they exist.
        if (arrows != null && arrows.Count != 0)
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
        if (arrows != null && arrows.Count != 0)
        {
            RefreshBow();
        }

      

        if (effect)
        {
            effect.SetActive(true);
        }
    
    }

    /// <summary>
    /// Does nothing when the arrow is owned and already equipped.
    /// </summary>
    public void OnEquipClick()
    {
        if (UserData.GetInstance().HaveOwnArrow(index))   //拥有
        {
            if (!UserData.GetInstance().HaveEquipArrow(index))   //未装备中
            {
                UserData.GetInstance().EquipArrow(index);
                this.RefreshUI();
                MicData data = new MicData("equip", false);
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);
            }
        }
        else
        {
            // For example, with 500 coins and a price of 300 the arrow is unlocked, 300 is taken
            // off and the arrow is equipped.
            if (UserData.GetInstance().GetCoin() >= GameData.GetInstance().arrowData[index].Price)
            {
                UserData.GetInstance().UnlockArrow(index);
                UserData.GetInstance().AddCoin(-GameData.GetInstance().arrowData[index].Price);
                UserData.GetInstance().EquipArrow(index);
                // RefreshUI runs after the UserData changes so it reads the new owned and equipped
                // state.
                this.RefreshUI();
                MicData data = new MicData("equip", false);
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);
            }
            else
            {
                // In the shown scenes, SceneMap and SceneShop answer this message by opening the
                // coin purchase panel.
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_PopCoinNotEnough",null);

            }
        }
    }

}
