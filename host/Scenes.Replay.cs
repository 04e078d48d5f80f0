// Replays in the race scenes: under the game-over screen's "Open Replay" (moved under the game-over label), the saved
// replays screen (ReplayHistory) with its slots (a click plays the slot, its "Delete" deletes it) and the button that
// saves the round to the free slot (GameSession.OnSaveReplay) and lists the slots again.
using UnityEngine;

public static partial class Scenes
{
    const int ReplaySlotsShown = 5;

    [SceneAddon("*")]
    static void Replays()
    {
        var session = Object.FindObjectOfType<GameSession>();
        if (session == null || session.openReplayButton == null) return;
        var panel = Make.Obj("Replays", session.openReplayButton);
        var history = panel.AddComponent<ReplayHistory>();
        var save = Make.Send("Save Replay", panel, session.gameObject, "OnSaveReplay");
        var refresh = save.AddComponent<UIButtonMessage>();
        refresh.target = panel;
        refresh.functionName = "Refresh";
        history.slotLabels = new UILabel[ReplaySlotsShown];
        for (int i = 0; i < ReplaySlotsShown; i++)
        {
            var slot = Make.Obj("Slot" + i, panel, typeof(BoxCollider), typeof(UIButtonMessage));
            slot.GetComponent<UIButtonMessage>().target = panel;
            slot.GetComponent<UIButtonMessage>().functionName = "OnSlotClick";
            history.slotLabels[i] = slot.AddComponent<UILabel>();
            Make.Send("Delete", slot, panel, "OnSlotClick");
        }
        // Part of the game-over screen: a new round's reset hides it with the game-over label.
        if (session.gameOverLabel != null) session.openReplayButton.transform.parent = session.gameOverLabel.transform;
        session.openReplayButton.SetActive(false);
    }
}
