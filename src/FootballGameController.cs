using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Football rounds (the soccer scene): the two goals, the ball's centre spot and the score board.
/// On the master client a ball inside a goal (within goalRadius) scores for the other team in the
/// room's properties ("RedTeamScore", "BlueTeamScore") and the ball goes back to the centre.
/// </summary>
public class FootballGameController : MonoBehaviour
{
	public static FootballGameController Instance;

	public GameObject redGoal;
	public GameObject blueGoal;
	public Transform CenterSpawn;
	public float goalRadius = 3f;
	public UILabel redScoreLabel;
	public UILabel blueScoreLabel;

	void Awake ()
	{
		Instance = this;
	}

	void OnDestroy ()
	{
		if (Instance == this)
			Instance = null;
	}

	public void UpdateScoreBoard (int redScore, int blueScore)
	{
		if (redScoreLabel != null)
			redScoreLabel.text = redScore.ToString();
		if (blueScoreLabel != null)
			blueScoreLabel.text = blueScore.ToString();
	}

	void Update ()
	{
		NetworkBall ball = NetworkBall.MyBall;
		if (ball == null || !PhotonNetwork.connected || !PhotonNetwork.isMasterClient || PhotonNetwork.room == null)
			return;

		if (redGoal != null && Vector3.Distance(ball.transform.position, redGoal.transform.position) < goalRadius)
			goal("BlueTeamScore", ball);
		else if (blueGoal != null && Vector3.Distance(ball.transform.position, blueGoal.transform.position) < goalRadius)
			goal("RedTeamScore", ball);
	}

	void goal (string key, NetworkBall ball)
	{
		object old;
		int score = PhotonNetwork.room.customProperties.TryGetValue(key, out old) ? (int)old : 0;
		Hashtable props = new Hashtable();
		props[key] = score + 1;
		PhotonNetwork.room.SetCustomProperties(props);

		ball.transform.position = CenterSpawn != null ? CenterSpawn.position : Vector3.zero;
		if (ball.rigidbody != null)
		{
			ball.rigidbody.velocity = Vector3.zero;
			ball.rigidbody.angularVelocity = Vector3.zero;
		}
		NetworkBall.ClearHits();
		if (GameSession.instance != null)
		{
			GameSession.instance.ShowStyleGuiForGoal();
			GameSession.instance.updateTeamRank();
		}
	}
}
