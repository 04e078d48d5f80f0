using UnityEngine;

/// <summary>
/// The "Prize&RulesCompetition" popup: the competition's reward cars, one per car slot.
/// </summary>
public class PrizeRulesCompetition : MonoBehaviour
{
	public CarButton[] cars;

	void OnClose()
	{
		Destroy(gameObject);
	}
}
