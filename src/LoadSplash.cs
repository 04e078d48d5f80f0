/*
 * Shows a remotely served splash image on a board renderer each time the component is enabled.
 * LoadAd reuses a cached texture if there is one. Otherwise GetAd fetches ad info, and
 * DownloadImage then loads that ad's thumbnail, caches it, puts it on the board's material and
 * activates the board. The ad info and the texture are static, so one successful fetch serves
 * every later instance. The seconds budget in timeLimit belongs to each instance and is shared by
 * both requests.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadSplash : MonoBehaviour
{
    public MeshRenderer board;
    static AdInfo adSplash = null;

    static Texture2D image;
    /// <summary>
    /// Seconds budget spent by GetAd and then DownloadImage, and never refilled; once it reaches
    /// zero, later requests wait with no limit. A 2.5 s ad request spends 3 of the 5 seconds,
    /// leaving 2 for the image.
    /// </summary>
    float timeLimit = 5;

    void Start()
    {
    }

    void OnEnable()
    {
        StopCoroutine(LoadAd());
        StartCoroutine(LoadAd());
    }

    void OnDisable()
    {
        StopCoroutine(LoadAd());
    }

    IEnumerator LoadAd()
    {
        // A texture cached by an earlier download is shown without any request.
        if (image != null)
        {
            if (board != null)
            {
                board.material.mainTexture = image;
                board.gameObject.SetActive(true);
            }
            yield break;
        }

        if (adSplash == null)
        {
            yield return StartCoroutine(GetAd());
        }

        if (adSplash != null)
        {
            // Started without waiting, so LoadAd ends while the download runs.
            StartCoroutine(DownloadImage(adSplash.serverImageUrl_thumbnail));
        }
        else
        {
            Debug.LogError("adSplash == null");
        }
    }

    #region LOAD AD INFO FROM SERVER
    public IEnumerator GetAd()
    {
        string platform = "pc";

        platform = "android";

        WWWForm form = new WWWForm();

        form.AddField("name", platform);

        form.AddField("version", 3);

        form.AddField("language", Application.systemLanguage.ToString());

        form.AddField("bundle", GameConfig.bundleIdentifier);

        string error = string.Empty;

        WWW www = RequestManager.Get(ConfigFile.Ad_URL, form);

        if (timeLimit <= 0)
        {
            yield return www;
            error = www.error;
        }
        else
        {
            // Completion is checked before each one-second wait, so time is counted in whole
            // seconds, rounded up.
            while (!www.isDone)
            {
                timeLimit--;
                yield return new WaitForSeconds(1);
                if (timeLimit <= 0)
                {
                    break;
                }
            }

            // A request that finishes during the last second is still reported as timed out.
            if (timeLimit <= 0)
            {
                error = "time limit";
            }
            else
            {
                error = www.error;
            }
        }

        if (string.IsNullOrEmpty(error))
        {
            try
            {
                AdInfo ad = LitJson.JsonMapper.ToObject<AdInfo>(www.text);
                // Only an error-free, released ad is kept; otherwise adSplash stays null and the
                // next enable asks again.
                if (string.IsNullOrEmpty(ad.error) && ad.release == true)
                {
                    adSplash = ad;
                }
                else
                {
                    Debug.LogError(ad.error);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        else
        {
            Debug.LogError("GetAd error : " + error);
        }
    }
    #endregion

    #region DOWNLOAD IMAGE
    IEnumerator DownloadImage(string url)
    {
        string error = string.Empty;

        WWW www = RequestManager.Get(url);

        if (timeLimit <= 0)
        {
            yield return www;
            error = www.error;
        }
        else
        {
            while (!www.isDone)
            {
                timeLimit--;
                yield return new WaitForSeconds(1);
                if (timeLimit <= 0)
                {
                    break;
                }
            }

            if (timeLimit <= 0)
            {
                error = "time limit";
            }
            else
            {
                error = www.error;
            }
        }

        if (string.IsNullOrEmpty(error))
        {
            image = www.texture;

            if (board != null)
            {
                board.material.mainTexture = www.texture;
                board.gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogError(error);
        }
    }
    #endregion
}
