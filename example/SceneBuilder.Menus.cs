/*
 * Builds every screen as an object with a RectTransform under one Canvas. Fields that need other
 * scene objects (game controller, characters, light, prefabs, hidden tutorials) are wired by hand.
 * FillUI then gives each remaining public UI field a fresh child named after it. Hand wiring
 * always comes before FillUI on the same owner, since FillUI fills only fields that are still
 * null. UIObject is the base maker that Hidden, Label and Panel build on. BuildGameOver returns
 * the finished game-over screen for the MenuManager made at the end.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Every menu on one canvas, then the MenuManager last, so the menus' own Start runs on the first
    /// frame before the manager hides all but the start screen.
    /// </summary>
    static void BuildMenus(GameController gameController, PlayerController[] characters, Light light)
    {
        Transform canvas = UIObject("Canvas", null).transform;

        HUD hud = UIObject<HUD>("HUD", canvas);
        gameController.hud = hud;
        hud.gameController = gameController;
        // Five stars, threatStar0 to threatStar4, are set before FillUI, which would otherwise
        // give this array a single child.
        hud.threatStars = new GameObject[5];
        for (int i = 0; i < hud.threatStars.Length; i++)
            hud.threatStars[i] = UIObject("threatStar" + i, hud.transform);
        hud.heartHolder = UIObject<HeartHolder>("heartHolder", hud.transform);
        // The heart prefab carries a RectTransform and an Image, so every copy
        // HeartHolder.SetHearts makes is a UI object.
        hud.heartHolder.heartPrefab = MakePrefab("Heart");
        hud.heartHolder.heartPrefab.AddComponent<RectTransform>();
        hud.heartHolder.heartPrefab.AddComponent<Image>();
        hud.rageBar = UIObject<Image>("rageBar", hud.transform);
        // The bar Image's own sprite is set here because FillUI fills only the HUD's fields, not
        // the fields of components the HUD holds.
        hud.rageBar.sprite = new Sprite();
        hud.rageBarLeft = UIObject<Image>("rageBarLeft", hud.transform);
        hud.rageBarLeft.sprite = new Sprite();
        // The tutorials and the tap text start inactive, and each gets a child label holding its
        // words.
        hud.damageBuildingsTutorial = Hidden("damageBuildingsTutorial", hud.transform);
        Label(hud.damageBuildingsTutorial, "Smash buildings to fill your rage");
        hud.rampageTutorial = Hidden("rampageTutorial", hud.transform);
        Label(hud.rampageTutorial, "Rage full: press Rampage");
        hud.rearDamageTutorial = Hidden("rearDamageTutorial", hud.transform);
        Label(hud.rearDamageTutorial, "Watch your back: vehicles hurt you from behind");
        hud.tapText = Hidden("tapText", hud.transform);
        Label(hud.tapText, "Tap to continue");
        FillUI(hud);

        StartScreen start = UIObject<StartScreen>("StartScreen", canvas);
        start.gameController = gameController;
        start.hud = hud;
        start.tryPanel = Panel<TryCharacterPanel>("tryPanel", start.transform);
        // Characters are taken by fixed index, so the array passed in needs at least eight
        // entries; indexes 6 and 7 also go to the game-over promo.
        start.knight = characters[2];
        start.mimic = characters[3];
        start.death = characters[4];
        start.skelaton = characters[5];
        start.jawz = characters[6];
        start.gran = characters[7];
        start.promo = Hidden("promo", start.transform);
        FillUI(start);

        PauseScreen pause = UIObject<PauseScreen>("PauseScreen", canvas);
        pause.gameLight = light;
        FillUI(pause);

        SettingsScreen settings = UIObject<SettingsScreen>("SettingsScreen", canvas);
        settings.gameLight = light;
        FillUI(settings);

        GameOver gameOver = BuildGameOver(canvas, gameController, characters);

        LanrotiaCharacterSelectScreen select = UIObject<LanrotiaCharacterSelectScreen>("CharacterSelect", canvas);
        select.gameController = gameController;
        // buttonPrefab holds the LanrotiaCharacterButton component on this prefab, not the
        // GameObject.
        GameObject button = MakePrefab("CharacterButton");
        button.AddComponent<RectTransform>();
        button.AddComponent<Image>();
        select.buttonPrefab = button.AddComponent<LanrotiaCharacterButton>();
        FillUI(select);

        // Made with Make rather than UIObject, so it gets no RectTransform and is not given the
        // canvas as parent.
        MenuManager manager = Make<MenuManager>("MenuManager");
        manager.gameController = gameController;
        manager.startScreen = start;
        manager.hud = hud;
        manager.pauseScreen = pause;
        manager.settingsScreen = settings;
        manager.gameOver = gameOver;
        manager.characterSelect = select;
    }

    /// <summary>
    /// The main view (newspaper, the three slide-in bars, the button base, the promo, the house
    /// advert) and the panels beside it, as GiftPanel hides the main view while it shows.
    /// </summary>
    static GameOver BuildGameOver(Transform canvas, GameController gameController, PlayerController[] characters)
    {
        GameOver gameOver = UIObject<GameOver>("GameOver", canvas);
        gameOver.gameController = gameController;
        // Main holds everything GiftPanel hides. The panels made later hang from GameOver itself,
        // beside Main, so they stay visible while Main is hidden.
        Transform main = UIObject("Main", gameOver.transform).transform;

        gameOver.newspaper = UIObject("newspaper", main);
        Transform paper = gameOver.newspaper.transform;
        gameOver.headline = UIObject<TextMeshProUGUI>("headline", paper);
        gameOver.subText = UIObject<TextMeshProUGUI>("subText", paper);
        gameOver.currentScore = UIObject<TextMeshProUGUI>("currentScore", paper);
        gameOver.bestScore = UIObject<TextMeshProUGUI>("bestScore", paper);
        gameOver.cowIcon = UIObject("cowIcon", paper);
        gameOver.pumpkinIcon = UIObject("pumpkinIcon", paper);

        string[] bars = { "rateVideoBar", "giftBar", "characterBar" };
        // Bar order matters: index 0 holds the rate and video panels, 1 the gift button and 2 the
        // character button, each 600 by 120.
        gameOver.slideInBars = new RectTransform[bars.Length];
        for (int i = 0; i < bars.Length; i++)
        {
            gameOver.slideInBars[i] = UIObject<RectTransform>(bars[i], main);
            gameOver.slideInBars[i].sizeDelta = new Vector2(600, 120);
        }
        Transform bar = gameOver.slideInBars[0];
        gameOver.ratePanel = UIObject("ratePanel", bar);
        gameOver.videoPanel = UIObject("videoPanel", bar);
        gameOver.rateBtn = UIObject("rateBtn", gameOver.ratePanel.transform);
        gameOver.videoBtn = UIObject("videoBtn", gameOver.videoPanel.transform);
        gameOver.videoText = UIObject<TextMeshProUGUI>("videoText", gameOver.videoPanel.transform);
        gameOver.giftBtn = UIObject("giftBtn", gameOver.slideInBars[1]);
        gameOver.giftTxt = UIObject<TextMeshProUGUI>("giftTxt", gameOver.slideInBars[1]);
        gameOver.characterBtn = UIObject("characterBtn", gameOver.slideInBars[2]);
        gameOver.moneyToPrizeTxt = UIObject<TextMeshProUGUI>("moneyToPrizeTxt", gameOver.slideInBars[2]);

        gameOver.baseButtonHolder = UIObject<RectTransform>("baseButtonHolder", main);
        gameOver.baseButtonHolder.sizeDelta = new Vector2(600, 200);
        Transform buttons = gameOver.baseButtonHolder;
        gameOver.retryBtn = UIObject("retryBtn", buttons);
        gameOver.shareBtn = UIObject("shareBtn", buttons);
        gameOver.settingsBtn = UIObject("settingsBtn", buttons);
        gameOver.leaderBtn = UIObject("leaderBtn", buttons);
        gameOver.achBtn = UIObject("achBtn", buttons);
        // The share buttons are kept as RectTransforms, unlike the other buttons, which are
        // GameObjects.
        gameOver.facebookBtn = UIObject<RectTransform>("facebookBtn", buttons);
        gameOver.twitterBtn = UIObject<RectTransform>("twitterBtn", buttons);

        gameOver.promoAd = UIObject<AVPromoAdRenderer>("promoAd", main);
        gameOver.promoAd.slotName = "gameover";
        gameOver.promoAd.jawz = characters[6];
        gameOver.promoAd.gran = characters[7];
        // The promo ad starts inactive; both ad renderers use the gameover slot.
        gameOver.promoAd.gameObject.SetActive(false);
        AVAdRenderer houseAd = UIObject<AVAdRenderer>("houseAd", main);
        houseAd.slotName = "gameover";
        houseAd.defaultLocationAndroid = "com.torriro.angrygranupupjump";
        // GameOver keeps the house ad's GameObject, not the renderer component.
        gameOver.houseAd = houseAd.gameObject;

        GiftPanel gift = UIObject<GiftPanel>("giftPanel", gameOver.transform);
        gift.mainGameOver = main.gameObject;
        gift.giftBox = UIObject<GiftBox>("giftBox", gift.transform);
        // The Animator sits on the gift box itself, and the coin prefab gets a Rigidbody, so coin
        // copies fall under gravity.
        gift.giftBox.boxAnimator = gift.giftBox.gameObject.AddComponent<Animator>();
        gift.giftBox.coinPrefab = MakePrefab("GiftCoin");
        gift.giftBox.coinPrefab.AddComponent<Rigidbody>();
        // The box and the panel are filled separately, since FillUI does not descend into
        // components held by fields.
        FillUI(gift.giftBox);
        FillUI(gift);
        gameOver.giftPanel = gift;

        // Each panel is filled as it is made; for example, HatchCharacterPanel gets a monsterIcon
        // child with an Image and a text child with a TextMeshProUGUI.
        gameOver.characterPanel = Panel<HatchCharacterPanel>("characterPanel", gameOver.transform);
        gameOver.tryCharacterPanel = Panel<TryCharacterPanel>("tryCharacterPanel", gameOver.transform);
        gameOver.buyCharacterPanel = Panel<BuyCharacterPanel>("buyCharacterPanel", gameOver.transform);
        // Filled last, so only the game-over fields not set above get generated children.
        FillUI(gameOver);
        return gameOver;
    }

    static GameObject UIObject(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    static T UIObject<T>(string name, Transform parent) where T : Component
    {
        GameObject go = UIObject(name, parent);
        // UIObject already added the RectTransform, so for that type the existing one is fetched
        // instead of adding a second.
        return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = UIObject(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The words the screen shows on that object.
    /// </summary>
    static void Label(GameObject go, string text)
    {
        // Each call adds another child named label to the object.
        UIObject<TextMeshProUGUI>("label", go.transform).text = text;
    }

    static T Panel<T>(string name, Transform parent) where T : Component
    {
        T panel = UIObject<T>(name, parent);
        FillUI(panel);
        return panel;
    }

    /// <summary>
    /// Gives every public field of a plain UI type still unset a new child named after the field.
    /// </summary>
    static void FillUI(Component owner)
    {
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set, including arrays of any length, are left as they are, so hand
            // wiring done before the call survives.
            if (field.GetValue(owner) != null)
                continue;
            // Only public instance fields count, so private ones such as BuyCharacterPanel.monster
            // stay null. Fields of other types, such as PlayerController, are also left alone. A
            // Sprite field gets a bare Sprite and no child, and a GameObject[] field gets a
            // one-element array.
            System.Type type = field.FieldType;
            if (type == typeof(Sprite))
                field.SetValue(owner, new Sprite());
            else if (type == typeof(GameObject))
                field.SetValue(owner, UIObject(field.Name, owner.transform));
            else if (type == typeof(GameObject[]))
                field.SetValue(owner, new GameObject[] { UIObject(field.Name, owner.transform) });
            else if (type == typeof(RectTransform))
                field.SetValue(owner, UIObject(field.Name, owner.transform).GetComponent<RectTransform>());
            else if (type == typeof(Image) || type == typeof(TextMeshProUGUI) || type == typeof(Button))
                field.SetValue(owner, UIObject(field.Name, owner.transform).AddComponent(type));
        }
    }
}
