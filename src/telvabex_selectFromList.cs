/*
 * Cycling value selector. OnEnable restores the value saved under prefKey if it appears in list,
 * otherwise it shows and saves the first entry. Each click advances to the next entry, wrapping at
 * the end, and saves it. After every change, when forwardTo and function are set, the component
 * sends function to forwardTo with a string array. That array holds just the chosen value, or,
 * when the value is "all" in any case, every list entry except the last.
 */
using UnityEngine;

public class telvabex_selectFromList : MonoBehaviour {

    public string[] list;
    public UILabel label;

    public string prefKey;

    public GameObject forwardTo;

    public string function;



	// Use this for initialization
	void Start () {
	
	}
	void Update () {
	
	}


     void OnEnable()
    {
        // An empty list leaves the label, the preference and the receiver untouched.
        if (list.Length > 0)
        {
            bool wasFound = false;
            string cacheVal = PlayerPrefsWrapper.GetString(prefKey, string.Empty);

            foreach (string item in list)
            {
                if (item == cacheVal)
                {
                    wasFound = true;
                    break;
                }


            }

            if (wasFound)
            {
                label.text = cacheVal;

                if (forwardTo && function!=string.Empty)
                {
                    if (label.text.ToLower() == "all")
                    {
                        // "all" expands to the first Length-1 entries, dropping the last position:
                        // list ["day","week","all"] sends ["day","week"].
                        string[] newList = new string[list.Length-1];

                        for (int i = 0; i < newList.Length; i++)
                        {
                            newList[i] = list[i];
                        }

                         forwardTo.SendMessage(function,newList);
                    }
                    else

                        forwardTo.SendMessage(function, new string[1] { label.text });

                } 


            }
            else
            {
                // A saved value not found in list, including an empty one, falls back to the first
                // entry, and that entry is saved.
                label.text = list[0];
                PlayerPrefsWrapper.SetString(prefKey,list[0]);
                if (forwardTo && function != string.Empty)
                {
                    if (label.text.ToLower()=="all")
                    {

                        string[] newList = new string[list.Length - 1];

                        for (int i = 0; i < newList.Length; i++)
                        {
                            newList[i] = list[i];
                        }

                        forwardTo.SendMessage(function, newList);
                    }
                    else

                    forwardTo.SendMessage(function,new string[1]{label.text});

                }

            }

 

        }
    }

    void OnClick()
    {
        // Matches the current label text against list; if the text is not in the list, nothing
        // changes.
        for (int i = 0; i < list.Length;i++ )
        {
            if (list[i]==label.text)
            {

                int index = i+1;

                // With three entries, the third (index 2) moves to index 3, which is out of range,
                // so it wraps to 0.
                if (index >= list.Length)
                    index = 0;

                label.text = list[index];
                PlayerPrefsWrapper.SetString(prefKey,list[index]);

                if (forwardTo && function != string.Empty)
                {
                    if (label.text.ToLower()=="all")
                    {
                        string[] newList = new string[list.Length - 1];

                        for (int ii = 0; ii < newList.Length; ii++)
                        {
                            newList[ii] = list[ii];
                        }

                        forwardTo.SendMessage(function, newList);

                    }
                    else
                    forwardTo.SendMessage(function, new string[1] { label.text });
                }

                // Stops at the first match, so duplicate entries advance only from the earliest
                // one.
                break;

            }

        }
    }
}
