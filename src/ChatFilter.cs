/*
 * Keeps a word-replacement table for chat text and applies it word by word. Awake publishes the
 * component as Instance and loads the last saved table from an encrypted JSON file in persistent
 * storage. It then starts getWords, which asks the review server for a newer table and swaps it
 * in. ProcessText uses whichever table is current when it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using UnityEngine;

public class ChatFilter : MonoBehaviour
{
    public static ChatFilter Instance = null;
    /// <summary>
    /// Lookups use lowercased words, so only lowercase keys can ever match; each value is the text
    /// that replaces the word.
    /// </summary>
    public Dictionary<string, string> filter = new Dictionary<string, string>();
    float repeat_interval = 5f;
    /// <summary>
    /// Holds the whole server response encrypted, not just the dictionary; Awake decrypts it and
    /// parses it as a Filter.
    /// </summary>
    string filePath { get { return Application.persistentDataPath + "/filter_list.txt"; } }

	void Awake ()
    {
        Instance = this;

        if (File.Exists(filePath))
        {
            //load file
            string jsonData = File.ReadAllText(filePath);
            string decJsonData = Encrypt.DecryptString(jsonData);
            Filter all_filter = JsonMapper.ToObject<Filter>(decJsonData);
            // Copies filter_list into a new dictionary instead of keeping the parsed object's own.
            filter = new Dictionary<string, string>(all_filter.filter_list);
        }

        // Runs even when a cached file was loaded, so the cached table serves until the server
        // answers.
        StartCoroutine(getWords());
	}

    public string ProcessText(string input)
    {
        // Null, empty and whitespace-only input all yield an empty string instead of the input.
        if (string.IsNullOrEmpty(input) || input.Trim().Length == 0)
        {
            return string.Empty;
        }
        // Splits on single spaces only, so punctuation stays attached: "bad!" is looked up as
        // "bad!", not "bad".
        string[] inputSplited = input.Split(" "[0]);
        foreach (string s in inputSplited)
        {
            string s2 = s.ToLower();
            if (filter.ContainsKey(s2))
            {
                // Replaces every occurrence of the word's original-case text across the whole
                // input. Example: with filter {"bad":"***"}, input "Bad day" splits into "Bad" and
                // "day"; "bad" matches, giving "*** day".
                input = input.Replace(s, filter[s2]);
            }
        }
        return input;
    }

    IEnumerator getWords()
    {
        WWWForm form = new WWWForm();
        // Sends the last saved update_time, or "0" when none has been stored yet.
        form.AddField("time", PlayerPrefs.GetString("filter_list_timestamp", "0"));

        WWW www = RequestManager.Get(ConfigFile.REVIEW_SERVER_URL + "get_word_filter.jsp", form);
        yield return www;

        if (string.IsNullOrEmpty(www.error) == true)
        {
            try
            {
                Filter responseFilter = JsonMapper.ToObject<Filter>(www.text);

                // When is_new is false, the current table, the file and the timestamp are all left
                // as they are.
                if (responseFilter.is_new)
                {
                    filter = new Dictionary<string, string>(responseFilter.filter_list);

                    //save file for this version
                    string encData = Encrypt.EncryptString(www.text);
                    // The raw response is saved encrypted so the next Awake can rebuild the table
                    // without the network; the timestamp is written only after the file.
                    File.WriteAllText(filePath, encData);

                    //save the time
                    PlayerPrefs.SetString("filter_list_timestamp", responseFilter.update_time);
                }
            }
            catch (Exception ex)
            {
                // A parse or write failure is only logged; unlike a network error, it schedules no
                // retry.
                Debug.LogException(ex);
            }
        }
        else
        {
            Debug.LogError(www.error);
            // Network errors retry after repeat_interval (5 seconds) with a fresh coroutine,
            // repeating until a request succeeds.
            yield return new WaitForSeconds(repeat_interval);
            this.StopCoroutine(getWords());
            this.StartCoroutine(getWords());
        }

    }

}
