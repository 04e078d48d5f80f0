// Stands in for the AI driver add-on for Edy's Vehicle Physics (AI4EdyVehiclePhysics) as FollowCone,
// AttachSpeedo and RacingPerformanceChecker use it: a component on an AI car whose driver (AI) is given a
// destination that overrides its racing line (OvrideDest), the cars to keep clear of (allthecars) and the
// racing line to follow (SetRacingLine); applyInput says whether the driver's input reaches the car (GameSession,
// CreateCarAction). There is no physics driving here: the driver keeps what it is told.
using UnityEngine;

public class AI4EdyVehiclePhysics : MonoBehaviour
{
	public class Driver
	{
		public Transform OvrideDest;
		public MonoBehaviour[] allthecars = new MonoBehaviour[0];
		public RacingLine racingLine;

		public void SetRacingLine(RacingLine line)
		{
			racingLine = line;
		}
	}

	public Driver AI = new Driver();
	public bool applyInput = true;
}
