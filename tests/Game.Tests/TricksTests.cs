/*
 * Checks how the race scores tricks: each case starts a race with RaceTests.Race, puts the player
 * car straight into a trick pose by setting its position, rotation or velocity, then steps the
 * engine with World.Frames or World.Until. Results are read from the trick components, the style
 * readout and the GameData counters. Counters are read before the trick and compared after, so
 * each case checks only the change.
 */
using UnityEngine;
using Xunit;

/// <summary>The tricks and their scores in a race: air time, wheelies, wall taps, turbo, leaving the road.</summary>
public class TricksTests
{
    /// <summary>
    /// Joins label text and texture file with a space, so EndsWith checks the icon while the label
    /// text stays a plain number for parsing.
    /// </summary>
    static string Shown(GameSession session) { return session.styleGui.label.text + " " + session.styleGui.texture.File; }

    /// <summary>Counts the off-road messages the checker forwards to it.</summary>
    sealed class OutListener : MonoBehaviour { public int times; void OnCarOutTheRoad() { times++; } }

    [Fact]
    public void AJumpShowsItsAirTimeAndScoresItOnLanding()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        car.transform.position = new Vector3(0f, 12f, 0f);
        car.rigidbody.velocity = new Vector3(0f, 0f, 10f);
        int before = GameData.Current.GetCount("AirTime");
        // The && skips float.Parse until the air icon shows, so the parse only runs on the
        // air-time readout.
        World.Until(() => Shown(session).EndsWith("carair") && float.Parse(session.styleGui.label.text) > 0f);

        // Exact equality means the car must come to rest at exactly height 0, otherwise Until
        // fails after its 10 second default.
        World.Until(() => car.transform.position.y == 0f);
        // Two more frames let the landing be scored before the counter is read.
        World.Frames(2);
        Assert.Equal(before + 1, GameData.Current.GetCount("AirTime"));
        Assert.InRange(car.GetComponent<Airborne>().totalAirtime, 0.3f, 1.3f);
    }

    [Fact]
    public void AJumpEndedByAHitScoresOnlyTillTheHit()
    {
        GameSession session = RaceTests.Race();
        var air = session.PlayerCar.GetComponent<Airborne>();
        session.PlayerCar.transform.position = new Vector3(0f, 40f, 0f);
        session.PlayerCar.rigidbody.velocity = new Vector3(0f, 0f, 10f);
        World.Until(() => air.currentAirTime > 0.2f);
        // Delivers the hit as a message, with no physics contact needed, using the Wall object's
        // collider.
        session.PlayerCar.SendMessage("OnCollisionEnter", new Collision { collider = GameObject.Find("Wall").collider });
        float scored = air.totalAirtime;
        World.Frames(20);
        // The car is still high up and falling, so an unchanged total shows that air time stopped
        // counting at the hit.
        Assert.Equal(scored, air.totalAirtime);
        Assert.False(air.isAirborne);
    }

    [Fact]
    public void ADriveOnTheRearWheelsShowsAWheelieAndCountsIt()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        // A pitch of -30 degrees about X raises the nose, leaving the car on its rear wheels.
        car.transform.rotation = Quaternion.Euler(-30f, 0f, 0f);
        car.rigidbody.velocity = car.transform.forward * 5f;
        int before = GameData.Current.GetCount("WheelieFront");
        World.Until(() => Shown(session).EndsWith("carrise"));
        var wheelie = car.GetComponent<WheelieTime>();
        Assert.True(wheelie.currentFrontWheelieTime > 0f);

        // Levelling the car ends the wheelie: the current time drops to 0, the total keeps the
        // time, and the counter goes up by one.
        car.transform.rotation = Quaternion.identity;
        World.Frames(2);
        Assert.Equal(0f, wheelie.currentFrontWheelieTime);
        Assert.True(wheelie.totalFrontWheelieTime > 0f);
        Assert.Equal(before + 1, GameData.Current.GetCount("WheelieFront"));
    }

    [Fact]
    public void DrivingFastAlongAWallCountsWallTapTime()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        var tapper = car.GetComponent<WallTapper>();
        car.transform.position = new Vector3(10.5f, 0f, 0f);
        car.rigidbody.velocity = new Vector3(0f, 0f, 60f);
        World.Until(() => tapper.currentTime > 0f);
        World.Frames(2);
        Assert.Equal("carrise", session.styleGui.texture.File);

        // Halving the speed from 60 to 30 must reset the current wall-tap time while keeping the
        // total.
        car.rigidbody.velocity = new Vector3(0f, 0f, 30f);
        World.Frames(2);
        Assert.Equal(0f, tapper.currentTime);
        Assert.True(tapper.totalTime > 0f);
    }

    [Fact]
    public void LettingOffTheThrottleAtSpeedFiresTheTurbo()
    {
        GameSession session = RaceTests.Race();
        GameObject car = session.PlayerCar;
        // The throttle is held for two frames and then released while the car moves at 25.
        Input.SetKey(KeyCode.UpArrow, true);
        World.Frames(2);
        Input.SetKey(KeyCode.UpArrow, false);
        car.rigidbody.velocity = new Vector3(0f, 0f, 25f);
        World.Frames(2);
        Assert.True(car.transform.Find("TurboEffect").gameObject.activeSelf);
    }

    [Fact]
    public void WheelsOffTheRoadAreReportedOnce()
    {
        GameSession session = RaceTests.Race();
        var check = session.PlayerCar.GetComponent<OutOfRoadChecking>();
        var sand = new GameObject("Sand", typeof(BoxCollider)).collider;
        sand.sharedMaterial = new PhysicMaterial { name = "Sand" };
        var told = new GameObject("Listener").AddComponent<OutListener>();
        check.forwardOnOutTo = new[] { told.gameObject };
        foreach (WheelCollider wheel in session.PlayerCar.GetComponentsInChildren<WheelCollider>()) wheel.ground = sand;
        // Five frames are spent off the road, yet the listener must have been told only once.
        World.Frames(5);
        Assert.True(check.isOutOfRoad);
        Assert.Equal(1, told.times);
    }

    [Fact]
    public void ThePerformanceMenuHidesTheHudForTenSeconds()
    {
        RaceTests.Race();
        Assert.True(RaceTests.Click("UI Root (2D)/guiLabel"));
        Assert.Null(GameObject.Find("racingSystem"));
        Assert.Null(GameObject.Find("JSInGameMenu"));
        // At 1/30 s a frame, 310 frames is about 10.3 s, just past the ten seconds for which the
        // HUD stays hidden.
        World.Frames(310);
        Assert.NotNull(GameObject.Find("racingSystem"));
        Assert.NotNull(GameObject.Find("JSInGameMenu"));
    }
}
