/*
 * Sets the object's localScale from a table keyed by the label text's character count. Save, run
 * from the context menu, records the current scale for the current length. SwitchToLength, run on
 * enable and by Refresh, looks the length up; in play mode it falls back to the entry for length
 * 4.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class LabelData
{
	/// <summary>
	/// The character count this entry's scale applies to.
	/// </summary>
	public int	length;
	public Vector3	scale;
	
	
}

[ExecuteInEditMode]
public class UILabelRankScale : MonoBehaviour
{
	public List<LabelData>	data;
	
	UILabel defaultLabel;
	void OnEnable()
	{
		if (defaultLabel == null)
		{
			defaultLabel = GetComponent<UILabel>();
		}
		
		if (defaultLabel == null) throw new System.Exception("UILabel Not found on " + gameObject.name);
		
		SwitchToLength(defaultLabel.text.Length);
	}
	
	public void Refresh()
	{
		SwitchToLength(defaultLabel.text.Length);
	}
	
	public void Refresh(int length)
	{
		SwitchToLength(length);
	}
	
	
	public void SwitchToLength(int length)
	{
		// In edit mode on a root object, the lookup is deferred by a coroutine and retried; the
		// retry checks the same condition, so it keeps deferring while the object stays
		// parentless.
		if (!Application.isPlaying && transform.parent == null)
		{
			StartCoroutine(swtchAfter(0.1f, length));
			return;
		}
		if (data == null) return;
		if (defaultLabel == null)
		{
			defaultLabel = GetComponent<UILabel>();
		}
		
		if (defaultLabel == null) throw new System.Exception("UILabel Not found on " + gameObject.name);
		
		string text = defaultLabel.text;
		
		// Requires an exact length match; Save updates existing entries instead of adding
		// duplicates.
		LabelData current = data.Find(x => x.length == length);
		if (current == null)
		{
			Debug.LogError(" Not found on " + gameObject.name);
			
			if (Application.isPlaying)
			{
				// Only play mode falls back to the length-4 entry; in edit mode a missing entry
				// leaves the scale unchanged.
				current = data.Find(x => x.length == 4);
				if (current == null)
					return;
			}
			else
				return;
		}
		
		transform.localScale = current.scale;
		
	}
	
	IEnumerator swtchAfter(float sec, int length)
	{
		yield return new WaitForSeconds(0.1f);
		SwitchToLength(length);
	}

	[ContextMenu("Save")]
	public void Save()
	{
		if (defaultLabel == null)
		{
			defaultLabel = GetComponent<UILabel>();
		}
		
		if (defaultLabel == null) throw new System.Exception("UILabel Not found on " + gameObject.name);
		
		// initialize the list
		if (data == null)
			data = new List<LabelData>();
		
		// current number of characters
		int textLength = defaultLabel.text.Length;
		// Updates the matching entry or appends a new one; text "1234" at scale (0.8, 0.8, 1)
		// stores {4, (0.8, 0.8, 1)}.
		LabelData current = data.Find(x => x.length == textLength);
		
		if (current == null)
		{
			current = new LabelData();
		}
		
		current.length = textLength;
		current.scale = transform.localScale;
		
		// add it to the list
		if (!data.Contains(current))
			data.Add(current);
	}
}
