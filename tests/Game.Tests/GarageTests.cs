/*
 * Drives the garage scene through its UI as a player would, then checks what shows, what the saved
 * prefs hold and what survives a restart. Each test starts from Garage, which clears the world and
 * loads the garage scene. Click, Shown and Label find objects by path, and Click waits two frames
 * so the clicked screen can open or close before the next check. Reset and Click are also used by
 * the modes tests. Restart loads the scene again without clearing the saves, so tests use it to
 * check that a choice outlives the run.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The garage: menus with undo, the car choice, smoke colour, number plates, tabs and the catalogues.</summary>
public class GarageTests
{
    internal static void Click(string path)
    {
        // Fails with the path named when nothing active matches, so a missing screen reports the
        // step that broke instead of a null error later.
        GameObject go = Commands.Find(path);
        Assert.True(go != null, "no active " + path);
        // UICamera.Click reports whether the click was taken; a refused click would otherwise let
        // the test go on against the old screen.
        Assert.True(UICamera.Click(go), "click refused on " + path);
        World.Frames(2);
    }

    internal static bool Shown(string path) { return Commands.Find(path) != null; }

    /// <summary>
    /// The grid's Selected entry is the car currently shown, so tests read the choice from the
    /// screen as well as from the prefs.
    /// </summary>
    static UIGridSelected CarGrid { get { return GameObject.Find("_Inst_GarageScene/carView/camera").GetComponent<UIGridSelected>(); } }

    /// <summary>World.Reset, less the manager that a plate's OnDestroy makes while the last world is torn down.</summary>
    internal static void Reset()
    {
        World.Reset();
        UnityEngine.Object.DestroyImmediate(Manager.Instance.gameObject);
    }

    /// <summary>The next start: nothing left of this run but the saves.</summary>
    static void Restart()
    {
        Engine.Reset();
        // Engine.Reset rather than World.Reset is what keeps the prefs written earlier in the test
        // for the next load.
        UnityEngine.Object.DestroyImmediate(Manager.Instance.gameObject);
        World.Load("MainmenuGarage");
        World.Frames(2);
    }

    internal static void Garage()
    {
        Reset();
        World.Load("MainmenuGarage");
        World.Frames(2);
    }

    [Fact]
    public void AMenuOpensInPlaceOfTheLastAndBackBringsEachOneBack()
    {
        Garage();
        // Play replaces the garage icons on the menu stack instead of stacking on top of them, so
        // the icons must be gone.
        Click("GarageIcon/Button(play)");
        Assert.True(Shown("SelectMode/items/free"));
        Assert.False(Shown("GarageIcon"));

        Click("SelectMode/items/time");
        // Choosing a mode saves its readable name at once, before any track is chosen.
        Assert.Equal("Time Trial", PlayerPrefsWrapper.GetString("gameMode"));
        Assert.True(Shown("SelectTrack/items/Emirates"));
        Assert.False(Shown("SelectMode"));

        // Back pops one screen: the track screen goes and the mode screen it replaced comes back.
        Click("SelectTrack/Back");
        Assert.True(Shown("SelectMode/items/free"));
        Assert.False(Shown("SelectTrack"));

        // Escape pops the last screen as Back does; once only the garage icons show, the stack is
        // empty again.
        GuiManager.OnEscape();
        World.Frames(1);
        Assert.False(Shown("SelectMode"));
        Assert.True(Shown("GarageIcon/Button(play)"));
        Assert.Equal(0, Manager.Instance.StackCount);
    }

    [Fact]
    public void CloseClearsEveryScreenAndTheStaticDoFindsTheManagerItself()
    {
        Garage();
        // No manager is passed in, so the static Do finds it; ReplaceLast onto an empty stack
        // leaves exactly one screen on it.
        GameObject screen = CreatePrefabCommand.Do(new[] { "SelectMode" }, AddToPoolProperty.AddType.ReplaceLast, GuiManager.Pool);
        Assert.NotNull(screen);
        Assert.Equal(1, Manager.Instance.StackCount);
        Click("SelectMode/Close");
        Assert.False(Shown("SelectMode"));
        Assert.Equal(0, Manager.Instance.StackCount);
    }

    [Fact]
    public void TheKeyboardMovesThroughTheModes()
    {
        Garage();
        Click("GarageIcon/Button(play)");
        // One RightArrow from the mode screen's first choice selects the time mode, and Return
        // opens its track screen as a click would.
        Commands.Key("RightArrow");
        Assert.Equal("time", GameObject.Find("SelectMode/camera").GetComponent<UIGridSelected>().Selected.name);
        Commands.Key("Return");
        World.Frames(1);
        Assert.True(Shown("SelectTrack"));
    }

    [Fact]
    public void AnOwnedCarChosenIsSavedAndComesBackAtTheNextStart()
    {
        Garage();
        Assert.Equal("NissanPatrol", CarGrid.Selected.name);
        Assert.True(Shown("Button(single)"));
        // The car is marked as owned before it is reached, so choosing it saves it; two Next
        // clicks from the starting car reach it.
        PlayerPrefsWrapper.SetString("Godzilla_locked_status", "false");
        Click("CarPanel/Next");
        Click("CarPanel/Next");
        Assert.Equal("Godzilla", CarGrid.Selected.name);
        Assert.Equal("Godzilla", PlayerPrefsWrapper.GetString("car_body_model"));
        Assert.Equal("Godzilla", Commands.Find("CarInfo/Name").GetComponent<UILabel>().text);
        Assert.False(Shown("Shop/Locked"));

        // After the restart the saved car is selected again and its prefab is spawned under the
        // car view.
        Restart();
        Assert.Equal("Godzilla", CarGrid.Selected.name);
        Assert.NotNull(Commands.Find("carView/Godzilla(Clone)"));
    }

    [Fact]
    public void ALockedCarShowsItsShopAndIsNotSavedAsTheCar()
    {
        Garage();
        // One Previous reaches a reward car and a second one a car for sale; neither is saved, so
        // the starting car stays the saved one.
        Click("CarPanel/Previous");
        Assert.Equal("Police_Mazda", CarGrid.Selected.name);
        Assert.True(Shown("Shop/RewardCar"));
        Click("CarPanel/Previous");
        Assert.True(Shown("Shop/Locked/Buy"));
        Assert.True(Shown("Shop/SoccerCar"));
        Assert.Equal("starters_pack", PlayerPrefsWrapper.GetString("BlackPanther_Package"));
        Assert.Equal("NissanPatrol", PlayerPrefsWrapper.GetString("car_body_model"));
    }

    [Theory]
    [InlineData("Godzilla")]
    [InlineData("dws_godzilla")]
    [InlineData("DWS_Godzilla")]
    public void ACarButtonFindsItsCarWithOrWithoutTheStorePrefix(string id)
    {
        Garage();
        Engine.BeginBuild();
        var button = new GameObject("b", typeof(CarButton)).GetComponent<CarButton>();
        Engine.EndBuild();
        button.grid = CarGrid;
        // The grid and id are set only after the build, before getCarInfo runs; the bare id, the
        // lower-case prefixed one and the mixed-case one must all resolve to the same car.
        button.CarId = id;
        Assert.Equal("Godzilla", button.getCarInfo().carName);
    }

    [Fact]
    public void TheSmokeColourChosenIsSaved()
    {
        Garage();
        Click("GarageIcon/BuySmoke");
        // Next moves to red and saves it at once: the pref holds the serialized colours as Base64,
        // encrypted, and the preview bar shows the same first colour.
        Click("BuySmokeGUI/Next");
        Color[] saved = utiles.DeserializeColor(Convert.FromBase64String(EncryptedPlayerPrefs.GetString("SmokeColor")));
        Assert.Equal(Color.red, saved[0]);
        Assert.Equal(Color.red, Commands.Find("BuySmoke/Preview").GetComponent<progressBarGUI>().colors[0]);
        Click("BuySmokeGUI/Back");
        Assert.False(Shown("BuySmokeGUI"));
    }

    static void TypePlate(string code, string number)
    {
        Commands.Type("PlateSystem/Code", code);
        Commands.Type("PlateSystem/Number", number);
        // One frame lets the price, the message and the plate preview update from the typed
        // fields.
        World.Frames(1);
    }

    static string Label(string path) { return Commands.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void APlateIsPricedAsTypedPaidFromMoneyAndPutOnTheCar()
    {
        Garage();
        Click("GarageIcon/Button(customize)");
        // The starting money is below the 5500 asked for code AB with 121, so the message shows
        // and Buy stays hidden, while the preview plate already shows the code.
        TypePlate("AB", "121");
        Assert.Equal("5500", Label("PlateSystem/Price"));
        Assert.Equal("AB", Label("plates/Short/PlateShort(Clone)/label(code)"));
        Assert.Equal("Not Enough Money", Label("PlateSystem/Message"));
        Assert.False(Shown("PlateSystem/Buy"));

        // With 6000, code AB with 1221 costs 1500, and buying leaves 6000 − 1500 = 4500.
        PlayerPrefsWrapper.SetInt("Money", 6000);
        TypePlate("AB", "1221");
        Assert.Equal("1500", Label("PlateSystem/Price"));
        Click("PlateSystem/Buy");
        Assert.Equal(4500, PlayerPrefsWrapper.GetInt("Money"));
        Click("PlatesPage/Use");
        Assert.Equal("1221", PlayerPrefsWrapper.GetString("PlateNumber"));

        Restart();
        Assert.Equal("AB", Label("NissanPatrol(Clone)/plate/Dubai(Clone)/label(code)"));
        Click("GarageIcon/Button(customize)");
        // After the restart the lower-case code still counts as bought, so a plate matches its
        // code without regard to case.
        TypePlate("ab", "1221");
        Assert.Equal("Already purchased", Label("PlateSystem/Message"));
        Click("Customize/Back");
        Assert.False(Shown("Customize"));
        Assert.True(Shown("GarageIcon/Button(customize)"));
    }

    [Fact]
    public void AnEmptyOrNotNumericPlateIsNotForSale()
    {
        Garage();
        PlayerPrefsWrapper.SetInt("Money", 6000);
        Click("GarageIcon/Button(customize)");
        // With enough money, the empty fields alone keep Buy hidden.
        Assert.False(Shown("PlateSystem/Buy"));
        TypePlate("AB", "12x");
        // A letter in the number gives this message and still no Buy.
        Assert.Equal("Enter digits only", Label("PlateSystem/Message"));
        Assert.False(Shown("PlateSystem/Buy"));
    }

    [Fact]
    public void TabsShowTheirOwnPage()
    {
        Garage();
        Click("GarageIcon/Button(customize)");
        Assert.True(Shown("Customize/PlatesPage"));
        // icon_d marks the chosen tab or filter; choosing Sepia marks it and leaves Night
        // unmarked.
        Click("Customize/Tabs/Filters");
        Assert.False(Shown("Customize/PlatesPage"));
        Assert.True(Shown("Customize/Tabs/Filters/icon_d"));
        Click("FiltersPage/Sepia");
        Assert.True(Shown("FiltersPage/Sepia/icon_d"));
        Assert.False(Shown("FiltersPage/Night/icon_d"));
    }

    [Fact]
    public void TheCataloguesLoadFromResources()
    {
        // No scene is loaded, so every catalogue here must come from Resources alone.
        Reset();
        Assert.Equal("Time Trial", ModeListData.GetDataOf("TIME").readableName);
        // An index past the end gives null rather than throwing.
        Assert.Null(ModeListData.GetDataAt(9));
        Assert.Equal("Hard", DifficultyListData.GetDataAt(2).name);
        Assert.Equal("ParkingDrift", TrackListData.GetNextTrack("SkiDubaiDrift"));
        Assert.Equal("Dubai Airport", TrackListData.GetDataOf("airportdrift").readableName);
        PlateListData plates = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
        Assert.Equal(PlateData.PlateType.Long, plates.plates[1].type);
    }
}
