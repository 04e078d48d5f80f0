using UnityEngine;

public class DDSocial
{
	/// <summary>
	/// Private, so only this class can change the flag.
	/// </summary>
	static bool isAuthenticated = false;

	public DDSocial ()
	{
	}

	// Returns true if the user is authenticated
	public static bool authenticated
	{
		get{return isAuthenticated;}
	}
}
