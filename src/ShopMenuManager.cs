/*
 * Runs the shop screen. Awake fills the item list from the "ShopItem" data table. Start restores
 * owned flags from PlayerPrefs, builds one UI row per item and connects Android in-app billing for
 * the single gold product. Clicking a row goes through ItemSelectAlign, which collapses every row
 * from index 1 up and then expands the clicked row with its Buy, Equip or Unequip button; row 0
 * instead starts a real-money gold purchase. Billing runs through chained static callbacks (setup,
 * product retrieval, purchase, consume), and only the consume step adds gold and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnionAssets.FLE;

public class ShopMenuManager : MonoBehaviour
{
    public GameObject ShopMenu;
    public RectTransform ShopScrollPanalTr;
    public GameObject ShopContentPrefab;
    public GameObject NotEnoughMoneyObj;

    /// <summary>
    /// Rows 0 to 3 must already exist in the Inspector because Awake writes into them by index;
    /// later rows are appended from the data table. Row 0 is the gold purchase, rows 1 and 2 depend
    /// on heart counts, and row 3 is priced by HeartEmptyPriceReset.
    /// </summary>
    public List<ShopItem> ShopItems;

    int totalItems;

    public Text shopGoldText;

    public int itemHeight = 140;
    public int electedItemHeight = 219;
    /// <summary>
    /// Index of the expanded row: -1 means none, and 0 is set after a gold purchase click. Update
    /// reads it to refresh rows 1 and 2.
    /// </summary>
    int currSelectedItemIdx = -1;

    float itemContentsHeight;
    Vector3 ShopInitPosition;
    public const string COINS_ITEM = "gold";
    public static Text StaticGoldText;
	/// <summary>
	/// Static so they outlive scene reloads: _isInited turns true once product details load, and
	/// ListnersAdded stops billing listeners from being registered twice.
	/// </summary>
	private static bool _isInited;
	private static bool ListnersAdded;

    GetShopDataList shopdata;
    string GM_Item = "GM_Item";

    /// <summary>
    /// Gold granted per consumed gold purchase, read from the price column of data row 0; static
    /// because the billing callbacks are static.
    /// </summary>
    public static int BuyGoldVal = 1000;

    private static Dictionary<string, int> hk;

    public int HeartSlotPrice1 = 300;
    public int HeartSlotPrice2 = 1000;

    void Awake()
    {
        // Needs at least five data rows, since rows 0 to 4 are read by index; every price read
        // with int.Parse must be a plain integer or Awake throws.
        shopdata = new GetShopDataList("ShopItem");
        shopdata.Load ();
        ShopItems [0].ItemName = shopdata.dataList [0].ItemName;
        BuyGoldVal=int.Parse(shopdata.dataList [0].ItemPrice);

        ShopItems [1].ItemName = shopdata.dataList [1].ItemName;
        ShopItems [2].ItemName = shopdata.dataList [2].ItemName;
        ShopItems [3].ItemName = shopdata.dataList [3].ItemName;
        ShopItems [2].Price = int.Parse (shopdata.dataList [2].ItemPrice);
        ShopItems [2].priceText = shopdata.dataList [2].ItemPrice+"G";

        HeartSlotPrice1 = int.Parse(shopdata.dataList [3].ItemPrice);
        HeartSlotPrice2 = int.Parse(shopdata.dataList [4].ItemPrice);

        // Data rows from 5 on become new items appended after the Inspector rows, so with four
        // Inspector rows, data row 5 becomes item 4.
        for (int i=5; i<shopdata.dataList.Count; i++) {
            ShopItem newItem=new ShopItem ();
            newItem.ItemName=shopdata.dataList [i].ItemName;
            newItem.Price=int.Parse (shopdata.dataList [i].ItemPrice);
            newItem.priceText = shopdata.dataList [i].ItemPrice+"G";
            ShopItems.Add (newItem);
        }
       
    }
	// Use this for initialization
	void Start () {
        // Order matters: Load must set isOwnd before ShopItemsInit decides whether to show a
        // price, and HeartEmptyPriceReset inside ShopItemsInit reads HeartEmpty.
        Load();
        GameManager.Instance.HeartEmptyInit();
		ShopItemsInit();
		Billinginit();

		// Kept static so the static consume callback can update the gold label while this shop is
		// open.
		StaticGoldText = shopGoldText;
	}	
	public static bool isInited{
		get{return _isInited;}
	}
	/// <summary>
	/// Registers the gold product and three listeners, then starts the store connection; the next
	/// steps run in OnBillingConnected and OnRetriveProductsFinised.
	/// </summary>
	public static void Billinginit() {
		if(ListnersAdded) {
			return;
		}
		
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (COINS_ITEM);

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnProductPurchased);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", OnProductConsumed);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);

		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore(GameManager.Instance.GetBuillingID());
		ListnersAdded = true;
	}
	public static void purchase(string SKU) {
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(SKU);
	}
	public static void consume(string SKU) {
		SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(SKU);
	}
	/// <summary>
	/// Consuming right after purchase lets the gold product be bought again; the gold itself is
	/// added only when the consume succeeds.
	/// </summary>
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase ) {
		consume(COINS_ITEM);
	}


	/// <summary>
	/// Only the gold SKU changes state: it adds BuyGoldVal, saves and refreshes the label. Example:
	/// 500 gold with BuyGoldVal 1000 becomes 1500.
	/// </summary>
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        switch (purchase.SKU)
        {
            case COINS_ITEM:
                GameManager.Instance.Gold += BuyGoldVal;
			GameManager.Instance.Save ();

                // A destroyed Text compares equal to null in Unity, so once this shop is gone the
                // label is looked up through the object tagged GOLDTEXT.
                if (StaticGoldText!=null)
                {
                    StaticGoldText.text = GameManager.Instance.Gold.ToString();
                }
                else
                {
				GameObject.FindWithTag("GOLDTEXT").gameObject.GetComponent<Text>().text=GameManager.Instance.Gold.ToString();
                }

                break;
        }
	}
	/// <summary>
	/// Failed purchases are ignored; a success moves on to consuming the product.
	/// </summary>
	private static void OnProductPurchased(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
				OnProcessingPurchasedProduct(result.purchase);
		} else {
		}
	}
	private static void OnProductConsumed(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
				OnProcessingConsumeProduct(result.purchase);
		} else {
		}
	}
	private static void OnBillingConnected(CEvent e) {
		BillingResult result = e.data as BillingResult;
		// Each setup listener removes itself, so a later setup event does not rerun this chain.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished",OnBillingConnected);
		if(result.isSuccess) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
		}
		
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	private static void OnRetriveProductsFinised(CEvent e) {
		BillingResult result = e.data as BillingResult;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		if(result.isSuccess) {
				UpdateStoreData();
			// Set only after product details arrive and any leftover consume has been requested.
			_isInited = true;
		} else {
		}
	}

	private static void UpdateStoreData() {
		// A gold purchase still owned at startup is consumed now, which adds its gold through the
		// consume callback.
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(COINS_ITEM)){
				consume (COINS_ITEM);

		}
	}
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainButtonClick();
        }
		// While Load_adsense returns true and row 1 or 2 is expanded, their buy buttons are hidden
		// again once hearts are full.
		if (GameManager.Instance.Load_adsense ()) {
            if (currSelectedItemIdx == 1 || currSelectedItemIdx == 2){
				Shop_HeartItemReAlign ();
            }
            else
            {

            }
		}
    }

    void OnDestroy()
    {
        Save();
    }

    public void Save()
    {
        // Each flag is stored as the string True or False under the item name, so items with the
        // same name share one key.
        foreach (var s in ShopItems)
        {
            PlayerPrefs.SetString(s.ItemName, s.isOwnd.ToString());
        }
    }

    public void Load()
    {
        for (int i = 0; i < ShopItems.Count; i++)
        {
            if (PlayerPrefs.HasKey(ShopItems[i].ItemName))
            {
                // bool.Parse reads back the strings Save wrote; a missing key means not owned.
                ShopItems[i].isOwnd = bool.Parse(PlayerPrefs.GetString(ShopItems[i].ItemName));
            }
            else
            {
                ShopItems[i].isOwnd = false;
            }
        }
    }
	
	public void HeartEmptyPriceReset()
	{
		// HeartEmpty 1 and 2 pick the two slot prices; 3 only changes the label to Sold Out and
		// leaves Price as it was; any other value leaves item 3 unchanged.
		if (GameManager.Instance.HeartEmpty==1) {
			ShopItems [3].Price = HeartSlotPrice1;
			ShopItems [3].priceText = ShopItems [3].Price.ToString () + "G";
		} else if (GameManager.Instance.HeartEmpty == 2) {
			ShopItems [3].Price = HeartSlotPrice2;
			ShopItems [3].priceText = ShopItems [3].Price.ToString () + "G";
		} else if(GameManager.Instance.HeartEmpty ==3){ 
			ShopItems [3].priceText = "Sold Out";
		}
	}

	

	// 맨처음 리스트 뿌려줌
    public void ShopItemsInit()
    {
		HeartEmptyPriceReset ();

        totalItems = ShopItems.Count;
        shopGoldText.text = GameManager.Instance.Gold.ToString();

        for (int i = 0; i < ShopItems.Count; i++)
        {


            GameObject ShopItemObj = Instantiate(ShopContentPrefab) as GameObject;
            ShopItemObj.transform.SetParent(ShopScrollPanalTr);
            ItemContent shopItemConts = ShopItemObj.gameObject.GetComponent<ItemContent>();

            shopItemConts.setInitItem(ShopItems[i], i, ShopItemObj,
                                      ShopItems[i].isOwnd,ShopItems[i].HeartBuy,
				ShopItems[i].isGoldBuy);
            // SetParent keeps the world transform by default, which can leave the row scaled
            // inside the canvas, so the scale is reset.
            ShopItemObj.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            // Owned rows show no price.
            if (!ShopItems[i].isOwnd)
            {
                shopItemConts.ItemPriceText.text = ShopItems[i].priceText;
            }
            else {
                shopItemConts.ItemPriceText.text = string.Empty;
            }
            
            // The row whose name matches the equipped item gets its check mark.
            if(GameManager.Instance.currentPochName == ShopItems[i].ItemName)
            {
                ShopItems[i].ShopGameObj.GetComponent<ItemContent>().CheckedObj.SetActive(true);
            }
        }
    }

    // 장착시 
    public void SelectEquipAlign()
    {
        // Row 0 is skipped; all marks are cleared, then only the equipped item's row is marked.
        for (int i = 1; i < ShopItems.Count; i ++)
        {
            ShopItems[i].ShopGameObj.GetComponent<ItemContent>().CheckedObj.SetActive(false);
            if (GameManager.Instance.currentPochName == ShopItems[i].ItemName)
            {
                ShopItems[i].ShopGameObj.GetComponent<ItemContent>().CheckedObj.SetActive(true);
            }
        }
    }


    // 클릭시
    public void ItemSelectAlign(ShopItem selectedItem)
    {
		// Every row from 1 up is collapsed to itemHeight with its background and buttons hidden,
		// so the branch below alone decides what shows.
		for (int i = 1; i < ShopItems.Count; i ++)
		{
			ShopItems[i].Selected = false;
			ShopItems[i].ShopGameObj.GetComponent<ItemContent>().SelectedBackGround.SetActive(false);
			ShopItems[i].ShopGameObj.GetComponent<LayoutElement>().preferredHeight = itemHeight;

			ShopItems[i].BuyButton.SetActive(false);
			ShopItems[i].EquipButton.SetActive(false);
			ShopItems[i].UnEquipbutton.SetActive(false);
            SelectEquipAlign();
		}
        if (selectedItem.ItemIdx > 0)
        {
            // A new row expands to 240 and a second click on the expanded row collapses it.
            // Example: clicking row 4 twice moves currSelectedItemIdx from -1 to 4 and back to -1.
            if (currSelectedItemIdx != selectedItem.ItemIdx)
            {
				currSelectedItemIdx = selectedItem.ItemIdx;
				selectedItem.ShopGameObj.GetComponent<LayoutElement>().preferredHeight = 240;
				selectedItem.ShopGameObj.GetComponent<ItemContent>().SelectedBackGround.SetActive(true);
                // Selected is set only when the clicked row is the last one.
                if (selectedItem.ItemIdx == ShopItems.Count-1)
                {
					selectedItem.Selected = true;
                }
                if (selectedItem.isOwnd)
                {
               
                    if (GameManager.Instance.currentPochName == selectedItem.ItemName)
                    {
                        selectedItem.UnEquipbutton.SetActive(true);
                        selectedItem.ShopGameObj.GetComponent<ItemContent>().CheckedObj.SetActive(true);
                    }
                    else {
                        selectedItem.EquipButton.SetActive(true);
                        selectedItem.ShopGameObj.GetComponent<ItemContent>().CheckedObj.SetActive(false);
                    }
                }
                else
                {
                    Debug.Log("Selected Item Index No : "+selectedItem.ItemIdx);

					Debug.Log ("GameManager.Instance.GetHeartFull() : " + GameManager.Instance.GetHeartFull ());
					Debug.Log ("GameManager.Instance.HeartEmpty : " + GameManager.Instance.HeartEmpty);
					
					
					// Rows 1 and 2 can be bought only while GetHeartFull differs from HeartEmpty;
					// row 3 stops selling when HeartEmpty reaches 3, matching its Sold Out label.
					if(selectedItem.ItemIdx == 1 || selectedItem.ItemIdx == 2) {
						if(GameManager.Instance.GetHeartFull () == GameManager.Instance.HeartEmpty) {
							selectedItem.BuyButton.SetActive(false);
						}else {
							selectedItem.BuyButton.SetActive(true);
						}
						
					}else if(selectedItem.ItemIdx == 3) {
						if(GameManager.Instance.HeartEmpty == 3) { 
							selectedItem.BuyButton.SetActive(false);
						}else {
							selectedItem.BuyButton.SetActive(true);
						}
						
					}else{
						selectedItem.BuyButton.SetActive(true);
					}
                }
            }
            else
            {
                currSelectedItemIdx = -1;
                selectedItem.ShopGameObj.GetComponent<LayoutElement>().preferredHeight = itemHeight;
				for (int i = 1; i < ShopItems.Count; i++)
				{
					selectedItem.Selected = false;
				}
           
            }
        }
        else {
            // Row 0 does not expand; it launches the Android gold purchase, and the gold arrives
            // in the consume callback.
            currSelectedItemIdx = 0;
        for (int i = 1; i < ShopItems.Count; i ++)
        {
				selectedItem.Selected = false;
                
        }
            purchase (COINS_ITEM);
        }
        
    }


    public void Shop_HeartItemReAlign()
    {
        Debug.Log("HeHEeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");

        if (GameManager.Instance.GetHeartFull() == GameManager.Instance.HeartEmpty)
        {
            ShopItems[1].BuyButton.SetActive(false);
            ShopItems[2].BuyButton.SetActive(false);
        }   
    }


    public void MainButtonClick()
    {
        // Both scene exits save ownership first, then set the game state before loading the next
        // scene.
        Save();
        GameManager.Instance.SetCurrentState(GameStates.MAINMENU);
        Application.LoadLevel("MainMenu");
    }

    public void GameSceneLoad()
    {
        Save();
        GameManager.Instance.SetCurrentState(GameStates.READY);
        Application.LoadLevel("GameScene");
    }

	public void NotEnoughMoneyDisable()
	{
		NotEnoughMoneyObj.SetActive (false);
	}
}
