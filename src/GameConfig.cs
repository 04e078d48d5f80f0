/// <summary>
/// The build's identity, as the player settings give it: the bundle id that the servers and the
/// store know the game by, its version name (compared with the remote config's "AndroidVersion")
/// and its version code (compared with "DebugVersion" and sent with the game list request).
/// </summary>
public static class GameConfig
{
	public static readonly string bundleIdentifier = "com.sollanor.uaedrifting";
	public static readonly string bundleVersion = "1.0.0";
	public static readonly int androidBundleVersionCode = 1;
}
