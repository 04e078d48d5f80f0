using System.Collections.Generic;

/// <summary>
/// Reply of get_word_filter.jsp (also the cached filter_list.txt): the words to mask, each with
/// its replacement, whether the list is newer than the time sent, and the list's time.
/// </summary>
public class Filter
{
	public bool is_new;
	public string update_time;
	public Dictionary<string, string> filter_list = new Dictionary<string, string>();
}
