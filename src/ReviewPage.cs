/*
 * Lists the reviews of one profile and lets the player write a review of it. Load sorts the
 * reviews newest first, fills the list through Refresh and UpdateItems, and shows the writing area
 * only when the profile is not the player's own, prefilled with the player's earlier review if
 * there is one. Submitting builds a Review and posts it through ReviewSystem, whose OnPostReview
 * event clears the form on success while this page is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReviewPage : MonoBehaviour
{
	public List<Review> reviews = new List<Review>();
	
	public BetterList betterList;

	protected List<string> myReviews = new List<string>();

	public GameObject WriteAReview;

	public GameObject noReview;

	public StarsHandler writeReviewStars;

	public UIInput writeReviewInput;

	public UIButtonMessage submitButton;

	bool update;

	string currentProfileId;

	internal static ReviewPage instance;
	
	void Awake()
	{
		instance = this;
	}

	public void Load(List<Review> reviewList,string profileId)
	{
		currentProfileId = profileId;
		string myID = ConfigFile.UserId;
		// For this bundle, own ids carry a bundle-specific suffix, matching the suffixed profile
		// id that ReviewSystem sends for the player's own profile.
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars"){
			myID+="_#$_com.norvotor.driftwars";
		}
		// Negating the comparison sorts newest first: creation times 5, 9, 7 become 9, 7, 5.
		reviewList.Sort((x, y) => -1*x.creationTimeInLong().CompareTo(y.creationTimeInLong()));
		
		reviews = reviewList;
		Refresh();
		noReview.SetActive(reviewList.Count == 0);
		WriteAReview.SetActive(myID != currentProfileId);
		if(WriteAReview.activeSelf){
			Review me = reviewList.Find ( x => x.userID.Equals(myID));
			if(me!=null){
				writeReviewInput.text = me.review;
				writeReviewStars.SetStars(me.rating);
			}
		}
	}
	void OnEnable(){
		ReviewSystem.OnPostReview += OnSubmitDone;
	}
	void OnDisable(){
		currentProfileId = string.Empty;
		ReviewSystem.OnPostReview -= OnSubmitDone;
	}
	


	public void UpdateItems (int index)
	{
		List<string> Items = new List<string>(); 
		ReviewItem[] _Items = betterList.transform.GetComponentsInChildren<ReviewItem>();
		
		for(int i = 0; i < _Items.Length; i++)
		{

			// index is one-based: with index 1, row 0 shows reviews[0], and rows past the end of
			// the list get null and collapse.
			int z = i+index;
			z--;
			if(reviews.Count>z && z>=0){
				Review p = reviews[z];
				_Items[i].Setup(p,z);
				Items.Add(p.id);
			}else{
				_Items[i].Setup(null,-1);
			}
		}
		myReviews.Clear();
		myReviews.AddRange(Items);


		
	}

	public void Refresh ()
	{
		betterList.DoFilling(reviews.Count);
	}

	void OnReviewSubmit(){
		if(writeReviewStars.starsCount == 0){
			GuiManager.ShowNoRatingSelected(gameObject);
			return;
		}
		if(writeReviewInput.text.Trim().Length==0){
			GuiManager.ShowEnterTextToProceed(gameObject);
			return;
		}
		Review r = new Review();
		r.userID = ConfigFile.UserId;
		r.to = currentProfileId;
		r.rating = writeReviewStars.starsCount;
		r.review = writeReviewInput.text;
		r.time = System.DateTime.Now.Ticks.ToString();
		ReviewSystem.Instance.PostReview(r);
	}

	void OnSubmitDone(PostReviewReply reply)
	{
		if(string.IsNullOrEmpty(reply.error)){
			writeReviewInput.text = string.Empty;
			writeReviewStars.SetStars(0);
		}
	}

	void OnReviewChange(){
	}
}
