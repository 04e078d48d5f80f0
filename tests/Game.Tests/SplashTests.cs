using UnityEngine;
using Xunit;

public class SplashTests
{
    [Fact]
    public void WithNoServerAnswerTheSplashLoadsTheGarageAtOnce()
    {
        World.Reset();
        World.Load("SplashScene");
        World.Until(() => Engine.LoadedLevelName == NetworkChecker.sceneToLoad);
        Assert.True(NetworkChecker.StartedOffline || Engine.LoadedLevelName == "MainmenuGarage");
    }
}
