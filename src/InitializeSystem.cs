/*
 * Updates the path-mode HUD every frame from a playerFollowPath component. While a run is in
 * progress and the player stays on the path, it shows the elapsed time. Once the player leaves the
 * path, it clears the score and time labels, shows a return prompt, and turns on the marker and
 * restart button. When the player is back on the path, it hides them again. setCamToPath aims the
 * session's look-at camera using the score, and it relies on the session that Start caches.
 */
using UnityEngine;
using System.Xml.Serialization;

public class InitializeSystem : MonoBehaviour
{
    public playerFollowPath pfPathScript;
    public string defaultPath = "Curve";
    public float highScoreLimit = 75;

    public LookAtTarget[] laserLookAtTarget;

    public string current_body_model = "";

    public LookAtTheTarget smLookAt;
    public GameObject targetFSMObject;

    public UILabel highScoreLabel, finalScoreLabel, currentScoreLabel, currentTimeLabel, isInsidePathLabel;
    public UIImageButton continueButton, restartButton;
    public UISprite pathSprite;
    public GameObject marker, restartPoint, targetBoard;

    private float finalScore, currentScore, currentTime;

    private GameSession session;

    private void OnEnable()
    {

    }

    private void Start()
    {
        // A disabled component returns before caching the session, and setCamToPath reads the
        // session field, so that method needs Start to have run while enabled.
        if (enabled == false) return;
        session = GameSession.instance;

        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    void Update()
    {
        if (pfPathScript == null) return;

        // A positive startPathTime marks a run in progress. The duration is rounded to whole
        // seconds, so 12.6 shows as "Current time: 13".
        if (pfPathScript.startPathTime > 0)
        {
            currentTimeLabel.text = "Current time: " + Mathf.Round(pfPathScript.duration);
        }

        // If the player is off the path, this branch clears the time label in the same frame it
        // was written above. The time therefore only stays visible while the player is on the
        // path.
        if (pfPathScript.startPathTime > 0 && pfPathScript.isInsidePath == false)
        {
            if (currentScoreLabel != null)
            {
                currentScoreLabel.text = string.Empty;
            }

            if (currentTimeLabel != null)
            {
                currentTimeLabel.text = string.Empty;
            }

            if (isInsidePathLabel != null)
            {
                isInsidePathLabel.text = "GET BACK TO START";

                // Activation changes only when the marker's state differs. The restart button
                // follows the marker's state rather than its own.
                if (marker.active == false)
                {
                    marker.SetActiveRecursively(true);
                    restartButton.gameObject.SetActiveRecursively(true);
                }
            }

        }
        else
        {
            // This branch covers both a run not yet started and a player on the path. The marker
            // is hidden only in the second case.
            if (isInsidePathLabel != null)
            {
                isInsidePathLabel.text = string.Empty;

                if (pfPathScript.isInsidePath == true && marker.active == true)
                {
                    marker.SetActiveRecursively(false);
                    restartButton.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    public void StartPathMode()
    {
        if (enabled == false) return;

        Debug.Log("Calling StartGame from " + name);

        Debug.LogError("====================== is this used ======================== ");
    }

    private void InitCar()
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    public void showFinalScore(Vector2 score, GameObject completedPath)
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    public void showCurrentScore(Vector2 score)
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    

    public void unlockPath(GameObject nextPath)
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    public void enableNextPath()
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    /// <summary>
    /// A strictly greater score selects the target board. With highScoreLimit 75, a score of 80
    /// looks at the board, while 75 looks at the parent of the path object.
    /// </summary>
    public void setCamToPath(float scoreX)
    {
        session.camLookAt.pos = pfPathScript.playerTransform;
        if (scoreX > highScoreLimit)
        {
            session.camLookAt.SetTarget(targetBoard.transform);
        }
        else
        {
            session.camLookAt.SetTarget(pfPathScript.path.transform.parent.transform);
           
        }
        // DontRequireReceiver keeps the message from raising an error when no component on the
        // interior camera handles SwitchToPathLook.
        session.interiorCam.SendMessage("SwitchToPathLook", SendMessageOptions.DontRequireReceiver);
    }

    public void resetCarToMarker()
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);
    }

    GameObject getChildInParent(GameObject parent, string childName)
    {
        Debug.LogError("====================== is this used ======================== ", gameObject);

        return null;
    }
}
