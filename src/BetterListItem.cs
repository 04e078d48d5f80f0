using UnityEngine;

/// <summary>
/// Base of a BetterList row. Awake keeps the row's shown scale (targetScale); a row set up with no
/// data collapses to zero height and returns to targetScale when it gets data.
/// </summary>
public class BetterListItem : MonoBehaviour
{
	protected bool inited = false;
	protected Vector3 targetScale = Vector3.one;

	protected void Awake()
	{
		if (inited)
			return;
		targetScale = transform.localScale;
		if (targetScale.y == 0)
			targetScale.y = targetScale.x;
		inited = true;
	}
}
