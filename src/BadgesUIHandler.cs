/*
 * Drives the badge panel. In Start it collects child BadgeItems, marks each as owned or not from
 * BadgesSystem, and preselects the pinned badge, or the first owned one when none is pinned.
 * SelectBadge keeps a single highlight and shows the pin button only for an owned badge that is
 * not already pinned. OnPinningBadge stores the pin locally, posts it and raises OnBadgePinned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class BadgesUIHandler : MonoBehaviour {

	public static BadgesUIHandler Instance = null;

	public GameObject pinButton;
	public List<BadgeItem> badgeItems;

	BadgeItem currentSelected;

    public static event Action OnBadgePinned;

	void Awake()
    {
		Instance = this;
	}

	void Start () 
	{
		// Replaces any list set in the inspector, so only BadgeItems found under this object take
		// part.
		badgeItems = gameObject.GetComponentsInChildren<BadgeItem>().ToList();		
		foreach( var item in badgeItems )
		{			
			item.Setup( BadgesSystem.Instance.ownedBadges.Contains ( item.id ) );
		}	

		string pinnedBadge = string.Empty;
		if( string.IsNullOrEmpty( BadgesSystem.Instance.pinnedBadge ) == false )
		{
			pinnedBadge = BadgesSystem.Instance.pinnedBadge;
		}
        else if (BadgesSystem.Instance.ownedBadges.Count > 0 )
        {
            pinnedBadge = BadgesSystem.Instance.ownedBadges[0];
        }

        if (string.IsNullOrEmpty(pinnedBadge) == false)
        {
            var pinned = badgeItems.Find(x => x.id.Equals(pinnedBadge));
            if (pinned != null)
                SelectBadge(pinned);
            else
                pinButton.SetActive( false );
        }
        else
        {
            pinButton.SetActive( false );
        }
	}

	public void SelectBadge( BadgeItem badge )
	{
		foreach( var item in badgeItems )
		{
			item.Deselect();
		}

		badge.Select();
		currentSelected = badge;
		// Example: an owned badge "a" while the pin is "a" hides the button; with the pin "b" it
		// shows.
		pinButton.SetActive( badge.owned && BadgesSystem.Instance.pinnedBadge != currentSelected.id );
	}

	public void OnPinningBadge()
	{
		BadgesSystem.Instance.pinnedBadge = currentSelected.id;
		pinButton.SetActive( false );
		BadgesSystem.Instance.PostPinnedBadge( currentSelected.id );
        if (OnBadgePinned != null)
            OnBadgePinned();
	}	

	void OnClose()
	{
		GameObject.DestroyImmediate( gameObject );
	}
}
