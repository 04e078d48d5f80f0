using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved replays screen: lists the replay slots (GameManager.GetReplaies) on its labels,
/// plays or deletes the replay of a clicked slot. It goes away when a replay starts in this scene.
/// </summary>
public class ReplayHistory : MonoBehaviour
{
    internal static ReplayHistory instance;

    /// <summary>One label per slot; empty slots show emptyText.</summary>
    public UILabel[] slotLabels;
    public string emptyText = "-";

    internal List<GameSessionData> replays = new List<GameSessionData>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        replays = GameManager.GetReplaies();
        if (slotLabels == null)
        {
            return;
        }
        for (int i = 0; i < slotLabels.Length; i++)
        {
            if (slotLabels[i] == null)
            {
                continue;
            }
            GameSessionData replay = i < replays.Count ? replays[i] : null;
            slotLabels[i].text = replay == null ? emptyText
                : (string.IsNullOrEmpty(replay.name) ? "replay " + i : replay.name) + " (" + (replay.actions.Count > 0 ? replay.GetPeriod() : 0f).ToString("0") + "s)";
        }
    }

    /// <summary>
    /// A slot's UIButtonMessage: clicking the slot's label plays it, its "Delete" child deletes it.
    /// </summary>
    void OnSlotClick(GameObject button)
    {
        for (int i = 0; i < slotLabels.Length; i++)
        {
            if (slotLabels[i] == null || button == null)
            {
                continue;
            }
            if (button == slotLabels[i].gameObject)
            {
                Play(i);
            }
            else if (button.transform.parent == slotLabels[i].transform)
            {
                Delete(i);
            }
        }
    }

    public void Play(int slot)
    {
        if (slot < 0 || slot >= replays.Count || replays[slot] == null)
        {
            return;
        }
        GameManager.Instance.ShowFullReplay(replays[slot]);
    }

    public void Delete(int slot)
    {
        if (slot < 0 || slot >= replays.Count || replays[slot] == null)
        {
            return;
        }
        GameManager.Delete(replays[slot]);
        Refresh();
    }
}
