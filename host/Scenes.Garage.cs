// The garages (MainmenuGarage and the other garages NetworkChecker.sceneToLoad can name): the car grid that the garage
// scripts bind under "_Inst_GarageScene/carView/camera", the garage's own GUI (CameraRotate hides it while a screen is
// open), the menu buttons, the shop (ToggleUnlockButton and the billing), the NOS, smoke and effect shop pages, and the
// GameManager (kept across levels) that holds the choices of the mode, track and difficulty screens.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The cars: id (the store's product id), handling, top speed, acceleration, and which garage or reward owns it.</summary>
    static readonly (string id, int handling, int speed, int accel, string kind)[] GarageCars =
    {
        ("NissanPatrol", 60, 55, 50, "free"),
        ("BlackPanther", 80, 85, 75, ""),
        ("Godzilla", 85, 90, 80, ""),
        ("GoldSterling", 70, 80, 70, "burjArab"),
        ("Furai", 90, 95, 90, "airplane"),
        ("Nissan_Soccer", 65, 70, 60, "soccer"),
        ("Police_Mazda", 75, 75, 75, "reward"),
    };

    /// <summary>
    /// One builder serves all four garage scenes. It builds the managers, the number plate, the
    /// camera and focus area, the car grid, the garage GUI, the car panel with its shop, and the
    /// NOS, smoke and effect pages, roughly in that order.
    /// </summary>
    [Scene("MainmenuGarage"), Scene("MainMenuBurjAlArab"), Scene("MainmenuAirplane"), Scene("MainmenuSoccer")]
    static void Garage(string scene)
    {
        // The UI Root is built first because the GUI, car panel and pages below are attached to
        // it.
        GameObject uiRoot = Make.UiRoot();
        new GameObject("MAIN");
        var init = Make.Obj("Init", null, typeof(telvabex_mainMenu_init), typeof(GarageOnProfileChanged));
        Make.Obj("InstantiateCars", null, typeof(InstantiateCars));
        Make.Obj("GoogleInAppManager", null, typeof(GoogleInAppManager));
        Make.Obj("BundleManager", null, typeof(BundleManager));
        Make.Obj("CarConfigurationManager", null, typeof(CarConfigurationManager));
        // AdManager and GameManager are created only when none already exists, so one that
        // survives an earlier load is not doubled. The other managers are created on every load.
        if (AdManager.Instance == null) Make.Obj("AdManager", null, typeof(AdManager));
        if (Object.FindObjectOfType<GameManager>() == null) Make.Obj("GameManager", null, typeof(GameManager));

        // The number plate put on the garage car (NumbersPlatesPrefabs copies it onto the car's "plate" mount).
        var plates = Make.Obj("NumbersPlates", null, typeof(NumbersPlatesPrefabs));
        // The holder is inactive, so the Dubai plate with its code and number labels stays hidden.
        // It is the only entry in platePrefabs.
        var plateTemplates = Make.Obj("Templates", plates);
        plateTemplates.SetActive(false);
        var dubai = Make.Obj("Dubai", plateTemplates);
        Make.Label("label(code)", dubai);
        Make.Label("label(number)", dubai);
        plates.GetComponent<NumbersPlatesPrefabs>().platePrefabs = new[] { dubai };

        var focus = Make.Obj("FocusArea", null, typeof(DrawFocuseArea));
        focus.GetComponent<DrawFocuseArea>().area = Make.Obj("area", focus);
        // The camera is placed at (0, 1.5, -5) and given the focus area's DrawFocuseArea.
        var camera = Make.Obj("Main Camera", null, typeof(Camera), typeof(CameraRotate)).GetComponent<CameraRotate>();
        camera.transform.position = new Vector3(0, 1.5f, -5);
        camera.focuserObject = focus.GetComponent<DrawFocuseArea>();

        // The car grid: the nodes first, so their Start runs before the grid selects the saved car.
        var garageScene = Make.Obj("_Inst_GarageScene", null);
        // This makes the path _Inst_GarageScene/carView/camera, with "cars" as a sibling of
        // "camera".
        var carView = Make.Obj("carView", garageScene);
        var gridObject = Make.Obj("camera", carView, typeof(Camera), typeof(UIDraggableCamera));
        var nodes = Make.Obj("cars", carView);
        for (int i = 0; i < GarageCars.Length; i++)
        {
            var c = GarageCars[i];
            // Nodes are placed with At(i * 2), so the seven cars get 0, 2, 4 up to 12. IconIndex
            // is the row index i.
            var info = Make.Obj(c.id, nodes, typeof(CarInformations)).At(i * 2).GetComponent<CarInformations>();
            info.carID = c.id;
            info.carName = c.id;
            info.carModelHIAsset = info.carModelLOWAsset = c.id;
            info.IconIndex = i;
            info.handling = c.handling;
            info.topSpeed = c.speed;
            info.acceleration = c.accel;
            // Each kind sets at most one flag. An empty kind (BlackPanther, Godzilla) sets none,
            // so those cars are neither free nor tied to a garage or to the rewards.
            info.unlockAtStart = c.kind == "free";
            info.burjArabCar = c.kind == "burjArab";
            info.airplaneGarageCar = c.kind == "airplane";
            info.soccerGarageCar = c.kind == "soccer";
            info.rewardCar = c.kind == "reward";
            // Empty strings and arrays rather than null.
            info.bodyMeshName = string.Empty;
            info.allBodyTexturesNames = new string[0];
            info.HideGuiObjectsIfLocked = new GameObject[0];
            Make.Label("Label", info.gameObject, c.id);
        }
        var grid = gridObject.AddComponent<UIGridSelected>();
        grid.nodesParent = nodes;
        // The starter pack looks up the NissanPatrol and BlackPanther nodes by name. If either id
        // in GarageCars is renamed, Find returns null and the next line throws.
        var package = Make.Obj("starters_pack", null, typeof(PackageDetails)).GetComponent<PackageDetails>();
        package.items = new System.Collections.Generic.List<GameObject> { nodes.transform.Find("NissanPatrol").gameObject, nodes.transform.Find("BlackPanther").gameObject };

        // The garage's own GUI, hidden by CameraRotate while a menu screen is open.
        var gui = Make.Obj("GarageIcon", uiRoot);
        // Only GarageIcon is hidden by CameraRotate; CarPanel is left out, so it stays shown.
        camera.guiObjects = new[] { gui };
        var modes = Make.Obj("Modes", gui);
        Make.Button("Button(single)", modes, typeof(UIRadioButton));
        Make.Button("Button(multi)", modes, typeof(UIRadioButton));
        // Play runs the "SelectMode" command; Customize opens the "Customize" GUI.
        Make.Button("Button(play)", gui, typeof(ClearThenDoCommand)).GetComponent<ClearThenDoCommand>().command = "SelectMode";
        Make.Button("Button(customize)", gui, typeof(CreateGuiButton)).GetComponent<CreateGuiButton>().gui = "Customize";

        // The selected car's panel and shop stay shown (they follow the selection while a screen is open).
        var carPanel = Make.Obj("CarPanel", uiRoot);
        var carInfo = Make.Obj("CarInfo", carPanel, typeof(CarInformationSetter)).GetComponent<CarInformationSetter>();
        carInfo.name = Make.Label("Name", carInfo.gameObject);
        carInfo.handling = GarageBar("Handling", carInfo.gameObject);
        carInfo.topSpeed = GarageBar("TopSpeed", carInfo.gameObject);
        carInfo.acceleration = GarageBar("Acceleration", carInfo.gameObject);
        // The thumbnails share the car grid.
        var thumbnails = Make.Obj("Thumbnails", carPanel, typeof(CarThumbnails)).GetComponent<CarThumbnails>();
        thumbnails.grid = grid;
        foreach (var side in new[] { scrollerNextButton.NextType.Left, scrollerNextButton.NextType.Right })
        {
            // The name comes from the side: Left gives "Previous" and Right gives "Next". Both
            // step the same grid and wrap at the ends.
            var next = Make.Button(side == scrollerNextButton.NextType.Left ? "Previous" : "Next", carPanel, typeof(scrollerNextButton)).GetComponent<scrollerNextButton>();
            next.type = side;
            next.grid = grid;
            next.loopNext = true;
        }

        // The shop of the selected car.
        var shop = Make.Obj("Shop", carPanel, typeof(ToggleUnlockButton));
        var toggle = shop.GetComponent<ToggleUnlockButton>();
        toggle.cameraRotate = camera;
        // The Next button is found by name under carPanel, so it must already exist from the loop
        // above; otherwise Find returns null and this line throws.
        toggle.scrollNextCarButton = carPanel.transform.Find("Next").gameObject;
        toggle.messageLabel = Make.Label("Message", shop);
        // The Locked background carries a label and a Buy button that sends OnBuy to the shop.
        toggle.unlockBackground = Make.Obj("Locked", shop);
        Make.Label("Label", toggle.unlockBackground, "This car is locked");
        Make.MessageButton("Buy", toggle.unlockBackground, shop, "OnBuy");
        toggle.GiftButton = Make.MessageButton("Gift", shop, shop, "OnClaim");
        toggle.watchCarAds = Make.Button("WatchCarAds", shop, typeof(WatchCarAds));
        // WatchCarAds and ShareCar are each given their own button object.
        toggle.watchCarAds.GetComponent<WatchCarAds>().button = toggle.watchCarAds;
        toggle.shareCarButton = Make.Button("ShareCar", shop, typeof(ShareCar));
        toggle.shareCarButton.GetComponent<ShareCar>().button = toggle.shareCarButton;
        toggle.bundleButton = Make.MessageButton("BundleOffer", shop, shop, "LoadBundleGui");
        toggle.rewardButton = Make.MessageButton("RewardCar", shop, shop, "ShowInfo");
        toggle.garageButton = Make.MessageButton("BurjAlArabCar", shop, shop, "ShowGarageInfo");
        toggle.airplaneButton = Make.MessageButton("AirplaneCar", shop, shop, "ShowAirplaneInfo");
        toggle.soccerButton = Make.MessageButton("SoccerCar", shop, shop, "ShowSoccerInfo");
        toggle.shareButton = Make.MessageButton("ShareInfo", shop, shop, "ShowShareInfo");
        // Each info page starts hidden under "Pages" on the UI Root and closes with its Back
        // button.
        var pages = Make.Obj("Pages", uiRoot);
        toggle.infoPage = InfoPage("RewardInfo", pages, "Win this car in the rewards.");
        toggle.garageInfoPage = InfoPage("BurjAlArabInfo", pages, "This car opens the Burj Al Arab garage.");
        toggle.airplaneInfoPage = InfoPage("AirplaneInfo", pages, "This car opens the airplane garage.");
        toggle.soccerInfoPage = InfoPage("SoccerInfo", pages, "This car opens the soccer garage.");
        toggle.shareInfoPage = InfoPage("ShareInfo", pages, "Share the game to get this car.");
        // The shop, car info and thumbnails are told when the selection changes.
        grid.eventReceivers = new[] { shop, carInfo.gameObject, thumbnails.gameObject };
        Make.Button("RestoreInApp", gui, typeof(RestoreInApp));
        Make.Button("Bundles", gui, typeof(BundleIcon));
        // The free cars button sits under _Inst_GarageScene, not under the UI Root.
        var videoCars = Make.Obj("Button(videoCars)", garageScene, typeof(BoxCollider), typeof(VideoCarsButton));
        Make.Icon("icon", videoCars);
        Make.Label("Label", videoCars, "Free cars");

        // NOS, smoke and effect: counts, the shop pages the camera shows, and the smoke and effect choices.
        var nos = Make.Button("BuyNos", gui, typeof(BuyNos));
        nos.GetComponent<BuyNos>().cameraObj = camera.gameObject;
        Make.Label("NosCount", nos);
        var smoke = Make.Button("BuySmoke", gui, typeof(BuySmoke));
        smoke.GetComponent<BuySmoke>().cameraObj = camera.gameObject;
        // The smoke button gets its own preview bar.
        smoke.GetComponent<BuySmoke>().preview = GarageBar("Preview", smoke);
        Make.Label("SmokeCount", smoke);
        var effect = Make.Button("BuyEffect", gui, typeof(BuyEffect));
        effect.GetComponent<BuyEffect>().cameraObj = camera.gameObject;
        Make.Label("EffectName", effect);
        Make.Label("EffectCount", effect);
        // Each shop page's Buy button sends its handler to the shop object, for example OnNosBuy.
        camera.buyNosGUI = ShopPage("BuyNosGUI", pages, shop, "OnNosBuy", "NOS x99");
        camera.buySmokeGUI = ShopPage("BuySmokeGUI", pages, shop, "OnSmokeBuy", "Smoke x99");
        camera.buyEffectGUI = ShopPage("BuyEffectGUI", pages, shop, "OnEffectBuy", "Effects x99");
        // Four colour swatches on the smoke page and three effects on the effect page.
        Swatches(camera.buySmokeGUI, new[] { ("White", Color.white), ("Red", Color.red), ("Blue", Color.blue), ("Green", Color.green) });
        Effects(camera.buyEffectGUI, new[] { "TNT", "Fireworks", "Lightning" });
    }

    static progressBarGUI GarageBar(string name, GameObject parent)
    {
        var bar = Make.Obj(name, parent, typeof(progressBarGUI)).GetComponent<progressBarGUI>();
        // The moving part of the bar is the "bar" child with a UISprite.
        bar.bar = Make.Obj("bar", bar.gameObject, typeof(UISprite)).transform;
        return bar;
    }

    /// <summary>A page kept hidden in the scene; the game shows a copy of it and Back closes that copy.</summary>
    static GameObject InfoPage(string name, GameObject parent, string text)
    {
        var page = Make.Obj(name, parent);
        page.SetActive(false);
        Make.Label("Text", page, text);
        Make.Button("Back", page, typeof(BackWhenClicked));
        return page;
    }

    static GameObject ShopPage(string name, GameObject parent, GameObject shop, string buy, string product)
    {
        // The product text becomes the page text, and a Buy button is added to the hidden page.
        var page = InfoPage(name, parent, product);
        Make.MessageButton("Buy", page, shop, buy);
        return page;
    }

    /// <summary>A page's choices: a grid (on "camera") of items with Previous/Next buttons stepping through them.</summary>
    static GameObject Choices(GameObject page)
    {
        // The first half of the choices setup creates "camera", "items" and the two step buttons
        // without a grid. The caller fills items, then the second overload adds the grid, the same
        // order as the car grid above.
        var gridObject = Make.Obj("camera", page);
        var items = Make.Obj("items", page);
        foreach (var side in new[] { scrollerNextButton.NextType.Left, scrollerNextButton.NextType.Right })
        {
            var next = Make.Button(side == scrollerNextButton.NextType.Left ? "Previous" : "Next", page, typeof(scrollerNextButton)).GetComponent<scrollerNextButton>();
            next.type = side;
            next.loopNext = true;
        }
        return items;
    }

    static void Choices(GameObject page, GameObject items)
    {
        // This relies on the "camera" child made by the first overload.
        var grid = page.transform.Find("camera").gameObject.AddComponent<UIGridSelected>();
        grid.nodesParent = items;
        // The grid selects items without moving its camera.
        grid.moveCamera = false;
        // includeInactive is true because the page was made inactive by InfoPage. Without it no
        // buttons would be found and none would get the grid.
        foreach (var next in page.GetComponentsInChildren<scrollerNextButton>(true)) next.grid = grid;
    }

    static void Swatches(GameObject page, (string name, Color color)[] colors)
    {
        GameObject items = Choices(page);
        for (int i = 0; i < colors.Length; i++)
        {
            var swatch = Make.Obj(colors[i].name, items, typeof(ColorButton), typeof(progressBarGUI)).At(i);
            // Both entries of colors hold the same colour.
            swatch.GetComponent<progressBarGUI>().colors = new[] { colors[i].color, colors[i].color };
            Make.Label("Label", swatch, colors[i].name);
        }
        Choices(page, items);
    }

    static void Effects(GameObject page, string[] effects)
    {
        GameObject items = Choices(page);
        for (int i = 0; i < effects.Length; i++)
        {
            var item = Make.Obj(effects[i], items, typeof(EffectButton), typeof(progressBarGUI)).At(i);
            // The effect name is used for the object name, the effect field and the label.
            item.GetComponent<EffectButton>().effect = effects[i];
            Make.Label("Label", item, effects[i]);
        }
        Choices(page, items);
    }
}
