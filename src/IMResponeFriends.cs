/*
 * Holds a list of friend entries that starts empty rather than null.
 */
using System.Collections.Generic;

public class IMResponeFriends
{        
	public List<IMResponeFriend> friends = new List<IMResponeFriend>();
}
