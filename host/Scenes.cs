// The host's stand-in for the Unity scene and prefab files: builds each scene's objects with their
// components, tags and inspector values. The art is blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Runs while the engine is building, so Awake is held back until the whole scene exists;
    /// fields set here after AddComponent are therefore in place when each script's Awake runs.
    /// </summary>
    public static void Build(string scene)
    {
        // Registers the two prefabs only while Resources.Load finds none at that path, so later
        // scene loads reuse them; registering takes their objects out of the scene.
        if (Resources.Load<GameObject>("Prefabs/Tube") == null)
        {
            Engine.RegisterPrefab("Prefabs/Tube", Tube());
            Engine.RegisterPrefab("Prefabs/ShopItem", Row());
        }
        // Every scene, whatever its name, gets a SoundController with these five clips.
        Make("SoundController", null, 0, 0, typeof(AudioSource), typeof(SoundController));
        SoundController sound = GameObject.Find("SoundController").GetComponent<SoundController>();
        sound.soundGameOver = new AudioClip { name = "GameOver" };
        sound.soundPlayerHit = new AudioClip { name = "PlayerHit" };
        sound.soundButtonClick = new AudioClip { name = "ButtonClick" };
        sound.soundGoldPoint = new AudioClip { name = "GoldPoint" };
        sound.soundPlayerJump = new AudioClip { name = "PlayerJump" };

        // An unknown scene name builds only the SoundController and one empty object of that name.
        if (scene == "GameScene")
            GameScene();
        else if (scene == "ShopMenu")
            ShopMenu();
        else
            Make(scene, null);
    }

    /// <summary>
    /// x and y end up relative to the parent: SetParent keeps the world position, then
    /// localPosition is overwritten. A type that derives from Transform, such as RectTransform,
    /// replaces the default Transform.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, params Type[] types)
    {
        GameObject obj = new GameObject(name, types);
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    /// <summary>
    /// A new child object holding only its Transform and one T.
    /// </summary>
    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Inactive, so Find, FindObjectOfType and the frames skip it and its children until a script
    /// activates it.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        GameObject obj = Make(name, parent);
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Three hearts at x 0, 1 and 2, y 4.5, each with a Fill image as its heartFill; GameScene and
    /// ShopMenu both build this.
    /// </summary>
    static Transform GameUI()
    {
        GameObject ui = Make("GameUI", null);
        ui.tag = "GAMEUI";
        for (int i = 0; i < 3; i++)
        {
            Heart heart = Add<Heart>("Heart" + i, ui.transform, i, 4.5f);
            heart.heartFill = Add<Image>("Fill", heart.transform);
        }
        return ui.transform;
    }

    /// <summary>
    /// The tube prefab: pieces 0 and 1 have sprite renderers with no sprite, and the gold sits
    /// 0.625 above the tube's centre.
    /// </summary>
    static GameObject Tube()
    {
        GameObject tube = Make("Tube", null);
        Add<SpriteRenderer>("0", tube.transform);
        Add<SpriteRenderer>("1", tube.transform);
        Add<SpriteRenderer>("Gold", tube.transform, 0, 0.625f).sprite = new Sprite("Gold", 0.5f, 0.5f);
        return tube;
    }

    static GameObject Row()
    {
        // RectTransform among the types becomes the row's transform; the buy, equip, unequip,
        // selection and check objects start hidden.
        GameObject row = Make("ItemContent", null, 0, 0, typeof(RectTransform), typeof(LayoutElement), typeof(ItemContent));
        row.GetComponent<LayoutElement>().preferredHeight = 140;
        ItemContent content = row.GetComponent<ItemContent>();
        content.ItemNameText = Label("Name", row.transform);
        content.ItemPriceText = Label("Price", row.transform);
        content.ItemImage = Add<Image>("Icon", row.transform);
        content.BuyButton = Hidden("BuyButton", row.transform);
        content.EquipButton = Hidden("EquipButton", row.transform);
        content.UnEquipbutton = Hidden("UnEquipButton", row.transform);
        content.SelectedBackGround = Hidden("SelectedBackGround", row.transform);
        content.CheckedObj = Hidden("Checked", row.transform);
        return row;
    }

    /// <summary>
    /// Both score texts start at 0 with their renderer off, so show lists them as hidden until a
    /// script enables the renderer.
    /// </summary>
    static TextMesh Score(string name)
    {
        GameObject score = Make(name, null, 0, 3, typeof(TextMesh), typeof(Renderer));
        score.GetComponent<Renderer>().enabled = false;
        score.GetComponent<TextMesh>().text = "0";
        return score.GetComponent<TextMesh>();
    }

    /// <summary>
    /// The medal sprites are named Medal46 to Medal50, which by the rule in the comment below gives
    /// gold multipliers 1 to 5.
    /// </summary>
    static void GameScene()
    {
        Add<FirstSceneLoad>("FirstSceneLoad", null);
        Animator shaking = Add<Animator>("Main Camera", null);
        Make("Skys", null, 0, 1);
        Make("Background", null, 0, -2.5f);
        Make("Grounds", null, 0, -4.5f);
        Make("Tubes", null);
        SpawnController spawn = Add<SpawnController>("SpawnController", null, 4, 0);
        spawn.minHeight = -1;
        spawn.maxHeight = 1;
        spawn.killPosition = -8;
        // PlayerBehavior.Start finds SpawnController and IngameManager by these exact object
        // names, so renaming them here breaks the player.
        Make("Player", null, 0, 0, typeof(SpriteRenderer), typeof(PlayerBehavior));

        Transform ui = GameUI();
        IngameManager manager = Add<IngameManager>("IngameManager", null);
        manager.shakingCamera = shaking.transform;
        manager.numberScore = Score("NumberScore");
        manager.shadowScore = Score("ShadowScore");
        manager.goldCountUiText = Label("GoldCount", ui, "0");
        manager.bestScoreText = Label("BestScore", ui);
        manager.PauseButton = Make("PauseButton", ui);
        manager.Tutorial = Make("Tutorial", ui);
        manager.mainMenu = Hidden("Menu", ui);
        manager.pauseObj = Hidden("Pause", ui);

        // The game-over panel starts hidden; its labels, medal image and free heart button are its
        // children, so they stay invisible with it.
        GameObject panel = Hidden("GameScore", ui);
        panel.AddComponent<Animator>();
        manager.GameScoreObj = panel;
        manager.eatGoldText = Label("EatGold", panel.transform);
        manager.eatGoldTextShadow = Label("EatGoldShadow", panel.transform);
        manager.scoreText = Label("Score", panel.transform);
        manager.MedalImage = Add<Image>("Medal", panel.transform);
        manager.GoldMedalGet = Label("GoldMedals", panel.transform);
        manager.SilverMedalGet = Label("SilverMedals", panel.transform);
        manager.CopperMedalGet = Label("CopperMedals", panel.transform);
        manager.IronMedalGet = Label("IronMedals", panel.transform);
        manager.TotalFallen = Label("TotalFallen", panel.transform);
        manager.freeHeartObj = Make("FreeHeartButton", panel.transform);
        // 메달 이름의 5, 6번째 글자 - 45 가 골드 배수
        for (int i = 0; i < 5; i++)
            manager.MedalSprite.Add(new Sprite("Medal" + (46 + i), 1, 1));
    }

    /// <summary>
    /// A fresh shop with its own GameUI, the scroll content as a RectTransform and the registered
    /// row prefab.
    /// </summary>
    static void ShopMenu()
    {
        GameUI();
        ShopMenuManager shop = Add<ShopMenuManager>("ShopMenuManager", null);
        shop.ShopMenu = Make("Shop", null);
        shop.ShopScrollPanalTr = (RectTransform)Make("Content", shop.ShopMenu.transform, 0, 0, typeof(RectTransform)).transform;
        // Resolves to the row that Build registers before it builds any scene.
        shop.ShopContentPrefab = Resources.Load<GameObject>("Prefabs/ShopItem");
        shop.NotEnoughMoneyObj = Hidden("NotEnoughMoney", shop.ShopMenu.transform);
        shop.shopGoldText = Label("GoldText", shop.ShopMenu.transform);
        shop.shopGoldText.gameObject.tag = "GOLDTEXT";
        // Four fixed entries: a gold pack priced $0.99, an ad heart and two heart entries with no
        // price text; no further items are added here.
        shop.ShopItems = new List<ShopItem>
        {
            new ShopItem { isGoldBuy = true, priceText = "$0.99", ItemSprite = new Sprite("GoldPack", 1, 1) },
            new ShopItem { HeartBuy = true, priceText = "AD", ItemSprite = new Sprite("FreeHeart", 1, 1) },
            new ShopItem { HeartBuy = true, ItemSprite = new Sprite("Heart", 1, 1) },
            new ShopItem { HeartBuy = true, ItemSprite = new Sprite("HeartSlot", 1, 1) },
        };
    }
}
