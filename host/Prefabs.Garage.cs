// The garage's prefabs: the cars shown in the garage ("InGarage/<car>"), the menu screens the garage's buttons open
// (mode and track choice, the customize screen with its number plate shop and photo filters), the plate models, the
// bundles list, the free cars list, the video ad countdown, and the labels' font.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>A car model of the garage: its "plate" mount takes the player's number plate.</summary>
    [Prefab("InGarage/*")]
    static GameObject GarageCar(string path)
    {
        var car = Make.Obj(path.Substring("InGarage/".Length), null);
        Make.Obj("plate", car);
        return car;
    }

    /// <summary>The font UILabelDynamic loads ("theme1/<resolution>/<font>").</summary>
    [Prefab("theme1/HD/Main")]
    static GameObject GarageFont() { return Make.Obj("Main", null, typeof(UIFont)); }

    /// <summary>A menu screen: a grid of buttons on "camera" (the keyboard moves through it), Back and Close.</summary>
    static (GameObject screen, UIGridSelected grid, GameObject items) MenuScreen(string name)
    {
        var screen = Make.Obj(name, null);
        Make.Label("Title", screen, name);
        var camera = Make.Obj("camera", screen, typeof(Camera));
        var items = Make.Obj("items", screen);
        Make.Button("Back", screen, typeof(BackWhenClicked));
        Make.Button("Close", screen, typeof(CloseWhenClicked));
        return (screen, camera.AddComponent<UIGridSelected>(), items);
    }

    /// <summary>The modes of "modesList"; choosing one opens the track screen in its place (Back brings it back).</summary>
    [Prefab("SelectMode")]
    static GameObject SelectMode()
    {
        var (screen, grid, items) = MenuScreen("SelectMode");
        grid.nodesParent = items;
        grid.gameObject.AddComponent<select_mode_gui>().grid = grid;
        ModeButton last = null;
        ModeListData modes = ModeListData.Get();
        for (int i = 0; i < modes.modes.Length; i++)
        {
            var button = Make.Button(modes.modes[i].name, items, typeof(ModeButton), typeof(CreatePrefabCommand)).At(i);
            var mode = button.GetComponent<ModeButton>();
            mode.index = i;
            mode.left = last;
            if (last != null) last.right = mode;
            last = mode;
            Open(button.GetComponent<CreatePrefabCommand>(), "SelectTrack");
        }
        return screen;
    }

    static void Open(CreatePrefabCommand command, string screen)
    {
        command.trigger = Command.TriggerType.OnClick;
        command.create = new[] { screen };
        command.addToPoolProperty.poolName = GuiManager.Pool;
        command.addToPoolProperty.addType = AddToPoolProperty.AddType.ReplaceLast;
    }

    /// <summary>The tracks of "trackslist"; choosing one opens the difficulty screen, DifficultyButton's "multiplayer_menu",
    /// in its place.</summary>
    [Prefab("SelectTrack")]
    static GameObject SelectTrack()
    {
        var (screen, grid, items) = MenuScreen("SelectTrack");
        grid.nodesParent = items;
        grid.gameObject.AddComponent<select_track_gui>().grid = grid;
        TrackButton last = null;
        TrackData[] tracks = TrackListData.Get().tracks;
        for (int i = 0; i < tracks.Length; i++)
        {
            var button = Make.Button(tracks[i].name, items, typeof(TrackButton), typeof(CreatePrefabCommand)).At(i);
            var track = button.GetComponent<TrackButton>();
            track.index = i;
            track.left = last;
            if (last != null) last.right = track;
            last = track;
            Open(button.GetComponent<CreatePrefabCommand>(), "multiplayer_menu");
        }
        return screen;
    }

    /// <summary>Customize: tabs for the number plate shop and the photo filters.</summary>
    [Prefab("Customize")]
    static GameObject Customize()
    {
        var screen = Make.Obj("Customize", null);
        Make.Button("Back", screen, typeof(BackWhenClicked));
        var tabs = Make.Obj("Tabs", screen, typeof(Tabs));
        var plates = PlateShop(Make.Obj("PlatesPage", screen));
        var filters = Filters(Make.Obj("FiltersPage", screen));
        Tab(tabs, "Plates", plates).activateOnStart = true;
        Tab(tabs, "Filters", filters);
        return screen;
    }

    static Tab Tab(GameObject tabs, string name, GameObject page)
    {
        var tab = Make.Button(name, tabs, typeof(Tab)).GetComponent<Tab>();
        Make.Obj("icon", tab.gameObject);
        Make.Obj("icon_d", tab.gameObject);
        tab.activateObject = page.transform;
        page.SetActive(false);
        return tab;
    }

    /// <summary>NumberPlateSystem ("PlateSystem"): the plate models of "platesList" in a grid, the code and number typed,
    /// the price, Buy (paid from "Money") and Use (the selected plate becomes the player's).</summary>
    static GameObject PlateShop(GameObject page)
    {
        var camera = Make.Obj("camera", page, typeof(Camera));
        var items = Make.Obj("plates", page);
        PlateListData list = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
        for (int i = 0; i < list.plates.Length; i++)
        {
            var plate = Make.Obj(list.plates[i].name, items, typeof(PlateInformations)).At(i);
            plate.GetComponent<PlateInformations>().plateindex = i;
            Make.Label("Label", plate, list.plates[i].name);
        }
        var grid = camera.AddComponent<UIGridSelected>();
        grid.nodesParent = items;
        grid.moveCamera = false;
        foreach (var side in new[] { scrollerNextButton.NextType.Left, scrollerNextButton.NextType.Right })
        {
            var next = Make.Button(side == scrollerNextButton.NextType.Left ? "Previous" : "Next", page, typeof(scrollerNextButton)).GetComponent<scrollerNextButton>();
            next.type = side;
            next.grid = grid;
            next.loopNext = true;
        }
        var system = Make.Obj("PlateSystem", page, typeof(NumberPlateSystem)).GetComponent<NumberPlateSystem>();
        system.grid = grid;
        system.validate = true;
        system.plateCode = PlateInput("Code", system.gameObject, 3);
        system.plateNumber = PlateInput("Number", system.gameObject, 5);
        system.platePrice = Make.DynamicLabel("Price", system.gameObject);
        system.message = Make.DynamicLabel("Message", system.gameObject);
        Make.DynamicLabel("Money", system.gameObject, "Money", UILabelDynamic.Type.PlayerPrefInt).defaultValue = "0";
        system.buyButton = Make.MessageButton("Buy", system.gameObject, system.gameObject, "Purchase");
        grid.eventReceivers = new[] { system.gameObject };
        var use = Make.Button("Use", page, typeof(UIButtonSendMessageToGridSelected)).GetComponent<UIButtonSendMessageToGridSelected>();
        use.grid = grid;
        use.functionName = "SetPlateCodeInPrefs";
        return page;
    }

    static UIInputDynamic PlateInput(string name, GameObject system, int maxChars)
    {
        var go = Make.Obj(name, system, typeof(BoxCollider));
        Make.Label("Label", go);
        var input = go.AddComponent<UIInputDynamic>();
        input.maxChars = maxChars;
        input.eventReceiver = system;
        return input;
    }

    /// <summary>The photo filters (EffectsManager with its EffectsItems).</summary>
    static GameObject Filters(GameObject page)
    {
        page.AddComponent<EffectsManager>();
        string[] names = { "None", "Sepia", "Night" };
        for (int i = 0; i < names.Length; i++)
        {
            var item = Make.Obj(names[i], page, typeof(BoxCollider)).At(i);
            var label = Make.DynamicLabel("label", item, names[i]);
            var icon = Make.Icon("icon", item);
            var iconD = Make.Icon("icon_d", item);
            var effect = item.AddComponent<EffectsItem>();
            effect.id = i - 1;
            effect.title = names[i];
            effect.atlasId = i;
            effect.label = label;
            effect.icon = icon;
            effect.icon_d = iconD;
        }
        return page;
    }

    /// <summary>A plate model: the labels its code and number are written on.</summary>
    [Prefab("PlateShort"), Prefab("PlateLong")]
    static GameObject PlateModel(string path)
    {
        var plate = Make.Obj(path, null);
        Make.DynamicLabel("label(code)", plate);
        Make.DynamicLabel("label(number)", plate);
        return plate;
    }

    /// <summary>The bundles of get_product_bundles.jsp: one BundleCarIcon (with its Buy button) each, in a table.</summary>
    [Prefab("Bundles")]
    static GameObject Bundles()
    {
        var screen = Make.Obj("Bundles", null);
        Make.Button("Back", screen, typeof(BackWhenClicked));
        var camera = Make.Obj("camera", screen, typeof(Camera), typeof(UIDraggableCamera));
        camera.AddComponent<UIGridSelected>().nodesParent = Make.Obj("table", screen, typeof(UITable));
        var handler = Make.Obj("Handler", screen, typeof(BundleUIHandler)).GetComponent<BundleUIHandler>();
        handler.offset = camera.GetComponent<UIGridSelected>().nodesParent.GetComponent<UITable>();
        handler.draggableCamera = camera.GetComponent<UIDraggableCamera>();
        var template = Make.Obj("BundleTemplates", screen);
        template.SetActive(false);
        var icon = Make.Obj("Bundle", template, typeof(BoxCollider), typeof(UIDragCamera), typeof(BundleCarIcon));
        var bundle = icon.GetComponent<BundleCarIcon>();
        bundle.icon = Make.Icon("icon", icon);
        bundle.buyButton = Make.MessageButton("Buy", icon, icon, "OnBuy");
        bundle.owned = Make.Obj("Owned", icon);
        Make.Label("Label", bundle.owned, "Owned");
        icon.SetActive(true);
        handler.prefab = icon;
        return screen;
    }

    /// <summary>The free cars: cars won by watching videos and cars won by sharing, one CarButton each.</summary>
    [Prefab("VideoCars")]
    static GameObject VideoCars()
    {
        var screen = Make.Obj("VideoCars", null);
        var cars = screen.AddComponent<VideoCars>();
        Make.Button("Back", screen, typeof(BackWhenClicked));
        cars.CarsView = Make.Obj("CarsView", screen);
        cars.ShareCarsView = Make.Obj("ShareCarsView", screen);
        foreach (var view in new[] { cars.CarsView, cars.ShareCarsView })
            for (int i = 0; i < 4; i++)
            {
                var button = Make.Button("Car" + i, view, typeof(CarButton)).At(i);
                button.GetComponent<CarButton>().icon = Make.Icon("icon", button);
                Make.Icon("selector", button).enabled = false;
            }
        return screen;
    }

    /// <summary>The countdown before the next video of a car won by videos.</summary>
    [Prefab("AdsPlaylist (UI)")]
    static GameObject AdsPlaylistUi()
    {
        var screen = Make.Obj("AdsPlaylist (UI)", null);
        var playlist = screen.AddComponent<AdsPlaylist>();
        playlist.textLabel = Make.Label("Timer", screen);
        playlist.progressBar = Make.Obj("Progress", screen, typeof(progressBarGUI)).GetComponent<progressBarGUI>();
        var car = Make.Button("Car", screen, typeof(CarButton));
        playlist.carButton = car.GetComponent<CarButton>();
        playlist.carButton.icon = Make.Icon("icon", car);
        Make.MessageButton("Close", screen, screen, "Close");
        return screen;
    }
}
