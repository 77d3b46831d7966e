/*
 * Opens the shop scene with a chosen amount of gold, works its rows through host clicks such as
 * "ItemContent#5 ItemSelected", and checks prices, buttons, gold, hearts and the equipped
 * character. Rows are found by object name, in the order the engine holds them, and the tests
 * expect that index to match the number after # in a click. The rows are, in order: the gold pack,
 * the free heart, a heart, a heart slot and the two characters Poch and Puri.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static List<ItemContent> Rows()
    {
        // Rows are read anew on each call, so a row's state is always taken from the scene as it
        // is now.
        return Engine.objects.Where(g => g.name == "ItemContent").Select(g => g.GetComponent<ItemContent>()).ToList();
    }

    static void Shop(int gold)
    {
        GM.Gold = gold;
        Run("load ShopMenu");
    }

    [Fact]
    public void RowsShowNamesIconsPricesTheEquippedCharacterGoldAndHearts()
    {
        Shop(250);
        Assert.Equal(new[] { "Gold", "FreeHeart", "Heart", "HeartSlot", "Poch", "Puri" }, Rows().Select(r => r.ItemNameText.text));
        Assert.Equal(new[] { "GoldPack", "FreeHeart", "Heart", "HeartSlot", "Poch04", "Puri04" }, Rows().Select(r => r.ItemImage.sprite.name));
        // The two prices in dollars and for an ad differ from the gold prices; Poch costs 0G and
        // is equipped from the start.
        Assert.Equal(new[] { "$0.99", "AD", "100G", "300G", "0G", "500G" }, Rows().Select(r => r.ItemPriceText.text));
        Assert.Equal(new[] { false, false, false, false, true, false }, Rows().Select(r => r.CheckedObj.activeSelf));
        Assert.Equal(1000, ShopMenuManager.BuyGoldVal);
        Assert.Equal("250", Text("GoldText"));
        Assert.True(Obj("Heart0").activeSelf);
        Assert.Equal(1f, GM.heartList[0].heartFill.fillAmount);
    }

    [Fact]
    public void SelectingARowOpensItWithTheFittingButtonAndAgainClosesIt()
    {
        Shop(0);
        Run("click ItemContent#5 ItemSelected");
        ItemContent puri = Rows()[5];
        // Selecting a row grows it from 140 to 240 in height, and selecting it again shrinks it
        // back.
        Assert.Equal(240, puri.GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight);
        Assert.True(puri.SelectedBackGround.activeSelf);
        Assert.True(puri.BuyButton.activeSelf);
        Run("click ItemContent#5 ItemSelected");
        Assert.Equal(140, puri.GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight);

        Run("click ItemContent#2 ItemSelected");
        Assert.True(Rows()[2].SelectedBackGround.activeSelf);
        // With no gold the heart row offers no buy button, and selecting it closes the Puri row.
        Assert.False(Rows()[2].BuyButton.activeSelf);
        Assert.False(puri.BuyButton.activeSelf);

        GM.HeartEmpty = 3;
        Run("click ItemContent#3 ItemSelected");
        // With three slots there is no more slot to buy.
        Assert.False(Rows()[3].BuyButton.activeSelf);

        Rows()[4].item.isOwnd = true;
        Run("click ItemContent#4 ItemSelected");
        // A character that is already owned offers to unequip rather than equip.
        Assert.True(Rows()[4].UnEquipbutton.activeSelf);
        Assert.False(Rows()[4].EquipButton.activeSelf);
    }

    [Fact]
    public void BuyingEquippingAndUnequippingACharacter()
    {
        Shop(0);
        Run("click ItemContent#5 ItemSelected");
        Run("click ItemContent#5 BuyButtonClick");
        // With 0 gold, buying Puri for 500 only shows the warning, and Puri is not owned.
        Assert.True(Obj("NotEnoughMoney").activeSelf);
        Assert.False(Rows()[5].item.isOwnd);
        Run("click ShopMenuManager NotEnoughMoneyDisable");
        Assert.False(Obj("NotEnoughMoney").activeSelf);

        GM.Gold = 600;
        Run("click ItemContent#5 BuyButtonClick");
        Assert.True(Rows()[5].item.isOwnd);
        // At 600 gold, buying Puri leaves 100 (600 - 500); Puri is equipped at once and shows no
        // price.
        Assert.Equal(100, GM.Gold);
        Assert.Equal("100", Text("GoldText"));
        Assert.Equal("", Rows()[5].ItemPriceText.text);
        Assert.Equal("Puri", GM.currentPochName);
        Assert.Equal(new[] { false, true }, Rows().Skip(4).Select(r => r.CheckedObj.activeSelf));
        Assert.True(Rows()[5].UnEquipbutton.activeSelf);

        Run("click ItemContent#5 UnEquipButtonClick");
        Assert.Equal("Poch", GM.currentPochName);
        Assert.Equal(new[] { true, false }, Rows().Skip(4).Select(r => r.CheckedObj.activeSelf));
        Run("click ItemContent#5 EquipButtonClick");
        Assert.Equal("Puri", GM.currentPochName);

        Run("click ShopMenuManager GameSceneLoad");
        Run("tap");
        // The equipped character's sprite is used for the player in the next round.
        Assert.StartsWith("Puri", Get<SpriteRenderer>("Player").sprite.name);
    }

    [Fact]
    public void HeartRowsGiveAFreeHeartAHeartForGoldAndMoreSlots()
    {
        Shop(1400);
        // Empties the hearts so the free heart has a place to go.
        GM.HeartReset();
        Run("click ItemContent#1 ItemSelected");
        Assert.True(Rows()[1].BuyButton.activeSelf);
        Run("click ItemContent#1 BuyButtonClick");
        Assert.Equal(0, GM.GetHeartFull());
        // The free heart arrives a second later, and after that it can no longer be bought.
        Run("frames 60");
        Assert.Equal(1, GM.GetHeartFull());
        Assert.False(Rows()[1].BuyButton.activeSelf);

        Run("click ItemContent#2 BuyButtonClick");
        // With its one slot already full, the heart is not bought and no gold is spent.
        Assert.Equal(1400, GM.Gold);
        Run("click ItemContent#3 BuyButtonClick");
        Assert.Equal(2, GM.HeartEmpty);
        // The slot costs 300, leaving 1400 - 300 = 1100, and the next slot is priced 1000G.
        Assert.Equal(1100, GM.Gold);
        Assert.Equal("1000G", Rows()[3].ItemPriceText.text);
        Run("click ItemContent#2 BuyButtonClick");
        Assert.Equal(2, GM.GetHeartFull());
        // Now the heart fits into the new slot and costs 100, leaving 1000.
        Assert.Equal(1000, GM.Gold);

        Run("click ItemContent#3 ItemSelected");
        Run("click ItemContent#3 BuyButtonClick");
        Assert.Equal(3, GM.HeartEmpty);
        // The last slot costs the remaining 1000; with three slots the row reads Sold Out and has
        // no buy button.
        Assert.Equal(0, GM.Gold);
        Assert.Equal("Sold Out", Rows()[3].ItemPriceText.text);
        Assert.False(Rows()[3].BuyButton.activeSelf);
    }

    [Fact]
    public void TheGoldPackGoesToBillingWhichAnswersUnpaid()
    {
        Shop(5);
        Run("click ItemContent#0 ItemSelected");
        // By default billing answers unpaid, so the gold stays at 5.
        Assert.Equal(5, GM.Gold);

        AndroidInAppPurchaseManager billing = SA_Singleton<AndroidInAppPurchaseManager>.instance;
        billing.AnswerPaidForTest(true);
        try
        {
            Run("click ItemContent#0 ItemSelected");
        }
        finally
        {
            // Billing is reset even if the click throws, so no later test gets a paid answer.
            billing.AnswerPaidForTest(false);
        }
        // A paid answer adds BuyGoldVal: 5 + 1000 = 1005, saved and shown.
        Assert.Equal(1005, GM.Gold);
        Assert.Equal(1005, PlayerPrefs.GetInt("GM_Gold"));
        Assert.Equal("1005", Text("GoldText"));
    }

    [Fact]
    public void LeavingTheShopKeepsOwnershipAndGoesBackOrOn()
    {
        Shop(500);
        Run("click ItemContent#5 ItemSelected");
        Run("click ItemContent#5 BuyButtonClick");
        Run("click ShopMenuManager MainButtonClick");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(GameStates.MAINMENU, GM.GetCurrentState());

        // Ownership of Puri survives a restart through the save file.
        Restart();
        Run("load ShopMenu");
        Assert.True(Rows()[5].item.isOwnd);
        Assert.Equal("", Rows()[5].ItemPriceText.text);
        // Escape leaves the shop for the main menu.
        Run("escape");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        Run("load ShopMenu");
        // Leaving the shop for the game scene makes it ready for the first tap.
        Run("click ShopMenuManager GameSceneLoad");
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Equal(GameStates.READY, GM.GetCurrentState());
    }
}
