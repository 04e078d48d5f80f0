/*
 * Stores a per-language snapshot of a UI texture's local transform, file, pivot and color, and
 * reapplies the snapshot for the current language. Save captures the state for the current
 * language from the sibling UITextureDynamic, and SwitchLanguage, called on enable, restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TextureContainer
{
    public string language;
    public LanguageCode languageCode;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public string file;
    public UITextureDynamic.Pivot pivot;
    public Color color;

}

[ExecuteInEditMode]
public class TextureLocalizeContainer : MonoBehaviour
{
    /// <summary>
    /// Holds at most one entry per language code, because Save updates an existing entry for the
    /// current language instead of adding a second one.
    /// </summary>
    public List<TextureContainer> containers;

    private UITextureDynamic defaultTexture;

    private void Awake()
    {
       
    }

    private void Start()
    {

    }

    private void OnEnable()
    {
        SwitchLanguage(Translations.CurrentLanguage);        
    }

    [ContextMenu("Save")]
    public void Save()
    {
        if (defaultTexture == null)
        {
            defaultTexture = GetComponent<UITextureDynamic>();
        }

        if (defaultTexture == null)
        {
            throw new Exception("UITextureDynamic Not found on " + gameObject.name);
        }

        if (containers == null)
        {
            containers = new List<TextureContainer>();
        }
                         
        // Reuses the entry for the current language, so saving again overwrites it in place.
        TextureContainer cont = containers.Find(x=>x.languageCode == Translations.CurrentLanguage);

        if(cont == null)
        {
            cont = new TextureContainer();
        }

        cont.language = Translations.CurrentLanguage.ToString();
        cont.languageCode = Translations.CurrentLanguage;
        cont.position = transform.localPosition;
        cont.rotation = transform.localRotation;
        cont.scale = transform.localScale;

        cont.file = defaultTexture.File;
        cont.pivot = defaultTexture.pivot;

        cont.color = defaultTexture.TextureColor;

        // A newly created entry is appended only here, after all its fields are filled in.
        if(!containers.Contains(cont))
        {
            containers.Add(cont);
        }        
    }

    public void SwitchLanguage(LanguageCode code)
    {        
        // In edit mode an object without a parent is retried shortly after through a coroutine,
        // instead of being applied right away.
        if (Application.isPlaying == false && transform.parent == null)
        {
            StartCoroutine(swtchAfter(0.1f, code));
            return;
        }
        
        if (containers == null)
        {
            return;
        }

        if (defaultTexture == null)
        {
            defaultTexture = GetComponent<UITextureDynamic>();
        }

        if (defaultTexture == null)
        {
            throw new Exception("UITextureDynamic Not found on " + gameObject.name);
        }

        TextureContainer cont = containers.Find(x => x.languageCode == code);

        // In play mode a missing language falls back to the EN entry; in edit mode nothing is
        // changed, so the saved layout is left as it is.
        if (cont == null)
        {
            Debug.LogError(" Not found on " + gameObject.name);

            if (Application.isPlaying)
            {
                cont = containers.Find(x => x.languageCode == LanguageCode.EN);

                if (cont == null)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        transform.localPosition = cont.position;
        transform.localRotation = cont.rotation;
        transform.localScale = cont.scale;

        defaultTexture.File = cont.file;
        defaultTexture.pivot = cont.pivot;

        defaultTexture.TextureColor = cont.color;        
    }

    IEnumerator swtchAfter(float sec, LanguageCode code)
    {
        yield return new WaitForSeconds(0.1f);
        SwitchLanguage(code);
    }
}
