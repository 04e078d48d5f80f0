/*
 * Holds the review data model and the component that talks to the review server. Load downloads a
 * profile's reviews and hands them to the ReviewPage. PostReview sends a new review and, on
 * success, reloads the reviewed profile's list. It then raises the static OnPostReview event with
 * the server reply, or with a reply carrying the transport error. Instance and OnPostReview are
 * static, so ReviewPage posts through the last ReviewSystem to wake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Review{

	public string userID;
	public string to;
	public string time;
	public string avatarURL;
	public string name;
	public string review;
	public string badge;
	public int rating;
	Texture2D _texture;
	public bool imageDownloaded;
	public bool imageDownloading;

	long _creationTime = -1;
	
	/// <summary>
	/// A review's id is its time string, so two reviews with the same time share an id.
	/// </summary>
	public string id{ get{return time;}}
	
	public Texture2D getImageTexture ()
	{
		return _texture;
	}

	public void setImageTexture (Texture2D texture)
	{
		_texture = texture;
	}
	public long creationTimeInLong(){
		// -1 marks a value that has not been parsed yet; a time that itself parses to -1 is
		// re-parsed on every call.
		if(_creationTime == -1){
			 _creationTime = System.Convert.ToInt64(time);
		}
		return _creationTime;
	}

	public string ToJson()
	{
		return JsonMapper.ToJson(this);
	}
}

public class ReviewReply{
	public List<Review> reviews;
	public string error;
}
public class PostReviewReply{
	public string message;
	public string error;
	public double rating;
	public int rating_count;
}
public class ReviewSystem : MonoBehaviour {
	public ReviewPage gui;
	public List<Review> allReviews = new List<Review>();

	public delegate void _OnPostReview(PostReviewReply r);

	public static _OnPostReview OnPostReview;

	public static ReviewSystem Instance = null;
	void Awake(){
		Instance = this;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Show(){
		gui.gameObject.SetActive(true);
	}
	public void Hide(){
		gui.gameObject.SetActive(false);
	}
	public void Load(string profileId)
	{
		StartCoroutine(_DownloadReviews(profileId));
		Show();
	}
	IEnumerator _DownloadReviews(string profileId)
	{
		GuiManager.ShowPleaseWait(gameObject);

		// Only the player's own profile id gets the bundle suffix; other ids are sent unchanged.
		if(ConfigFile.UserId==profileId && GameConfig.bundleIdentifier == "com.norvotor.driftwars"){
			profileId+="_#$_com.norvotor.driftwars";
		}
		WWWForm form = new WWWForm();

		form.AddField("userID", profileId);
		
		WWW www  = RequestManager.Get(ConfigFile.REVIEW_SERVER_URL+"get_review.jsp", form);
		yield return www;
		GuiManager.DestroyLastProgress();
		// Only a null transport error counts as success here; the parsed reply is then checked for
		// its own error field.
		if(www.error == null){
			Debug.Log("Download Reviews for : "+profileId+"---"+www.text);
			ReviewReply reply = JsonMapper.ToObject<ReviewReply>(www.text);
			
			if(string.IsNullOrEmpty(reply.error)){
				allReviews = new List<Review>(reply.reviews);
				gui.Load(allReviews,profileId);
				
			}else{
				Debug.LogError(reply.error);
			}
		}else{
			Debug.LogError(www.error);
		}
	}

	public void PostReview(Review review){
		 StartCoroutine(_PostReview(review));
	}

	IEnumerator _PostReview(Review review)
	{
		GuiManager.ShowPleaseWait(gameObject);
		WWWForm form = new WWWForm();
		form.AddField("userID", review.userID);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("name", PlayerPrefsWrapper.GetString("playerName", string.Empty));
		form.AddField("to", review.to);
		form.AddField("review", review.review);
		form.AddField("rating", review.rating);
		
		WWW www  = RequestManager.Get(ConfigFile.REVIEW_SERVER_URL+"add_review.jsp", form);
		yield return www;
		GuiManager.DestroyLastProgress();
		PostReviewReply reply = null;
		if(www.error == null){
			reply = JsonMapper.ToObject<PostReviewReply>(www.text);
			if(string.IsNullOrEmpty(reply.error)){
				Debug.Log(reply.message);
				// A successful post reloads the reviewed profile, which also shows the review page
				// again.
				Load(review.to);
			}else{
				Debug.LogError(reply.error);
			}
		}else{
			// A transport failure still produces a reply, so listeners receive an object carrying
			// the error rather than null.
			reply = new PostReviewReply();
			reply.error = www.error;
			Debug.LogError(www.error);
		}
		if(OnPostReview!=null){
			OnPostReview(reply);
		}
	}
}
