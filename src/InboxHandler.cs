/*
 * Base list view for inbox conversations. While enabled, it listens to InboxManager for friend,
 * online and message events, keeps friends sorted by newest message time and fills a recycled
 * BetterList. Online and message events only set a flag, so the re-sort and refill run once in the
 * next Update. Subclasses override OnReceiveIMFriend to supply the friend list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InboxHandler : MonoBehaviour 
{ 
	public BetterList betterList;
	
	public List<IMResponeFriend> friends = new List<IMResponeFriend>();

    protected List<string> myFriends = new List<string>();

    protected bool update = false;

    protected void Awake()
    {

    }

    protected void Start()
    {
      
    }

	protected void OnEnable()
	{
        // Handlers are attached before the first manual fill, so events that arrive after enabling
        // are not missed.
        InboxManager.OnReceiveIMFriends += OnReceiveIMFriend;
        InboxManager.OnReceiveIMFriendOnline += OnReceiveIMFriendOnline;
        InboxManager.OnReceiveIMMessages += OnReceiveIMMessage;

        // The current friend list goes once through the subclass handler before the first sort and
        // fill.
        OnReceiveIMFriend(InboxManager.SortFriends(InboxManager.instance.allIMFriends));
        Refresh();

        InboxUIHandler.instance.Reset();
	}

	protected void OnDisable()
	{
        // Mirrors OnEnable so that a disabled view receives no events.
        InboxManager.OnReceiveIMFriends -= OnReceiveIMFriend;
        InboxManager.OnReceiveIMFriendOnline -= OnReceiveIMFriendOnline;
        InboxManager.OnReceiveIMMessages -= OnReceiveIMMessage;
	}

	public void UpdateItems(int index)
    {
        List<string> currentItems = new List<string>();
        InboxItem[] inboxItems = betterList.transform.GetComponentsInChildren<InboxItem>();
        for(int i = 0; i < inboxItems.Length; i++)
        {
            // The index is one-based: row i shows friends[i + index - 1]; for example, index 1
            // puts friend 0 in row 0, and rows past the end are set up empty with -1.
            int itemIndex = i + index;
            itemIndex--;
            if (friends.Count > itemIndex && itemIndex >= 0)
            {
                IMResponeFriend ifr = friends[itemIndex];
                inboxItems[i].Setup(ifr, itemIndex);
                currentItems.Add(ifr.friendID);
            }
            else
            {
                inboxItems[i].Setup(null, -1);
            }
        }
        // After this, myFriends holds the IDs currently on screen, in row order.
        myFriends.Clear();
        myFriends.AddRange(currentItems);
    }

    public void Refresh()
    {
        // Times are compared as strings, so numeric times of equal length sort by value.
        friends = friends.OrderByDescending(x => x.lastNewMsgTime).ToList();
        betterList.DoFilling(friends.Count);
    }

    public void Update()
    {
        if (update)
        {
            update = false;
            Refresh();
        }
    }

    public virtual void OnReceiveIMFriend(List<IMResponeFriend> iMFriends)
    {
        // The base version only logs an error and leaves friends unchanged.
        Debug.LogError("VIRTUAL OnReceiveIMFriend");
    }

    void OnReceiveIMFriendOnline(IMFriendOnline iMFriendOnline)
    {
        update = true;
    }

    void OnReceiveIMMessage(List<IMMessage> iMsgs)
    {
        update = true;
    }
}
