/*
 * Keeps the inherited inbox friend list limited to friends who have messages and are not blocked.
 * OnReceiveIMFriend only stores the incoming list and raises a flag. The next Update adds
 * qualifying new friends, drops listed ones that no longer qualify, and sets the base update flag
 * when anything changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InboxPage : InboxHandler
{
    bool updateFriends;

    List<IMResponeFriend> iMFriends;

    #region awake start

    private void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        base.OnEnable();
    }

    private void OnDisable()
    {
        base.OnDisable();
    }
    
    #endregion

    void Update()
    {
        base.Update();
        if (updateFriends)
        {
            updateFriends = false;
            if (iMFriends == null)
                throw new ArgumentNullException();
            // A friend qualifies with at least one stored message and not blocked. Friends already
            // in the list are skipped by id, so repeats never duplicate.
            var validUsers = iMFriends.FindAll(x =>
            {
                return InboxManager.instance.GetUserMessages(x.friendID).Count > 0 && !x.isBlocked;
            });

            bool change = false;
            foreach (var IMFriend in validUsers)
            {
                var friend = IMFriend;
                if (!friends.Exists(x => x.friendID.Equals(friend.friendID)))
                {
                    friends.Add(friend);
                    change = true;
                }
            }

            // Removals are collected first because the list cannot change while it is being
            // enumerated.
            List<IMResponeFriend> blockedFriends = new List<IMResponeFriend>();
            foreach (var item in friends)
            {
                if ((InboxManager.instance.GetUserMessages(item.friendID).Count == 0) ||
                    (item.isBlocked))
                {
                    blockedFriends.Add(item);
                }
            }

            foreach (var user in blockedFriends)
            {
                friends.Remove(user);
                change = true;
            }

            update = change;
        }
    }

    #region Event receivers

    public override void OnReceiveIMFriend(List<IMResponeFriend> f)
    {
        iMFriends = f;
        updateFriends = true;
    }

    #endregion
}
