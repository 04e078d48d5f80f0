/*
 * One row of the event results list: Setup fills name, rank, score and flag from a result, or
 * collapses the row to zero height when given null.
 */
using UnityEngine;
using GetScorePlayer3 = CompetitionManager.GetScorePlayer3;

public class ResultItem : BetterListItem {

	public UILabelDynamic rank;
	public UILabelDynamic name;
	public UILabelDynamic points;
	public UITextureDynamic flag;

	GetScorePlayer3 result;
	int resultIndex = -1;

	// Use this for initialization
	void Awake () {
		base.Awake();
	}

	/// <summary>
	/// Runs Awake first if the row isn't initialised yet. Rank is the list index plus one, so index
	/// 0 shows "1"; MyClub sorts results by score before filling.
	/// </summary>
	public void Setup(GetScorePlayer3 res, int itemIndex){
		if (!inited){
			Awake();
		}

		result = res;
		resultIndex = itemIndex;

		if (result != null){
			transform.localScale = targetScale;

			name.TextKey = result.name;
			rank.TextKey = (resultIndex + 1).ToString();
  			points.TextKey = result.score.ToString();
			SetFlag(result.country_code);
		}
		else{
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z); 
		}
	}

	private void SetFlag(string country_code){
		// With no country code the flag is left unchanged, so a reused row keeps its previous
		// flag.
		if(!string.IsNullOrEmpty(country_code)){
			flag.File = "flags/flag_"+country_code;
		}
	}
}
