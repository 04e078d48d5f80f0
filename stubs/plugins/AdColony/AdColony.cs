// Stands in for the AdColony SDK as AdManager calls it: V4VC (rewarded) video availability by zone, showing
// it, and the three callbacks AdManager assigns. There is no ad service here: no zone is ever available, and
// showing reports the video finished without being shown.
public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_was_shown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	public static bool IsV4VCAvailable(string zoneId) { return false; }

	public static bool ShowV4VC(bool popupResult, string zoneId)
	{
		if (OnVideoFinished != null) OnVideoFinished(false);
		if (OnV4VCResult != null) OnV4VCResult(false, string.Empty, 0);
		return false;
	}
}
