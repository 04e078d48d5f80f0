/// <summary>
/// Graphics features chosen for the device's quality tier (QualityManager fills them in).
/// </summary>
public static class MobileSettings
{
	public static bool isMotionBlur = true;
	public static bool isBloom = true;
	public static bool isWeather = true;
	public static bool isReflections = true;
	public static float DriftSmoke = 1.0f;
	public static float CrowdDensity = 1.0f;
	public static bool isDamageSpark = true;
	public static bool isGrassShader = true;
	public static bool isHDLightmap = true;
	public static bool isSunShaft = true;
}
