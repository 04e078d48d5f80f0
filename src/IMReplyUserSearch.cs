/*
 * Holds the list of users returned by a user search.
 */
using System.Collections.Generic;

public class IMReplyUserSearch
{
	public List<IMUserSearch> users;
}
