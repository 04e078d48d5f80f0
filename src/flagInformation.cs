/*
 * Builds and restyles one flag entry under this object. createContent destroys the existing
 * children, instantiates the given prefab as the only child, fills its "Country Name" label and
 * "Flag" texture from fileName, and records the prefab's scale. OnUnSelectItem dims the label and
 * texture to translucent grey at the original scale. OnSelectItem shows them at full white with
 * the scale enlarged 1.5 times. The selected flag survives a rebuild, because createContent
 * re-applies whichever look it names.
 */
using UnityEngine;
using System.Collections.Generic;

public class flagInformation : MonoBehaviour 
{
    public string fileName;

    void Start()
    {
    }

    public void clearContent()
    {
        // Children are gathered first and destroyed afterwards, so the transform's child
        // collection is not changed while it is being enumerated.
        List<GameObject> destoryChilds = new List<GameObject>();
        foreach (Transform child in transform)
        {
            destoryChilds.Add(child.gameObject);
        }

        destoryChilds.ForEach(delegate(GameObject child)
        {
            // DestroyImmediate removes the children at once, not at frame end, so the new instance
            // is the only child and GetChild(0) later reaches it.
            DestroyImmediate(child);
        });
    }

        private Vector3 originalScale = Vector3.one;

    public void createContent(GameObject flagPref)
    {
      


        clearContent(); // destory all childs

        if (flagPref)
        {
            GameObject newflagPref = Instantiate(flagPref) as GameObject;
            newflagPref.hideFlags = HideFlags.DontSave;

            newflagPref.transform.parent = transform;
            newflagPref.transform.localPosition = Vector3.zero;

            UILabelDynamic label = utiles.findChildByName<UILabelDynamic>(newflagPref, "Country Name", false);
            // The first five characters of fileName are dropped, so "abcdeXYZ" gives the key
            // "XYZ". A fileName shorter than five characters makes Remove throw.
            label.TextKey = fileName.Remove(0,5);

            UITextureDynamic tex = utiles.findChildByName<UITextureDynamic>(newflagPref, "Flag", false);
            tex.File = fileName;

            // Both styles scale from this value: unselected restores it, and selected multiplies
            // it, so (1,1,1) becomes (1.5,1.5,1.5).
            originalScale = newflagPref.transform.localScale;

            if (selected)
                OnSelectItem();
            else
                OnUnSelectItem();

        }

    }

    /// <summary>
    /// Starts false, so a freshly built entry is drawn in the dimmed, unselected style.
    /// </summary>
    bool selected = false;

    private void OnUnSelectItem()
    {
        selected = false;
        UITextureDynamic tex = GetComponentInChildren<UITextureDynamic>();
        if (tex != null)
        {
            tex.TextureColor = new Color(.5f, .5f ,.5f,.25f);
            transform.GetChild(0).localScale = originalScale;
        }
        UILabelDynamic label = GetComponentInChildren<UILabelDynamic>();

        if (label != null)
        {
            label.color = new Color(.5f, .5f, .5f, .25f);
        }

    }
    private void OnSelectItem()
    {
        selected = true;
        UITextureDynamic tex = GetComponentInChildren<UITextureDynamic>();
        if (tex!=null)
        {
            tex.TextureColor = new Color(1f, 1f, 1f, 1f);
            transform.GetChild(0).localScale = originalScale*1.5f;


        }
        UILabelDynamic label = GetComponentInChildren<UILabelDynamic>();

        if (label != null)
        {
            label.color = Color.white;
        }

    }
}
