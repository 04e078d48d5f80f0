/*
 * Plays races reached through the garage menus, as FromTheGarage does, or through RaceTests.Race,
 * then checks what the race shows, what it saves and what it does to the player's car.
 * FromTheGarage uses the garage helpers to pick a mode, a track and maybe a difficulty, waits for
 * the track, skips its intro and returns the session once it has started. Other tests build menu
 * objects directly with Built, or ask the track catalogue without any scene.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The race modes: free and time trial from the mode screen, slow motion and effects, the dune climb, the track
/// list and the path menus.</summary>
public class ModesTests
{
    static GameObject Built(string name, params Type[] scripts)
    {
        Engine.BeginBuild();
        var go = new GameObject(name, scripts);
        Engine.EndBuild();
        return go;
    }

    /// <summary>Play, a mode, a track and (but in free mode) a difficulty in the garage, up to the race's start.</summary>
    static GameSession FromTheGarage(string mode, string track, string difficulty = null)
    {
        GarageTests.Reset();
        PlayerPrefsWrapper.SetString("gameLogicType", "path"); // the last start's mode, saved on quit
        World.Load("MainmenuGarage");
        // Sixty frames pass before the first click on the freshly loaded garage.
        World.Frames(60);
        GarageTests.Click("Button(play)");
        GarageTests.Click("SelectMode/items/" + mode);
        GarageTests.Click("SelectTrack/items/" + track);
        // The first click selects, the second confirms; Easy comes selected, so one click confirms it.
        while (difficulty != null && GarageTests.Shown("multiplayer_menu/items/" + difficulty))
            GarageTests.Click("multiplayer_menu/items/" + difficulty);
        // The track name alone is not enough; the intro button must exist before it can be
        // clicked.
        World.Until(() => Engine.LoadedLevelName == track && RaceTests.Find("racingSystem/Skip Intro") != null);
        UICamera.Click(RaceTests.Find("racingSystem/Skip Intro"));
        World.Until(() => GameSession.instance.gameStarted);
        return GameSession.instance;
    }

    [Fact]
    public void TheModeChosenInTheGarageIsTheRacesMode()
    {
        // Free mode has no timer, no cones and no effect button, but keeps the nitro button.
        FromTheGarage("free", "SkiDubaiDrift");
        Assert.Null(RaceTests.Find("racingSystem/TimeLeft"));
        Assert.Null(GameObject.Find("ConeEasy(Clone)"));
        Assert.NotNull(RaceTests.Find("Nos Button"));
        Assert.Null(RaceTests.Find("EffectButton"));
    }

    [Fact]
    public void TheDifficultyChosenAfterTheTrackIsTheTimeTrialsDifficulty()
    {
        // Hard in time trial spawns the hard cones and shows the timer.
        FromTheGarage("time", "Emirates", "Hard");
        Assert.NotNull(GameObject.Find("ConeHard(Clone)"));
        Assert.NotNull(RaceTests.Find("racingSystem/TimeLeft"));
    }

    [Fact]
    public void ThePauseMenusMainMenuGoesBackToTheGarage()
    {
        RaceTests.Race();
        // Pause, then Main Menu, loads the garage, whose icons show after two frames.
        GarageTests.Click("JSInGameMenu/Pause Button");
        GarageTests.Click("PauseMenu/Main Menu Button");
        World.Until(() => Engine.LoadedLevelName == "MainmenuGarage");
        World.Frames(2);
        Assert.True(GarageTests.Shown("GarageIcon/Button(play)"));
    }

    [Fact]
    public void EscapeLeavesPhotoModeThenPausesTheRaceAndWhenPausedGoesBackToTheGarage()
    {
        RaceTests.Race();
        // The director button opens photo mode; the first Escape leaves it and brings back the
        // driving buttons without pausing.
        Assert.True(RaceTests.Click("Director Button"));
        World.Frames(2);
        Commands.Key("Escape");
        Assert.Null(RaceTests.Find("SnapshotExit"));
        Assert.Null(RaceTests.Find("PauseMenu"));
        Assert.NotNull(RaceTests.Find("Nos Button"));
        // The second Escape pauses; the third, while paused, loads the garage.
        Commands.Key("Escape");
        Assert.NotNull(RaceTests.Find("PauseMenu/Main Menu Button"));
        Commands.Key("Escape");
        World.Until(() => Engine.LoadedLevelName == "MainmenuGarage");
    }

    [Fact]
    public void EveryModeOnTheModeScreenLoadsARaceThatRuns()
    {
        foreach (ModeData mode in ModeListData.Get().modes)
        {
            // Free takes no difficulty; every other mode uses Easy, which comes selected and needs
            // one click.
            FromTheGarage(mode.name, "ParkingDrift", mode.name == "free" ? null : "Easy");
            World.Frames(30);
            // No exception may occur in 30 frames of racing.
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void SlowMotionSlowsTimeForItsTenSecondsThenGivesItBack()
    {
        RaceTests.Race();
        Assert.True(RaceTests.Click("Slow Button"));
        // The time scale must reach 0.3 or below, with a small margin for floats, then come back
        // to exactly 1, and the button stays.
        World.Until(() => Time.timeScale < 0.301f);
        World.Until(() => Time.timeScale == 1f);
        Assert.NotNull(RaceTests.Find("Slow Button"));
    }

    [Fact]
    public void AnEffectIsSpentOnTheNextConeAndGoesOffOnTheCarThatTakesIt()
    {
        World.Reset();
        // One effect is saved and the time mode chosen, and the track is loaded directly rather
        // than from the garage.
        PlayerPrefsWrapper.SetInt("EFFECT", 1);
        PlayerPrefsWrapper.SetString("gameLogicType", "time");
        World.Load("ParkingDrift");
        UICamera.Click(RaceTests.Find("racingSystem/Skip Intro"));
        World.Until(() => GameSession.instance.gameStarted);
        GameSession session = GameSession.instance;
        Assert.Equal("1", RaceTests.Text("EffectButton"));

        Assert.True(RaceTests.Click("EffectButton"));
        // Clicking spends the effect: the count drops to 0, a TNT appears on the cone and the
        // button stops taking clicks.
        Assert.Equal("0", RaceTests.Text("EffectButton"));
        GameObject cone = GameObject.Find("ConeEasy(Clone)");
        GameObject effect = GameObject.Find("TNT(Clone)");
        Assert.Equal(cone.transform.position, effect.transform.position);
        Assert.False(RaceTests.Find("EffectButton").collider.enabled);

        // Putting the car on the cone sets the TNT off: the car moves upward, and after 70 frames
        // the TNT is gone.
        RaceTests.Place(session.PlayerCar, cone.transform.position);
        Assert.True(session.PlayerCar.rigidbody.velocity.y > 0f);
        World.Frames(70);
        Assert.Null(GameObject.Find("TNT(Clone)"));
    }

    [Fact]
    public void ADuneClimbIsTimedAndItsBestIsKept()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        RaceTests.Place(car, RaceTests.Find("Dune/DuneEnter").transform.position);
        // Staying 1.5 shows the dune climb texture, and leaving puts the best time near that stay,
        // between 1.4 and 1.8, with a saved top score other than "0".
        RaceTests.Place(car, RaceTests.Find("Dune/DuneStay").transform.position, 1.5f);
        Assert.Equal("duneclimb", RaceTests.Find("DunesGui").GetComponent<TimedObject>().texture.File);
        RaceTests.Place(car, RaceTests.Find("Dune/DuneExit").transform.position);
        Assert.InRange(double.Parse(RaceTests.Text("DuneBoard/BestTime")), 1.4, 1.8);
        Assert.NotEqual("0", PlayerPrefsWrapper.GetString("DuneTopScore", "0"));
    }

    [Fact]
    public void SandDragsACarDrivingDownItsSlopeAndLetsGoWhenItLeaves()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        Transform sand = RaceTests.Find("Dune/Sand").transform;
        car.transform.position = sand.position;
        // Launched at 30 down the sand's slope, the car drops to between 0.5 and 8 within 8
        // frames, and the sand notice shows.
        car.rigidbody.velocity = -sand.up * 30f;
        World.Frames(8);
        float slowed = car.rigidbody.velocity.magnitude;
        Assert.InRange(slowed, 0.5f, 8f);
        Assert.NotNull(RaceTests.Find("SandGui"));
        // Off the sand the drag stops, so the speed falls by no more than 0.5 from where it was.
        RaceTests.Place(car, Vector3.zero, 0.2f);
        Assert.True(car.rigidbody.velocity.magnitude > slowed - 0.5f);
    }

    [Theory]
    [InlineData("Emirates", "AirportDrift")]
    [InlineData("SkiDubaiDrift", "ParkingDrift")]
    [InlineData("nowhere", "ParkingDrift")]
    public void TheNextTrackOfTheCycleSkipsTheSoccerArena(string track, string next)
    {
        // An unknown name falls back to ParkingDrift, as the third case checks.
        Assert.Equal(next, TrackListData.GetNextTrack(track));
    }

    [Fact]
    public void TheTrackListMakesAnEntryPerTrackWithItsNameAndTheFirstChosen()
    {
        World.Reset();
        var list = Built("Tracks", typeof(LoadTracks));
        World.Frames(1);
        // One child per catalogue track; the second child's label is that track's readable name,
        // and the first track is saved as gameTrack.
        Assert.Equal(TrackListData.Get().tracks.Length, list.transform.childCount);
        Assert.Equal("Burj Area", list.transform.GetChild(1).GetComponentInChildren<UILabel>().text);
        Assert.Equal("ParkingDrift", PlayerPrefsWrapper.GetString("gameTrack"));
    }

    [Fact]
    public void APathChosenInThePathMenuIsKeptAndItsTrackLoads()
    {
        World.Reset();
        Engine.BeginBuild();
        var menu = new GameObject("SandDune", typeof(LoadTrack));
        menu.GetComponent<LoadTrack>().TrackName = "Emirates";
        menu.AddComponent<telvabex_pathdriftSetter>().root = new GameObject("Paths");
        Engine.EndBuild();
        // Selecting an item passes its object, whose name is saved as the path.
        menu.SendMessage("OnSelectItem", Built("Loop", typeof(LevelInformation)));
        Assert.Equal("Loop", PlayerPrefsWrapper.GetString("PathToLoad"));
        // loadTrackWithPath saves the given path over the chosen one and loads the menu's own
        // track.
        menu.GetComponent<LoadTrack>().loadTrackWithPath("Curve");
        World.Frames(1);
        Assert.Equal("Curve", PlayerPrefsWrapper.GetString("PathToLoad"));
        Assert.Equal("Emirates", Engine.LoadedLevelName);
    }
}
