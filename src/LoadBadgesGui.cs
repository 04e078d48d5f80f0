/*
 * Shows the pinned badge as an icon and opens the badges panel on click. While enabled it listens
 * to BadgesUIHandler.OnBadgePinned to refresh the icon. A click shows a wait indicator, reloads
 * badges and pushes BadgesGUI whether the load succeeds or fails. Without BadgesSystem it pushes
 * the panel at once.
 */
using UnityEngine;
using System;

public class LoadBadgesGui : MonoBehaviour {

    public UITextureDynamic icon;

    void Start()
    {
        icon.File = BadgesSystem.Instance.GetPinnedBadge();
    }

    protected void OnEnable()
    {
        BadgesUIHandler.OnBadgePinned += OnBadgePinned;
    }

    protected void OnDisable()
    {
        BadgesUIHandler.OnBadgePinned -= OnBadgePinned;
    }

    void OnClick()
    {
        Action onSuccess = () =>
        {
            GuiManager.DestroyLastProgress();
            GuiManager.PushGui("BadgesGUI", "ProfilePage(Clone)");
        };

        Action<string> onFailed = (msg) =>
        {
            GuiManager.DestroyLastProgress();
            GuiManager.PushGui("BadgesGUI", "ProfilePage(Clone)");
        };

        if (BadgesSystem.Instance)
        {
            GuiManager.ShowPleaseWait(gameObject);
            BadgesSystem.Instance.LoadBadges(onSuccess, onFailed);
        }
        else
        {
            var g = GuiManager.PushGui("BadgesGUI", "ProfilePage(Clone)");
        }
    }

    void OnBadgePinned()
    {
        icon.File = BadgesSystem.Instance.GetPinnedBadge();
    }
}
