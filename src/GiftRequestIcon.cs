/*
 * Renders one gift request row in a BetterList: the other party's name, a car icon, a status
 * image, the time since the gift and the other party's avatar. Accept and reject buttons appear
 * only on received pending gifts. Setup can rebind a row to another request, so avatar progress
 * lives on the GiftRequest (imageDownloading, imageDownloaded, image) rather than on the row. The
 * avatar loads in two steps: LoadMemberImageUrl asks the server for the player's avatar URL, then
 * LoadMemberImage fetches the texture and caches it on the request.
 */
using UnityEngine;
using System.Collections;

public class GiftRequestIcon : BetterListItem
{
    public UILabel nameLabel;
    public UITexture avatar;
    public CarButton carIcon;
    public UILabel timeLabel;
    public UITextureDynamic status;
    public GameObject acceptButton;
    public GameObject rejectButton;

    public GiftRequest gift;

    private string pendingImage = "gift_pending_icon";
    private string acceptedImage = "gift_accepted_icon";
    private string refusedImage = "gift_refused_icon";
    private string expiredImage = "gift_expired_icon";
    private string ownedImage = "gift_owned_icon";

    /// <summary>
    /// Shared by all rows: the material of the first row to wake, restored whenever no avatar
    /// texture is available.
    /// </summary>
    static Material defaultAvatar = null;
    
    protected void Awake(){
        base.Awake();

        if (defaultAvatar == null)
        {
            defaultAvatar = avatar.material;
        }
    }

    int index = -1;
    /// <summary>
    /// Coroutines stop when the object is deactivated. An unfinished download therefore has its
    /// flag cleared here and in OnDisable, letting the next Setup start it again.
    /// </summary>
    protected void OnEnable(){
        if (gift != null)
        {
            // if true but not finished still gives false
            if (gift.imageDownloading && !gift.imageDownloaded)
            {
                gift.imageDownloading = false;
            }

            if (gift.imageDownloaded)
            {
                SetAvatar(gift.image);
            }
        }
    }

    protected void OnDisable()
    {
        if (gift != null)
        {
            // if true but not finished still gives false
            if (gift.imageDownloading && !gift.imageDownloaded)
            {
                gift.imageDownloading = false;
            }
        }
    }

    public void Setup(GiftRequest giftRequest, int itemIndex){

        // Runs Awake directly when inited is false, so a row set up before Unity wakes it still
        // has defaultAvatar captured.
        if (!inited) Awake();
        
        gift = giftRequest;
        index = itemIndex;
        if (gift != null)
        {
            // A null request collapses the row to zero height; a real one restores targetScale.
            transform.localScale = targetScale;
            if (giftRequest.isReceived)
            {
                nameLabel.text = giftRequest.fromName;
            }
            else
            {
                nameLabel.text = giftRequest.toName;
            }
            carIcon.SetCar(giftRequest.productID);
            switch ((GiftStatus)giftRequest.status)
            {
                case GiftStatus.STATUS_ACCEPTED:
                    status.File = acceptedImage;
                    break;
                case GiftStatus.STATUS_EXPIRED:
                    status.File = expiredImage;
                    break;
                case GiftStatus.STATUS_OWNED:
                    status.File = ownedImage;
                    break;
                case GiftStatus.STATUS_PENDING:
                    status.File = pendingImage;
                    break;
                case GiftStatus.STATUS_REFUSED:
                    status.File = refusedImage;
                    break;
            }
            // A server time of 0 leaves the label empty. timeInLong is in milliseconds and is
            // divided down to seconds.
            long serverTime = NetworkLobby.ServerTimeSeconds;
            if (serverTime == 0)
            {
                timeLabel.text = string.Empty;
            }
            else
            {
                long inSecond = giftRequest.timeInLong / 1000;
                string newTime = time_elapsed_string(inSecond, serverTime);
                // Gifts under a minute old give an empty string, shown as the localized default or
                // "Now".
                if (newTime.Length > 0)
                {
                    timeLabel.mFixArabic = false;
                    timeLabel.text = newTime;
                }
                else
                {
                    timeLabel.mFixArabic = false;
                    LocalizeContainer localize = timeLabel.GetComponent<LocalizeContainer>();
                    if (localize)
                    {
                        timeLabel.text = localize.DefaultValue();
                    }
                    else
                    {
                        timeLabel.text = "Now";
                    }
                }
            }
            // There are three avatar cases. With no download recorded, the row shows the default
            // and starts one. A finished download shows the cached texture. A download still
            // running shows the default and lets that download set the avatar.
            if (!gift.imageDownloading)
            {
                SetAvatar(null);
                StartCoroutine(LoadMemberImageUrl(gift));
            }
            else if (gift.imageDownloaded)
            {
                SetAvatar(gift.image);
            }
            else
            {
                SetAvatar(null);
            }

            acceptButton.SetActive(gift.isReceived && gift.status == (int)GiftStatus.STATUS_PENDING);
            rejectButton.SetActive(gift.isReceived && gift.status == (int)GiftStatus.STATUS_PENDING);
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        }
    }

    void OnAccept()
    {
        // Without a connection the tap is ignored. Otherwise the gift is claimed as accepted,
        // while OnDelete claims it as refused.
        if (!NetworkChecker.CheckInternetConnection()) return;

        if (GiftingPage.Instance != null){
            GiftingPage.Instance.ClaimGift(gift.id, (int)GiftStatus.STATUS_ACCEPTED);
        }
    }

    void OnDelete()
    {
        if (!NetworkChecker.CheckInternetConnection()) return;

        if (GiftingPage.Instance != null){
            GiftingPage.Instance.ClaimGift(gift.id, (int)GiftStatus.STATUS_REFUSED);
        }
    }

    IEnumerator LoadMemberImageUrl(GiftRequest f)
    {
        f.imageDownloading = true;
        WWWForm form = new WWWForm();

        // Asks for the other party: the sender on received gifts and the recipient otherwise.
        if (f.isReceived)
        {
            form.AddField("userID", f.from);
        }
        else
        {
            form.AddField("userID", f.to);
        }
        form.AddField("bundle", GameConfig.bundleIdentifier);
        WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
        yield return www;
        // On a request or server error neither flag changes, so imageDownloading stays set until
        // OnEnable or OnDisable clears it.
        if (string.IsNullOrEmpty(www.error))
        {
            PlayerInfoReply reply = LitJson.JsonMapper.ToObject<PlayerInfoReply>(www.text);
            if (string.IsNullOrEmpty(reply.error))
            {
                StartCoroutine(LoadMemberImage(f, reply.avatar_url));
            }
        }
    }

    IEnumerator LoadMemberImage(GiftRequest mem, string image_url)
    {
        if (string.IsNullOrEmpty(image_url))
        {
            yield break;
        }

        WWW www = RequestManager.Get(image_url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The row may have been rebound to another request during the download, so the avatar
            // is applied only if it still shows this one. The texture is cached on the request
            // either way.
            if (mem == gift) SetAvatar(www.texture);            
                        
            mem.image = www.texture;
            mem.imageDownloaded = true;            
        }
    }

    private void SetAvatar(Texture2D texture)
    {
        if (texture != null)
        {
            // Builds a new material for each texture, so rows don't share one mainTexture.
            Material newMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            newMat.mainTexture = texture;
            avatar.material = newMat;
        }
        else
        {
            avatar.material = defaultAvatar;
        }
    }
    
    string time_elapsed_string(long seconds, long serverTime)
    {
        // Age in seconds; anything under 60 returns empty. Months are 30 days and years 360 days.
        // Division is integral: 7,200 s gives 0 at the year, month and day steps, then 7200/3600
        // gives "2 h". 5,399 s gives "1 h".
        long time = serverTime - seconds;

        if (time < 1)
        {
            return string.Empty;
        }
        long[] lapse = { 3600 * 24 * 30 * 12, 3600 * 24 * 30, 3600 * 24, 3600, 60, 1 };
        string[] unit = { "Y", "M", "D", "h", "m", "s" };

        if (time < 60)
        {
            return string.Empty;
        }
        for (int i = 0; i < lapse.Length; ++i)
        {
            float value = time / lapse[i];
            if (value >= 1.0f)
            {
                int inString = Mathf.RoundToInt(value);
                return inString + " " + unit[i];
            }
        }
        return " not sure ";
    }
}
