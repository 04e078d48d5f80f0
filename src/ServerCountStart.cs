/*
 * Shows a count and its title only after Count is called, colouring the value green above 5 and
 * red at 5 or below. Hide and Show switch both labels off and on without changing the value.
 */
using UnityEngine;

public class ServerCountStart : MonoBehaviour {
	public UILabel titleLabel;
	public UILabelDynamic label;
	
	public int Counter;
	
	void Start()
	{
		titleLabel.enabled = false;
		label.enabled = false;
	}
	
	public void Count(int count)
	{
		Counter = count;
	
		titleLabel.enabled = true;
		label.enabled = true;
		label.TextKey = count.ToString();
		
		if(count>5)
		{
			label.color = Color.green;
		}
		else {
			label.color = Color.red;
		}
	}
	
	public void Hide()
	{
		titleLabel.enabled = false;
		label.enabled = false;
	}
	
	public void Show()
	{
		titleLabel.enabled = true;
		label.enabled = true;
	}
}
