using UnityEngine;

/// <summary>
/// Photo filters: the effect items of the panel pick one of the camera's image effects (filters,
/// by the item's id; -1 for none). The chosen item is shown selected.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	public static EffectsManager instance;

	public MonoBehaviour[] filters;

	internal int current = -1;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		if (instance == this)
			instance = null;
	}

	public void EnableFilter (EffectsItem item)
	{
		current = item != null ? item.id : -1;
		for (int i = 0; filters != null && i < filters.Length; i++)
		{
			if (filters[i] != null)
				filters[i].enabled = i == current;
		}
		foreach (EffectsItem it in FindObjectsOfType<EffectsItem>())
			it.Select(it == item);
	}
}
