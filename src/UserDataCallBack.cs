/*
 * Broadcasts OnUserDataChanged to components here; its own empty handler guarantees a receiver.
 */
using UnityEngine;

public class UserDataCallBack : MonoBehaviour
{
    public void UserDataIsChanged()
    {
        gameObject.SendMessage("OnUserDataChanged");
    }

    void Start()
    {
    }

    #region OnUserDataChanged
    void OnUserDataChanged()
    {
    }
    #endregion
}
