/*
 * Shows the reward panel that matches the player's role in the joined club: owner, member, or a
 * default panel when no club is joined. For the owner, a progress bar fills step by step up to the
 * club's points as a percentage of 25000, and the member panel shows an empty bar.
 */
using UnityEngine;
using System;
using System.Collections;

public class RewardInfo : MonoBehaviour {

	public progressBarGUI progress;

	public GameObject ownerReward;
	public GameObject memberReward;
  	public GameObject defaultReward;

	int progressToReach;
	public float progressFillSpeed = 0.01f;

	void Start(){
		if (progress == null){
			progress = GetComponentInChildren<progressBarGUI>();
		}

  		// Nothing is shown or hidden when DriftClubManager has no instance.
  		if(DriftClubManager.instance != null){
  			if(DriftClubManager.instance.joinedClub != null){
	  			if(utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId)){
	  				showOwnerInfo();
	  			}else{
	  				showMemberInfo();
	  			}
  			}else{
  				showDefaultInfo();
  			}
  		}
	}

	private void showOwnerInfo(){
		if(defaultReward != null)
			defaultReward.SetActive(false);
		if(memberReward != null)
			memberReward.SetActive(false);
		if(ownerReward != null)
			ownerReward.SetActive(true);

		// For example, 12500 points gives 0.5 and then 50. The value is clamped to 0–100, so 30000
		// points fills to 100.
		float c = DriftClubManager.instance.joinedClub.club_info.point / 25000.00f;
		
		c = c * 100;
		if(progress != null){
			progress.gameObject.SetActive(true);
			progress.progress = 0;
			progressToReach = (int)Mathf.Clamp(c, 0, 100);
			
			StopCoroutine(startFilling());
			StartCoroutine(startFilling());
		}
	}

	/// <summary>
	/// Adds 1 per step, waiting progressFillSpeed seconds between steps. The do-while always adds
	/// at least once, so a target of 0 still shows 1.
	/// </summary>
	IEnumerator startFilling(){
		do{
		    progress.progress += 1;
		    yield return new WaitForSeconds(progressFillSpeed);
		}while(progress.progress < progressToReach);
	}

	private void showMemberInfo(){
		if(defaultReward != null)
			defaultReward.SetActive(false);
		if(ownerReward != null)
			ownerReward.SetActive(false);
		if(memberReward != null)
			memberReward.SetActive(true);
		if(progress != null){
			progress.gameObject.SetActive(true);
			progress.progress = 0;
		}
	}

	private void showDefaultInfo(){
		if(ownerReward != null)
			ownerReward.SetActive(false);
		if(memberReward != null)
			memberReward.SetActive(false);
		if(progress != null)
			progress.gameObject.SetActive(false);

		if(defaultReward != null)
			defaultReward.SetActive(true);
	}

	void CloseInfo(){
		// Destroys this object's whole root hierarchy at once, not only this panel.
		DestroyImmediate(transform.root.gameObject);
	}
}
