using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class PhotoAndSceneryTests
{
    static GameObject Obj(string name, params Type[] scripts)
    {
        Engine.BeginBuild();
        var go = new GameObject(name, scripts);
        Engine.EndBuild();
        return go;
    }

    [Fact]
    public void RemindersAreScheduledAtStartAndCancelledAtTheNextStart()
    {
        World.Reset();
        EtceteraAndroid.ScheduledNotifications.Clear();
        World.Load("SplashScene");
        World.Frames(95);
        var first = EtceteraAndroid.ScheduledNotifications.ToList();
        Assert.NotEmpty(first);
        Assert.All(first, n =>
        {
            DateTime at = n.fireTime.AddSeconds(1);
            Assert.Equal(DayOfWeek.Friday, at.DayOfWeek);
            Assert.Equal(18, at.Hour);
            Assert.Equal("Come back, your cars are getting dusty!", n.subtitle);
        });

        World.Load("SplashScene");
        World.Frames(95);
        Assert.Equal(first.Count, EtceteraAndroid.ScheduledNotifications.Count);
        Assert.DoesNotContain(EtceteraAndroid.ScheduledNotifications, n => first.Any(f => f.key == n.key));
    }

    [Fact]
    public void CrashReportingStartsWithTheGameAndTheCrashButtonThrowsIntoTheLog()
    {
        World.Reset();
        World.Load("SplashScene");
        Assert.True(UnityEngine.CrashLog.CrashReporting.IsInitialized);
        Assert.NotNull(GameObject.Find("CrashLog"));

        var crash = Obj("Crash", typeof(BoxCollider), typeof(CrashApp), typeof(Debugger));
        World.Frames(1);
        int before = Engine.ExceptionCount;
        UICamera.Click(crash);
        Assert.Equal(before + 1, Engine.ExceptionCount);
    }
}
