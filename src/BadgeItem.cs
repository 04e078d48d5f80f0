/*
 * Shows one badge in a list. Setup shows either icon or icon_d depending on ownership, and a click
 * passes the item to BadgesUIHandler. The handler then calls Select or Deselect to show or hide
 * the optional selected, info and header objects.
 */
using UnityEngine;

public class BadgeItem : MonoBehaviour
{
    public string id;
    public GameObject icon;
    public GameObject icon_d;
    public GameObject selected;
    public GameObject info;
    public GameObject header;
    public bool owned;

    void Start()
    {

    }

    public void Setup( bool _owned )
    {
        owned = _owned;
        icon.SetActive( owned );
        icon_d.SetActive( !owned );
        // Every item starts unselected, and the handler selects one afterwards.
        Deselect();
    }

    void OnClick()
    {
       BadgesUIHandler.Instance.SelectBadge( this );
    }

    public void Select()
    {
        if( selected )
            selected.SetActive( true );
        if( info )
            info.SetActive( true );
        if( header )
            header.SetActive( true );
    }

    public void Deselect()
    {
        if( selected )
            selected.SetActive( false );
        if( info )
            info.SetActive( false );
        if( header )
            header.SetActive( false );
    }
}
