// The replay controls GameManager brings up while a replay plays: the time slider (seeks), the time and the play/pause
// button (ReplayGUI).
using UnityEngine;

public static partial class Prefabs
{
    [Prefab("ReplayGUI")]
    static GameObject ReplayGui()
    {
        var gui = Make.Obj("ReplayGUI", null, typeof(ReplayGUI));
        var replay = gui.GetComponent<ReplayGUI>();
        replay.slider = Make.Add<UISlider>("Slider", gui);
        replay.slider.eventReceiver = gui;
        replay.timeLabel = Make.Label("Time", gui);
        Make.Send("Play Pause", gui, gui, "OnPlayPause");
        return gui;
    }
}
