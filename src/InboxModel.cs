/*
 * Data shapes for the inventory and gift server replies, filled by LitJson from JSON text.
 * GiftRequest also carries a client-side avatar cache, the image and its two download flags, which
 * the row UI reads and writes.
 */
using UnityEngine;
using System.Collections.Generic;


public class InventoryReply
{
    public List<InventoryItem> items;
    public List<GiftRequest> requests;
    public List<GiftRequest> receiveRequests;
    public string error;
}

public class InventoryItem
{
    public string produdctID;
    public int quantity;
}

[System.Serializable]
public class GiftRequest
{
    long _time = -1;
    public int id;
    public string productID;    
    
    public string from;
    public string fromName;

    public string to;
    public string toName;

    public string message;
    public int status; // pending, accepted, refused, expired, owned
    public string time;

    public Texture2D image;
    public bool imageDownloaded;
    public bool imageDownloading;

    /// <summary>
    /// Compares only the first part of each ID. Received means to is the current user and from
    /// isn't, so a gift the user both sent and received is neither received nor sent.
    /// </summary>
    public bool isReceived
    { 
        get
        {
            return !utiles.GetFirstPartId(ConfigFile.UserId).Equals(utiles.GetFirstPartId(from)) && utiles.GetFirstPartId(ConfigFile.UserId).Equals(utiles.GetFirstPartId(to));
        }
    }
    public bool isSent
    {
        get
        {
            return utiles.GetFirstPartId(ConfigFile.UserId).Equals(utiles.GetFirstPartId(from)) && !utiles.GetFirstPartId(ConfigFile.UserId).Equals(utiles.GetFirstPartId(to));
        }
    }

    public long timeInLong
    {
        get
        {
            // Parsed once and cached; a null time parses to 0.
            if(_time == -1) _time = System.Convert.ToInt64(time);
            return _time;
        }
    }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}

public class SendGiftReply
{
    public int giftID;
    public string error;
}

public class ResponseGiftReply
{
    public string message;
    public string error;
}
