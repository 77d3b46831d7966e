using UnityEngine;

/// <summary>
/// One shop entry; the first four are set in the inspector, the characters come from ShopItem.csv.
/// </summary>
[System.Serializable]
public class ShopItem
{
    public string ItemName;
    public int Price;
    public string priceText;
    public Sprite ItemSprite;
    public int ItemIdx;
    public GameObject ShopGameObj;
    public GameObject BuyButton;
    public GameObject EquipButton;
    public GameObject UnEquipbutton;
    public bool isOwnd;
    public bool HeartBuy;
    public bool isGoldBuy;
    public bool Selected;
}
