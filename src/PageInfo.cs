using UnityEngine;

/// <summary>
/// Title of one page of a paged grid, shown by UIGridPaging for the selected page.
/// </summary>
public class PageInfo : MonoBehaviour
{
	public string Title;
}
