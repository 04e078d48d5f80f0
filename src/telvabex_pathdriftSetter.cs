/*
 * Marks each level entry under root as locked or unlocked, on Start and again on every OnEnable.
 * Each entry's progress key joins the "scene" preference with its first letter uppercased, the
 * entry's name and " Path_Status". The "lock" sprite shows when PlayerProgress reports the key as
 * not unlocked, and that result is copied into LevelInformation.isLocked. Selecting a level stores
 * its name under "PathToLoad".
 */
using UnityEngine;

public class telvabex_pathdriftSetter : MonoBehaviour {

    public GameObject root;

	// Use this for initialization
	void Start () {
        detectunlocked();
    }
    void OnEnable()
    {
        detectunlocked();
    }

    void detectunlocked()
    {
        for (int i = 0; i < root.transform.childCount; i++)
        {
            GameObject go= root.transform.GetChild(i).gameObject;
            UISprite lock_icon=go.transform.FindChild("lock").GetComponent<UISprite>();

           LevelInformation li= go.GetComponent<LevelInformation>();


           // For example, scene "desert" and level "A" give the key "Desert_A Path_Status".
           string pathStatus = UppercaseFirst(PlayerPrefsWrapper.GetString("scene")) + "_" + li.name + " Path_Status";
           lock_icon.enabled = !PlayerProgress.IsUnlocked(pathStatus);

           li.isLocked = lock_icon.enabled;
           Debug.Log(pathStatus+" is lock == "+  lock_icon.enabled.ToString());

        }
    }

    void OnSelectItem(GameObject level)
    {
        LevelInformation li = level.GetComponent<LevelInformation>();

        // Objects without LevelInformation are ignored, and the stored path stays unchanged.
        if (li)
        {
            PlayerPrefsWrapper.SetString("PathToLoad", li.name);
            Debug.Log("you select path "+ li.name);
        }

    }


    /// <summary>
    /// Only the first character is uppercased and the rest is kept as is; an empty string returns
    /// empty.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        // Check for empty string.
        char[] a = s.ToCharArray();
        if (a.Length == 0)
        {
            return string.Empty;
        }
        // Return char and concat substring.
        a[0] = char.ToUpper(a[0]);
        return new string(a);
    }

}
