/*
 * Fetches product bundles for the current user from the in-app verification server at startup and
 * keeps them in a list that other scripts read through a scene-wide singleton. A good reply
 * replaces the list and shows the bundle icon when the list is not empty. A network error or a
 * server-reported error waits three seconds and then runs the whole request again. Item lookup
 * returns the first bundle whose item ids contain the given id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BundleManager : MonoBehaviour
{
	public List<BundleItem> AllBundles = new List<BundleItem>();

    private static BundleManager _instance = null;
    private BundleIcon bc;

    public static BundleManager Instance
    {
        get
        {
            // If another script reads Instance before this object's Awake has run, the getter
            // searches the scene instead of returning null.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<BundleManager>();
            }
			
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    IEnumerator Start()
    {
        // The bundle icon stays hidden until a reply arrives, and is shown only if at least one
        // bundle came back. It is kept, as a retry no longer finds it once hidden.
        if (bc == null)
            bc = GameObject.FindObjectOfType<BundleIcon>();
        if (bc)
            bc.gameObject.SetActive(false);

        var platform = "pc";
        platform = "android";

        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("platform", platform);
        form.AddField("bundle_version", GameConfig.bundleVersion);
        WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_product_bundles.jsp", form);
        yield return www;

        bool success = false;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("get_product_bundles : " + www.text);
            // Reaching this point only means the transfer worked. The reply's own error field
            // still decides whether the bundles are accepted.
            BundleReply reply = LitJson.JsonMapper.ToObject<BundleReply>(www.text);
            if (string.IsNullOrEmpty(reply.error))
            {
                // The list is replaced rather than filled in place, so any reference taken earlier
                // still holds the old contents.
                AllBundles = new List<BundleItem>(reply.bundles.ToList());

                if (bc)
                    bc.gameObject.SetActive(AllBundles.Count > 0);

                success = true;
            }
            else
            {
                Debug.LogError("Error get_product_bundles : " + reply.error);
                success = false;
            }
        }
        else
        {
            Debug.LogError("Error get_product_bundles : " + www.error);
            success = false;
        }

        if (!success)
        {
            // A failed attempt is retried every three seconds with no limit, restarting Start as a
            // named coroutine.
            yield return new WaitForSeconds(3);
            StopCoroutine("Start");
            StartCoroutine("Start");
        }
    }

    public BundleItem GetBundleByItemId(string id)
    {
        // If several bundles contain the id, the first in list order wins. If none does, Find
        // returns the type's default.
        return AllBundles.Find(x => x.items.Contains(id));
    }
}
