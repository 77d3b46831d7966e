/*
 * Drives one row of the shop list: fills its name, price and icon, and handles its buy, equip and
 * unequip buttons. setInitItem binds a ShopItem to the row and stores the row's index and button
 * objects on it, taking the display data for pochList items from GameManager.Instance.pochList.
 * BuyButtonClick branches on ItemIdx: pochList items are bought with gold and equipped at once,
 * index 1 triggers an ad, 2 fills a heart and 3 adds a heart slot. Equip and unequip set
 * GameManager.Instance.currentPochName and ask ShopMenuManager to realign the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemContent : MonoBehaviour
{
    public Text ItemNameText;
    public Text ItemPriceText;
    public Image ItemImage;
    public GameObject BuyButton;
    public GameObject EquipButton;
    public GameObject UnEquipbutton;
    public GameObject SelectedBackGround;
    public GameObject CheckedObj;

    private ShopMenuManager shopMenuManager;

    public ShopItem item;
    void Start()
    {
        // The manager is found by object name in Start, so the click handlers below rely on Start
        // having run.
        shopMenuManager = GameObject.Find("ShopMenuManager").gameObject.GetComponent<ShopMenuManager>();
    }

    void Update()
    {

    }

    public void setInitItem(ShopItem item, int idx, GameObject Obj, bool isOwnd, bool heartBuy, bool goldBuy)
    {
        // Heart and gold items take their name and sprite from the ShopItem itself and always
        // start unowned. Other items are matched by name against pochList and take name and icon
        // from the match; with no match, this.item and the row's texts stay as they were.
        if (heartBuy || goldBuy)
        {
            this.item = item;
            SetItemName(item.ItemName);
            SetItemSprite(item.ItemSprite);
            SetItemPrice(item.Price);

            this.item.ItemIdx = idx;
            this.item.ShopGameObj = Obj;
            this.item.BuyButton = BuyButton;
            this.item.EquipButton = EquipButton;
            this.item.UnEquipbutton = UnEquipbutton;
            this.item.isOwnd = false;
        }
        else
        {
            for (int i = 0; i < GameManager.Instance.pochList.Count; i++)
            {
                if (item.ItemName == GameManager.Instance.pochList[i].pochName)
                {
                    this.item = item;
                    SetItemName(GameManager.Instance.pochList[i].pochName);
                    SetItemSprite(GameManager.Instance.pochList[i].itemIcon);
                    SetItemPrice(item.Price);
                    this.item.ItemIdx = idx;
                    this.item.ShopGameObj = Obj;
                    this.item.BuyButton = BuyButton;
                    this.item.EquipButton = EquipButton;
                    this.item.UnEquipbutton = UnEquipbutton;
                    this.item.isOwnd = isOwnd;
                    break;
                }
            }
        }
    }

    public void ItemSelected()
    {
        shopMenuManager.ItemSelectAlign(item);
    }

    public void SetItemName(string name)
    {
        ItemNameText.text = name;
    }

    public void SetItemPrice(int price)
    {
        ItemPriceText.text = price.ToString();
    }

    public void SetItemSprite(Sprite sprite)
    {
        ItemImage.sprite = sprite;
        ItemImage.SetNativeSize();
    }
    
    void OnPress()
    {
        shopMenuManager.ItemSelectAlign(item);
    }
    
    public void BuyButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        Debug.Log(item.ItemName);
        if (item.ItemIdx > 0 && !item.isGoldBuy && !item.HeartBuy)
        {
            if (GameManager.Instance.Gold >= item.Price)
            {
                // After a purchase the row ends with Buy hidden, Unequip and the check mark shown
                // and the price cleared. Equip is switched on and then off again, and the item is
                // equipped at once through currentPochName.
                GameManager.Instance.Gold -= item.Price;
                item.isOwnd = true;
                BuyButton.SetActive(false);
                EquipButton.SetActive(true);
                shopMenuManager.shopGoldText.text = GameManager.Instance.Gold.ToString();
                GameManager.Instance.currentPochName = item.ItemName;
                EquipButton.SetActive(false);
                UnEquipbutton.SetActive(true);
                CheckedObj.SetActive(true);
                ItemPriceText.text = string.Empty;
                shopMenuManager.SelectEquipAlign();
            }
            else
            {
                shopMenuManager.NotEnoughMoneyObj.SetActive(true);
            }
        }
        // The list is realigned one second after the ad call through Invoke, which counts scaled
        // time.
        if (item.ItemIdx == 1)
        {
            GameManager.Instance.Call_adsense(true);
            Invoke("Shop_HeartItemReAlign",1f);
        }

        if (item.ItemIdx == 2)
        {

            if (GameManager.Instance.Gold >= item.Price)
            {
                // A heart is bought only while filled hearts are fewer than HeartEmpty. With
                // HeartEmpty 3, two filled and enough gold: gold drops by Price, filled becomes 3,
                // and the check below hides Buy.
                if (GameManager.Instance.GetHeartFull() < GameManager.Instance.HeartEmpty)
                {
                    GameManager.Instance.Gold -= item.Price;
                    GameManager.Instance.IncHeartFull();
                    shopMenuManager.shopGoldText.text = GameManager.Instance.Gold.ToString();
                }
            }
            else
            {
                shopMenuManager.NotEnoughMoneyObj.SetActive(true);
            }
            
            // This check runs even when gold was short, so a click on a row whose hearts are
            // already full hides its Buy button.
            if (GameManager.Instance.GetHeartFull() == GameManager.Instance.HeartEmpty)
            {
                item.BuyButton.SetActive(false);
            }
        }
        if (item.ItemIdx == 3)
        {
            if (GameManager.Instance.Gold >= item.Price)
            {
                // Slots are capped at 3. HeartEmptyPriceReset runs before the label is written, so
                // the label shows item.Price as it stands after the reset, followed by G, and
                // switches to Sold Out once the third slot is bought.
                if (GameManager.Instance.HeartEmpty < 3)
                {
                    GameManager.Instance.Gold -= item.Price;
                    GameManager.Instance.EmptyHeartInc();
                    shopMenuManager.shopGoldText.text = GameManager.Instance.Gold.ToString();
                    shopMenuManager.HeartEmptyPriceReset();
                    item.ShopGameObj.GetComponent<ItemContent>().ItemPriceText.text =
                        item.Price.ToString() + "G";
                    if (GameManager.Instance.HeartEmpty == 3)
                    {
                        item.ShopGameObj.GetComponent<ItemContent>().ItemPriceText.text =
                            "Sold Out";
                    }
                }
            }
            else
            {
                shopMenuManager.NotEnoughMoneyObj.SetActive(true);
            }
            if (GameManager.Instance.HeartEmpty == 3)
            {
                item.BuyButton.SetActive(false);
            }
        }
    }



    public void EquipButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        if (item.ItemIdx > 0)
        {
            GameManager.Instance.currentPochName = item.ItemName;
            EquipButton.SetActive(false);
            UnEquipbutton.SetActive(true);
            CheckedObj.SetActive(true);
            shopMenuManager.SelectEquipAlign();
        }
    }

    public void UnEquipButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        if (item.ItemIdx > 0)
        {
            // Unequipping restores the name Poch instead of leaving the name empty.
            GameManager.Instance.currentPochName = "Poch";
            EquipButton.SetActive(true);
            UnEquipbutton.SetActive(false);
            CheckedObj.SetActive(false);
            shopMenuManager.SelectEquipAlign();
        }
    }

    /// <summary>
    /// Invoke from BuyButtonClick needs a method on this component by name, so this forwards to
    /// ShopMenuManager.
    /// </summary>
    void Shop_HeartItemReAlign()
    {
        shopMenuManager.Shop_HeartItemReAlign();
    }
}
