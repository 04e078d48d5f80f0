/*
 * Acts as a startup dispatcher. Unless the ShowTiger preference is exactly "true" (its default),
 * the tiger object is deactivated; otherwise the garage or in-game task replaces this one, and the
 * Behaviour setter starts it immediately.
 */
using UnityEngine;

public class TigerBehaviour : TigerTask
{
	public override void Start(TigerTask caller = null)
	{
        bool tigerPref = EncryptedPlayerPrefs.GetString("ShowTiger", "true") == "true";

        if (tigerPref == false)
        {
            Owner.gameObject.SetActive(false);
            return;
        }

		if(NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			Owner.Behaviour = new TigerInGarageBehaviour();
		}
		else
		{
			Owner.Behaviour = new TigerInGameBehaviour(); 
		}
	}

	public override void Update() { }

	public override void End() { }
}
