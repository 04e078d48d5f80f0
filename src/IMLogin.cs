/*
 * Login payload: user ID, name, token, bundle, device ID array and integer version.
 */
using UnityEngine;

public class IMLogin
{        
	public string userID;
	public string name;
	public string token;
	public string bundle;
	public string[] devices;
	public int version;
}
