/*
 * Rates the device with CPU, GPU, screen and overall quality numbers and applies graphics defaults
 * from them. The static getters compute lazily through CalculateQuality, which fills the three
 * platform ratings. It takes the overall rating from encrypted prefs, then from a table of model
 * strings, then falls back to 50. Awake computes the ratings and sets the LOD bias from the screen
 * rating. Start then asks a server for the device rating, stores it and, unless mobile settings
 * were already applied, picks default effects from the rating band.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class QualityManager : MonoBehaviour {
	
	/// <summary>
	/// Shared by all static getters. It is set by CalculateQuality and also by the DeviceQuality
	/// setter, after which the other getters stop calling CalculateQuality.
	/// </summary>
	private static bool calculated = false;
	private static int  deviceQuality;
	private static int  cpuQuality;
	private static int  gpuQuality;
	private static int  screenReselutionQuality;
	
	/// <summary>
	/// LitJson maps the server reply onto these by field name: an Error string plus a Details
	/// object carrying DeviceQuality.
	/// </summary>
	public class DeviceDetails {
		public int DeviceQuality;
	}
	private class QualityReplay {
		public string       Error;
		public DeviceDetails Details;
	}
	
	private static QualityManagerDB db;
	
	public static string  gui_theme_reselution =  "HD";
	public static int DeviceQuality{
		get {
			if(!calculated){
				CalculateQuality();
			}
			return deviceQuality;
		}
		// Persists the value, so the next CalculateQuality reads it ahead of the model table.
		set{
			calculated = true;
			deviceQuality = value;
			EncryptedPlayerPrefs.SetInt("DeviceQuality", deviceQuality);
		}
	}
	public static int CPUQuality{
		get {
			if(!calculated){
				CalculateQuality();
			}
			return cpuQuality;
		}
	}
	public static int GPUQuality{
		get {
			if(!calculated){
				CalculateQuality();
			}
			return gpuQuality;
		}
	}
	public static int ScreenReselutionQuality{
		get {
			if(!calculated){
				CalculateQuality();
			}
			return screenReselutionQuality;
		}
	}
	/// <summary>
	/// Platform ratings come first. The overall rating uses -1 as the "none" sentinel for both the
	/// prefs read and the table lookup; for example, an unknown model with nothing stored ends at
	/// 50. Each call builds a new QualityManagerDB.
	/// </summary>
	public static void CalculateQuality(){
		setupCPUQuality();
		setupGPUQuality();
		setupScreenReselutionQuality();
		calculated = true;
		db = new QualityManagerDB();
		deviceQuality = EncryptedPlayerPrefs.GetInt("DeviceQuality" , -1);
		if (deviceQuality == -1){
			deviceQuality = db.GetDeviceQuality(SystemInfo.deviceModel);
			if (deviceQuality == -1){
				deviceQuality = 50;
			}
		}
	}
	
	/// <summary>
	/// Depends only on the screen rating: 50 or less gives LOD bias 0.7, otherwise 0.8. For
	/// example, an Android width of 800 rates 40 and gives 0.7.
	/// </summary>
	public static void SaveQuality (){
		if(screenReselutionQuality <=50){
			QualitySettings.lodBias = 0.7f;
		}else{
			QualitySettings.lodBias = 0.8f;
		}
	}
	
	/// <summary>
	/// The iPhone ratings are fixed values: CPU 50, GPU 50 and screen 100.
	/// </summary>
	private static int setupCPUIPhone(){
		return 50;
	}
	
	private static int setupGPUIPhone(){
		return 50;
	}
	
	private static int setupScreenIPhone(){
		return 100;
	}
	
	
	private static int setupCPUAndroid(){
		// Matches the exact deviceModel string; unlisted models get 100, the same as the top
		// entries.
		switch(SystemInfo.deviceModel){
		case "MotorolaXOOM":       return 30;
		case "SamsungGalaxy S II": return 40;
		case "samsung GT-N8013":   return 60;
		case "HTC HTC One X":      return 80;
		case "asus Nexus 7":       return 100;
		case "samsung GT-I9100":   return 100;
		default:                   return 100;
		}
	}
	
	private static int setupGPUAndroid(){
		switch(SystemInfo.deviceModel){
		case "MotorolaXOOM":       return 30;
		case "SamsungGalaxy S II": return 40;
		case "samsung GT-N8013":   return 60;
		case "HTC HTC One X":      return 80;
		case "asus Nexus 7":       return 100;
		case "samsung GT-I9100":   return 100;
		default:                   return 100;
		}
	}
	
	/// <summary>
	/// Width below 640 gives 5, below 1025 gives 40, otherwise 60; for example, 720 gives 40 and
	/// 1080 gives 60.
	/// </summary>
	private static int setupScreenAndroid(){
		if (Screen.width < 640)
			return 5;
		if (Screen.width < 1025)
			return 40;
		
		return 60;	
	}
	
	
	//Levanta nivel de qualidade do cpu da maquina.
	private static void setupCPUQuality(){
		// Any platform other than iPhone and Android gets 100.
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			cpuQuality = setupCPUIPhone();
		}else if (Application.platform == RuntimePlatform.Android){
			cpuQuality = setupCPUAndroid();
		}else{
			cpuQuality = 100;
		}
	}
	
	private static void setupGPUQuality(){
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			gpuQuality = setupGPUIPhone();
		}else if (Application.platform == RuntimePlatform.Android){
			gpuQuality = setupGPUAndroid();
		}else{
			gpuQuality = 100;
		}
	}
	
	private static void setupScreenReselutionQuality(){
	//Levanta qualidade da taxa de Pixels da tela
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			screenReselutionQuality = setupScreenIPhone();
		}else if (Application.platform == RuntimePlatform.Android){
			screenReselutionQuality = setupScreenAndroid();
		}else{
			screenReselutionQuality = 100;
		}
	}

	private void Awake()
	{
		// Must come before SaveQuality, which reads the screen rating this fills.
		CalculateQuality();
		SaveQuality();
	}
	
	/// <summary>
	/// Unity runs Start as a coroutine here, resuming after the request finishes.
	/// </summary>
	IEnumerator Start()
	{
		
		WWWForm form = new WWWForm();
		form.AddField("deviceModel", SystemInfo.deviceModel);
		form.AddField("deviceType", SystemInfo.deviceType.ToString());
		form.AddField("version", 1);
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get( ConfigFile.InformationServer + "get_device_info.jsp", form );		
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			// Only the text before the first newline is parsed as JSON.
			QualityReplay reply = JsonMapper.ToObject<QualityReplay>(www.text.Split('\n')[0]);
			if(string.IsNullOrEmpty(reply.Error))
			{
				DeviceDetails dd = reply.Details;
				// The server rating replaces the local one and is stored, so later
				// CalculateQuality runs use it before the table.
				deviceQuality = dd.DeviceQuality;
				EncryptedPlayerPrefs.SetInt("DeviceQuality", deviceQuality);
			} else {
				Debug.LogError(  ConfigFile.InformationServer + "get_device_info.jsp " + reply.Error);
			}
		}
		else
		{
			Debug.LogError(www.error );
		}
		
		
		// Runs on every path, including request errors, using whatever rating is current, while
		// the prefs flag is 0; a missing key reads as 0.
		if (PlayerPrefsWrapper.GetInt("MobileSettingApply", 0) == 0)
		{
			DefaultMobileSettings();
		}
	}
	
	/// <summary>
	/// The bands cover every integer. 50 or less turns all effects off. 51–100 enables bloom and
	/// weather with half smoke and crowd. 101–150 enables most effects. Above 150 everything is on,
	/// so a table entry of 151 lands in the top band.
	/// </summary>
	void DefaultMobileSettings()
	{
		if (DeviceQuality <= 50)
		{
			MobileSettings.isMotionBlur = false;
			MobileSettings.isBloom = false;
			MobileSettings.isWeather = false;
			MobileSettings.isReflections = false;
			MobileSettings.DriftSmoke = 0.0f;
			MobileSettings.CrowdDensity = 0.0f;
			MobileSettings.isDamageSpark = false;
			MobileSettings.isGrassShader = false;
			MobileSettings.isHDLightmap = false;
			MobileSettings.isSunShaft = false;
		}
		else if (DeviceQuality > 50 && DeviceQuality <= 100)
		{
			MobileSettings.isMotionBlur = false;
			MobileSettings.isBloom = true;
			MobileSettings.isWeather = true;
			MobileSettings.isReflections = false;
			MobileSettings.DriftSmoke = 0.5f;
			MobileSettings.CrowdDensity = 0.5f;
			MobileSettings.isDamageSpark = false;
			MobileSettings.isGrassShader = false;
			MobileSettings.isHDLightmap = false;
			MobileSettings.isSunShaft = false;
		}
		else if (DeviceQuality > 100 && DeviceQuality <= 150)
		{
			MobileSettings.isMotionBlur = true;
			MobileSettings.isBloom = true;
			MobileSettings.isWeather = true;
			MobileSettings.isReflections = true;
			MobileSettings.DriftSmoke = 1.0f;
			MobileSettings.CrowdDensity = 0.5f;
			MobileSettings.isDamageSpark = true;
			MobileSettings.isGrassShader = false;
			MobileSettings.isHDLightmap = false;
			MobileSettings.isSunShaft = true;
		}
		else if (DeviceQuality > 150)
		{
			MobileSettings.isMotionBlur = true;
			MobileSettings.isBloom = true;
			MobileSettings.isWeather = true;
			MobileSettings.isReflections = true;
			MobileSettings.DriftSmoke = 1.0f;
			MobileSettings.CrowdDensity = 1.0f;
			MobileSettings.isDamageSpark = true;
			MobileSettings.isGrassShader = true;
			MobileSettings.isHDLightmap = true;
			MobileSettings.isSunShaft = true;
		}
	}
}

public class QualityManagerDB{

	/// <summary>
	/// Keyed by exact model string; the 1000 is only initial capacity.
	/// </summary>
	private Dictionary<string, int> devicesQuality = 
		new Dictionary<string, int>(1000);

	public QualityManagerDB (){
		
		// Indexer assignment overwrites a repeated key rather than throwing.
		devicesQuality["Intel(R) Core(TM) i7-3960X CPU @ 3.30GHz (16301 MB)"] = 100;
		devicesQuality["NVIDIA SHIELD"] = 151;
		devicesQuality["NVIDIA SHIELD Tablet"] = 151;
		devicesQuality["NVIDIA SHIELD Tablet K1"] = 151;
		devicesQuality["OnePlus ONEPLUS A3000"] = 151;
		devicesQuality["OnePlus ONEPLUS A3003"] = 151;
		devicesQuality["OnePlus ONEPLUS A3010"] = 151;
		devicesQuality["OnePlus ONEPLUS A5000"] = 151;
		devicesQuality["OnePlus ONEPLUS A5010"] = 151;
		devicesQuality["OnePlus ONEPLUS A6000"] = 151;
		devicesQuality["OnePlus ONEPLUS A6003"] = 151;
		devicesQuality["OnePlus ONEPLUS A6010"] = 151;
		devicesQuality["iMac14,2"] = 151;
		devicesQuality["iPad5,1"] = 151;
		devicesQuality["iPad5,2"] = 151;
		devicesQuality["iPad5,3"] = 151;
		devicesQuality["iPad5,4"] = 151;
		devicesQuality["iPad6,11"] = 151;
		devicesQuality["iPad6,12"] = 151;
		devicesQuality["iPad6,3"] = 151;
		devicesQuality["iPad6,4"] = 151;
		devicesQuality["iPad6,7"] = 151;
		devicesQuality["iPad6,8"] = 151;
		devicesQuality["iPad6,11"] = 151;
		devicesQuality["iPad6,12"] = 151;
		devicesQuality["iPad7,1"] = 151;
		devicesQuality["iPad7,2"] = 151;
		devicesQuality["iPad7,3"] = 151;
		devicesQuality["iPad7,4"] = 151;
		devicesQuality["iPhone9,1"] = 151;
		devicesQuality["iPhone9,2"] = 151;
		devicesQuality["iPhone9,3"] = 151;
		devicesQuality["iPhone9,4"] = 151;
		devicesQuality["iPhone10,2"] = 151;
		devicesQuality["iPhone10,1"] = 151;
		devicesQuality["iPhone10,3"] = 151;
		devicesQuality["iPhone10,4"] = 151;
		devicesQuality["iPhone10,5"] = 151;
		devicesQuality["iPhone10,6"] = 151;
		devicesQuality["samsung SM-G950"] = 151;
		devicesQuality["samsung SM-G9500"] = 151;
		devicesQuality["samsung SM-G9508"] = 151;
		devicesQuality["samsung SM-G950F"] = 151;
		devicesQuality["samsung SM-G950FD"] = 151;
		devicesQuality["samsung SM-G950N"] = 151;
		devicesQuality["samsung SM-G950U"] = 151;
		devicesQuality["samsung SM-G950U1"] = 151;
		devicesQuality["samsung SM-G950W"] = 151;
		devicesQuality["samsung SM-G950X"] = 151;
		devicesQuality["samsung SM-G955"] = 151;
		devicesQuality["samsung SM-G9550"] = 151;
		devicesQuality["samsung SM-G955F"] = 151;
		devicesQuality["samsung SM-G955N"] = 151;
		devicesQuality["samsung SM-G955U"] = 151;
		devicesQuality["samsung SM-G955U1"] = 151;
		devicesQuality["samsung SM-G955W"] = 151;
		devicesQuality["samsung SM-G955X"] = 151;
		devicesQuality["samsung SM-G955XU"] = 151;
		devicesQuality["samsung SM-N9500"] = 151;
		devicesQuality["samsung SM-N950F"] = 151;
		devicesQuality["samsung SM-N950N"] = 151;
		devicesQuality["samsung SM-N950U"] = 151;
		devicesQuality["samsung SM-N950U1"] = 151;
		devicesQuality["samsung SM-N950W"] = 151;
		devicesQuality["samsung SM-N950X"] = 151;
		devicesQuality["samsung SM-N950XU"] = 151;
	}
	
	/// <summary>
	/// Returns -1 for an unlisted model, the same sentinel CalculateQuality checks.
	/// </summary>
	public int GetDeviceQuality (string model){
		int result;
		if(devicesQuality.TryGetValue(model, out result)){
			return result;
		}
		
		
		
		return -1;
	}
}
