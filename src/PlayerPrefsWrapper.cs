/*
 * Stores game data in EncryptedPlayerPrefs under names made of the profile followed by the key, so
 * key "coins" in "Profile2" lives at "Profile2coins", and the current profile name lives at
 * "CommonCurrentProfile". Writes through the Set methods also register the key and its DataType in
 * the allTypedKeyes cache, and Save or deleteKey writes that list into "<profile>_AllKeys". Dump
 * walks that index to turn a whole profile into text, which Validate checks and Set or Merge write
 * back. While Lock is true, SetInt, SetFloat, SetString and SetIcon buffer into onLockedData
 * instead, and unlocking merges that buffer into the current profile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text ;

public class PlayerPrefsWrapper  {
	
	/// <summary>
	/// Holds the reason for the last failure of Dump or Validate; both reset it to empty on entry.
	/// </summary>
	static string lastError; 
	public static string LastError { 
			get{
				return lastError;
			}
	}

	//type: 1 for string , 2 for int 3 for float
	public enum DataType
	{
		/// <summary>
		/// These numbers are what the key index stores after ".type.", so renumbering them changes
		/// how saved data is read back.
		/// </summary>
		Unknow = 0,
		StringType = 1,
		IntType = 2,
		FloatType =3,
		TextureType = 4
	}

	/// <summary>
	/// One entry of a profile's key index: the key name without the profile prefix, and its
	/// DataType as an int.
	/// </summary>
	public class KeyType{
		public string key; 
		public int type;
	
		public KeyType()
		{

		}

		public void FromString(string s)
		{
			// Splits "coins.type.2" into "coins" and 2; text without the separator leaves one
			// part, and reading totals[1] then throws.
			string[] totals =s.Split( new string[]{ PlayerPrefsWrapper.keyTypeSeperator}, StringSplitOptions.None);
			key = totals[0]; 
			type = int.Parse( totals[1]);
		}

		/// <summary>
		/// Gives the form FromString reads, e.g. "coins.type.2"; fillPrefFromAllKeys calls it on
		/// KeyType-typed values.
		/// </summary>
		public string ToString()
		{
			return key + PlayerPrefsWrapper.keyTypeSeperator + type;
		}
	}

	/// <summary>
	/// Per-profile cache of key indexes; a null list means "&lt;profile&gt;_AllKeys" has not been
	/// read yet and is loaded on first need. AddKey refuses profiles missing from this map, so any
	/// other profile must first be added by SelectProfile.
	/// </summary>
	public static Dictionary<string, List<KeyType>> allTypedKeyes = new Dictionary<string, List<KeyType>>(){
		{"Profile1", null},
		{"Profile2", null},
		{"Profile3", null},
		{"Common", null},
	};


	/// <summary>
	/// Buffer for writes made while Lock is true; it is emptied when locking and, after its
	/// contents are merged, when unlocking.
	/// </summary>
	static private DataChunk onLockedData = new DataChunk ("onLockedData", DataChunk.SaveType.SaveMemory);
	public int[] profileSizes = new int[4]; 

    /// <summary>
    /// Markers of the text formats: entries are joined by "-key-", a key and its type by ".type.",
    /// and a typed key and its value by "=value=", e.g.
    /// "coins.type.2=value=150-key-name.type.1=value=Sam". AddKey rejects keys containing any of
    /// them, since they would break the splits.
    /// </summary>
    static string typedKeysSeperator = "-key-" ; 
	static string keyTypeSeperator= ".type." ; 
	static string keyValueSeperator= "=value=" ; 

	/// <summary>
	/// Maps a value's runtime type to a DataType: string to StringType, int to IntType, float and
	/// double to FloatType, anything else to Unknow; null is logged and treated as a string.
	/// </summary>
	private static DataType getType(System.Object key)
	{
		if( key==null)
		{
			Debug.LogError("value of key is null");
			return DataType.StringType;
		}

		Type t = key.GetType();

		if( t == typeof(string))
		{
			return DataType.StringType;
		}

		if( t == typeof(System.String))
		{
			return DataType.StringType;
		}

		if( t == typeof(System.Int32))
		{
			return DataType.IntType;
		}

		if( t == typeof( System.Single))
		{
			return DataType.FloatType;
		}

		if( t == typeof(double))
		{
			return DataType.FloatType;
		}



		return DataType.Unknow;
	}

	private static int getTypeIndex(System.Object key)
	{  
		return (int)getType(key)  ; 
	}

	static bool  _locked = false;
	/// <summary>
	/// Setting true discards anything buffered; setting false passes the buffer's Dump to Merge for
	/// the current profile (Merge saves when there is data), then empties the buffer. Setting false
	/// while already unlocked still runs the merge.
	/// </summary>
	public static bool Lock 
	{
		set{
			_locked = value;
			if(_locked )
			{
				onLockedData.DeleteAll();
			} else {
				PlayerPrefsWrapper.Merge(GetCurrentProfile(), onLockedData.Dump()); 
				onLockedData.DeleteAll();
			}
			
		}
		get{
			return _locked;
		}
	}

	/// <summary>
	/// Gets the current profile.
	/// </summary>
	/// <returns>The current profile.</returns>
	public static string GetCurrentProfile()
	{
		// Reads "CommonCurrentProfile", with "Profile1" as the default.
		return GetStringFromProfile( "Common", "CurrentProfile", "Profile1"); 
	}

	/// <summary>
	/// Maps Profile1 to Profile3 onto 0 to 2; any other name, "Common" included, is logged and
	/// gives -1.
	/// </summary>
	public static int GetCurrentProfileIndex()
	{
		string currentProfile = GetCurrentProfile(); 

		switch(currentProfile)
		{
		case "Profile1": 
			return 0 ;
		case "Profile2":
			return 1 ;
		case "Profile3":
			return 2; 

		default:
			Debug.LogError("undefined profile name");

			break;
		}
		return -1 ; 
	}


	public static int GetProfileIndex(string profile)
	{
		if(profile == "Profile1")
			return 0; 

		if(profile == "Profile2")
			return 1; 

		if(profile == "Profile3")
			return 2; 

		Debug.LogError ("Unknown profile " + profile) ; 
		return -1; 
	}

	/// <summary>
	/// Inverse of GetProfileIndex; an index outside 0 to 2 logs and returns an empty string, for
	/// which AddKey registers nothing.
	/// </summary>
	public static string GetProfile( int index)
	{
		if(index ==0)
			return "Profile1";

		if(index == 1)
			return "Profile2"; 
		
		if(index ==2)
			return "Profile3"; 

		Debug.LogError ("wrong profile index " ); 
		return string.Empty; 

	}

	/// <summary>
	/// Stores the name and registers "CurrentProfile" in Common's index; a new name is then added
	/// to the map with a null list so later writes to it are accepted.
	/// </summary>
	public static void SelectProfile( string profile)
	{
		SetStringToProfile("Common", "CurrentProfile", profile) ; 


		if( !allTypedKeyes.ContainsKey(profile))
		{
			allTypedKeyes[profile] = null; 
		}
	}

	//set Int value
	public static void SetInt(string key, int value)
	{
		// While locked the value is only buffered; Merge writes it on unlock.
		if(_locked)
		{
			onLockedData.SetInt (key, value); 
			return;
		}

		string currentProfile = GetCurrentProfile(); 
		
			EncryptedPlayerPrefs.SetInt (currentProfile + key, value);
			AddKey(key, DataType.IntType, currentProfile); 
	}

	public static void SetDefaultInt(string key, int value)
	{
	}

	public static void SetIntToProfile(string profile, string key, int value)
	{
		EncryptedPlayerPrefs.SetInt (profile  + key, value);
		AddKey(key, DataType.IntType, profile); 
	}

	//get Int 
	public static int  GetInt(string key)
	{
		string currentProfile = GetCurrentProfile();
		return EncryptedPlayerPrefs.GetInt (currentProfile + key);
	}
	public static int  GetIntFromProfile(string profile, string key)
	{
		return EncryptedPlayerPrefs.GetInt (profile + key);
	}

	// get int from current profile with defaultvalue
	public static int GetInt(string key, int defaultValue)
	{
		string currentProfile = GetCurrentProfile(); 
		return EncryptedPlayerPrefs.GetInt (currentProfile + key, defaultValue);
	}
	public static int GetIntFromProfile(string profile, string key, int defaultValue)
	{
		return EncryptedPlayerPrefs.GetInt (profile + key, defaultValue);
	}
	
	/// <summary>
	/// Sets the float value to current profile
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetFloat(string key, float value)
	{
		// Float and icon writes also log a warning while locked; string and int writes are
		// buffered silently.
		if(_locked) {
			Debug.LogWarning("you tring to write on locked state ... please do unlock ");
			onLockedData.SetFloat (key, value); 
			return;
		}

		string currentProfile = GetCurrentProfile(); 
			EncryptedPlayerPrefs.SetFloat  (currentProfile + key, value);
			AddKey(key, DataType.FloatType, currentProfile); 
	}

	public static void SetFloatToProfile(string profile, string key, float value)
	{
		EncryptedPlayerPrefs.SetFloat  (profile + key, value);
		AddKey(key, DataType.FloatType, profile); 
	}

	public static float GetFloat(string key)
	{
		string currentProfile = GetCurrentProfile(); 
		return EncryptedPlayerPrefs.GetFloat  (currentProfile + key);
	}
	public static float GetFloatFromProfile(string profile, string key)
	{
		return EncryptedPlayerPrefs.GetFloat  (profile + key);

	}
	public static float GetFloat(string key, float defaultValue)
	{
		string currentProfile = GetCurrentProfile();
		return EncryptedPlayerPrefs.GetFloat  (currentProfile + key, defaultValue);
	}
	public static float GetFloatFromProfile(string profile, string key, float defaultValue)
	{
		return EncryptedPlayerPrefs.GetFloat  (profile + key, defaultValue);
	}
 
	public static void SetString(string key, string value)
	{
		if(_locked) {
					onLockedData.SetString (key, value); 
					return;
		}
			
		
		string currentProfile = GetCurrentProfile();

		EncryptedPlayerPrefs.SetString (currentProfile + key, value);
		AddKey(key, DataType.StringType, currentProfile); 
	}
	public static void SetStringToProfile(string profile, string key, string value)
	{
		EncryptedPlayerPrefs.SetString (profile + key , value);
		AddKey(key, DataType.StringType, profile); 
	}

	public static string GetString(string key)
	{
		string currentProfile = GetCurrentProfile();
		return EncryptedPlayerPrefs.GetString(currentProfile + key); 
	}

	public static string GetStringFromProfile(string profile, string key)
	{
		return EncryptedPlayerPrefs.GetString(profile + key); 
	}

	public static string GetString(string key, string defaultValue)
	{
		string currentProfile = GetCurrentProfile();
		return EncryptedPlayerPrefs.GetString(currentProfile + key, defaultValue); 
	}

	public static string GetStringFromProfile(string profile, string key, string defaultValue)
	{
		return EncryptedPlayerPrefs.GetString(profile + key , defaultValue);
	}


	public static void SetIcon(string key , Texture2D image)
	{
		if(_locked) {
			Debug.LogWarning("you tring to write on locked state ... please do unlock ");
			onLockedData.SetIcon(key, image);
			return;
		}

		string currentProfile = GetCurrentProfile();
		// Stores the texture as the string from utiles.getStringData; SetValue registers the key
		// as TextureType.
		SetValue(currentProfile,  key, DataType.TextureType, utiles.getStringData(image) );
		 
	}

	public static void SetIconToProfile(string profile, string key , Texture2D image)
	{
		SetValue(profile, key, DataType.TextureType, utiles.getStringData(image));
		AddKey(key, DataType.TextureType, profile);
	}

	/// <summary>
	/// Returns a new texture, created at 1×1 and filled by utiles.setFromStringData from the string
	/// stored under key in the current profile.
	/// </summary>
	public static Texture2D GetIcon(string key)
	{
		string currentProfile = GetCurrentProfile(); 
		Texture2D buffer = new Texture2D(1, 1);
		string data = GetString(key); 
		utiles.setFromStringData(buffer, data); 
		 
		return buffer;
	}

	public static Texture2D GetIcon(string key, Texture2D defaultValue)
	{
		Texture2D retVal = GetIcon(key);
		// A texture still 1×1 after loading counts as missing, so a stored image that is itself
		// 1×1 also yields defaultValue.
		if(retVal.width == 1 && retVal.height == 1)
			return defaultValue; 
		return retVal;
	}
 

	public static bool  HasKey(string key)
	{
		string currentProfile = GetCurrentProfile(); 
		return EncryptedPlayerPrefs.HasKey (currentProfile + key);
	}

	public static bool HasKeyInProfile(string profile, string key)
	{
		return EncryptedPlayerPrefs.HasKey( profile + key); 
	}

	public static void DeleteKey(string key)
	{

		string currentProfile = GetCurrentProfile();
	 
		deleteKey(key, currentProfile); 
	}

	public static void DeleteKeyFromProfile(string profile, string key)
	{
		 
		deleteKey(key, profile); 
	}

	/// <summary>
	/// Deletes every key listed in the profile's index, loading the index first if needed, then
	/// blanks the stored index, drops the cached list and saves. Stored names never registered in
	/// the index stay. The profile must be a key of allTypedKeyes, or the indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public static void DeleteAll(String profile)
	{ 
		if(allTypedKeyes[profile] == null)
			fillAllKeysFromPref(profile); 

		foreach(KeyType ktype in allTypedKeyes[profile])
		{
			string key = ktype.key; 
			EncryptedPlayerPrefs.DeleteKey(profile + key); 
		}

		EncryptedPlayerPrefs.SetString(profile + "_AllKeys", string.Empty); 
		allTypedKeyes[profile]=null; 

		EncryptedPlayerPrefs.Save(); 
	}

	/// <summary>
	/// Resets only the four preset cached lists; profiles added by SelectProfile keep theirs.
	/// </summary>
	public static void  DeleteAll()
	{
		string currentProfile = GetCurrentProfile(); 

		allTypedKeyes["Profile1"] = null; 
		allTypedKeyes["Profile2"] = null;  
		allTypedKeyes["Profile3"] = null;  
		allTypedKeyes["Common"] = null;   

		EncryptedPlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Writes each loaded key list into its "&lt;profile&gt;_AllKeys" entry; profiles whose list is
	/// still null keep their stored index. Keys added since the last Save are missing from the
	/// stored index until this runs.
	/// </summary>
	public static void Save()
	{ 
		foreach( KeyValuePair<string, List<KeyType>> pair in allTypedKeyes)
		{ 
			fillPrefFromAllKeys(pair.Key); 
		}
		 
		
		EncryptedPlayerPrefs.Save();
	}

	/// <summary>
	/// Registers the key in the profile's cached index, in memory only; Save or deleteKey writes it
	/// out. An empty profile returns silently, while an empty key, a key containing a separator, or
	/// a profile absent from the map is logged and skipped.
	/// </summary>
	public static void AddKey(string key, DataType type, string profile)
	{ 
		if(profile == string.Empty)
			return;

		if(key == string.Empty ) 
		{
			Debug.LogError("you trying to add empty key");
			return; 
		}

		if(key.IndexOf(typedKeysSeperator) != -1)
		{
			Debug.LogError("key "+ key + " is invalid it contains "+ typedKeysSeperator);
			return; 
		}

		if(key.IndexOf(keyTypeSeperator) != -1)
		{
			Debug.LogError("key "+ key + " is invalid it contains "+ keyTypeSeperator);
			return; 
		}

		if(key.IndexOf(keyValueSeperator) != -1)
		{
			Debug.LogError("key "+ key + " is invalid it contains "+ keyValueSeperator);
			return; 
		}

		if( !allTypedKeyes.ContainsKey(profile))
			{
				Debug.LogError("profile "+ profile + " not selected");
				return ; 
			}

		if(allTypedKeyes[profile] == null)
				fillAllKeysFromPref(profile); 
 
		bool contains = false; 

		// Duplicates are matched by name alone, so re-registering a key with another type keeps
		// the first type.
		foreach(KeyType ktype in allTypedKeyes[profile])
		{
			string k = ktype.key; 
			if(k == key)
			{
				contains = true; 
				break; 
			}
		}
		 
		if( !contains)
		{ 
			KeyType nkeyT = new KeyType(); 
			nkeyT.key = key; 
			nkeyT.type = (int) type; 

			allTypedKeyes[profile].Add(nkeyT); 
		}

 
	}

	/// <summary>
	/// Deletes the stored value, removes the first matching entry from the cached list and rewrites
	/// the stored index at once. If the list was never loaded this is logged and the index rewrite
	/// does nothing, so the name stays listed in "&lt;profile&gt;_AllKeys".
	/// </summary>
	static void deleteKey(string key, string profile)
	{
		EncryptedPlayerPrefs.DeleteKey(profile + key); 
		
		// delete from all keys
		List<KeyType> keys;  
 
		if(allTypedKeyes.TryGetValue(profile, out keys))
		{
			if(keys == null)
				Debug.LogError("value is null for key " + key);
			else 
			for( int i =0 ; i < keys.Count; i++)
			{
				string k = keys[i].key; 
				
				if(k == key )
				{ 
					keys.RemoveAt(i); 
					break; 
				}
			}
		}
		 
		fillPrefFromAllKeys(profile); 
	}


	/// <summary>
	///  temp key string to typed keys 
	/// </summary>
	static void fillAllKeysFromPref(string profile)
	{
		// Replaces the cached list outright; callers here run it only when the list is null. An
		// empty index yields an empty, non-null list, which marks the profile as loaded.
		string alkeysString = EncryptedPlayerPrefs.GetString(profile + "_AllKeys"); 
		 
		allTypedKeyes[profile] = new List<KeyType>(); 

		if(alkeysString == string.Empty)
		{
			return;
		} 

		// E.g. "coins.type.2-key-name.type.1" gives two entries: coins as IntType and name as
		// StringType.
		string[] keytotals = alkeysString.Split(new string[]{typedKeysSeperator}, StringSplitOptions.None);
		foreach(string key in keytotals)
		{
			KeyType nkeyT = new KeyType(); 
			nkeyT.FromString(key); 
			allTypedKeyes[profile].Add(nkeyT); 
		}
	}
 	 

	//save key string from typed keys
	static void fillPrefFromAllKeys(string profile)
	{
		StringBuilder newAllKeysBuilder = new StringBuilder(string.Empty); 

		List<KeyType> keys; 
		if(!allTypedKeyes.TryGetValue(profile, out keys))
		{
			return; 
		}

		if(keys == null)
			return;

		// The separator goes only between entries, so [coins/2, name/1] becomes
		// "coins.type.2-key-name.type.1" and an empty list writes an empty string.
		for(int i = 0 ; i < keys.Count; i++)
		{
			if(i == 0)
				newAllKeysBuilder.Append( keys[i].ToString()); 
			else 
				newAllKeysBuilder.Append( typedKeysSeperator + keys[i].ToString()); 
		}

		// Written but not flushed here; Save and DeleteAll(profile) call
		// EncryptedPlayerPrefs.Save.
		EncryptedPlayerPrefs.SetString(profile + "_AllKeys", newAllKeysBuilder.ToString()); 
	}

	/// <summary>
	/// Only string, int, float and texture types are read here; any other index is logged and gives
	/// an empty string.
	/// </summary>
	public static object GetValue(string profile, string key, int typeIndex)
	{
		if(typeIndex == (int) DataType.StringType)
		{
			return EncryptedPlayerPrefs.GetString(profile + key); 
		}

		if(typeIndex == (int) DataType.IntType)
		{
			return EncryptedPlayerPrefs.GetInt(profile + key); 
		}

		if(typeIndex == (int) DataType.FloatType)
		{
			return EncryptedPlayerPrefs.GetFloat(profile + key); 
		}  

		// Textures come back as their stored string, not as a Texture2D.
		if(typeIndex == (int) DataType.TextureType)
		{
			return EncryptedPlayerPrefs.GetString(profile + key); 
		}

		Debug.LogError("Unknow key type " + key  + " " + typeIndex);
		return string.Empty; 
	}


	/// <summary>
	/// Writes val under profile + key, parsing it for int and float types; a non-numeric val makes
	/// the parse throw before anything is registered. An unknown type is logged, but AddKey still
	/// lists the key under it.
	/// </summary>
	public static void SetValue(string profile, string key, DataType type, string val)
	{
		if(type == DataType.StringType)
		{
			EncryptedPlayerPrefs.SetString(profile + key, val); 
		}

		else if(type == DataType.IntType)
		{
			EncryptedPlayerPrefs.SetInt (profile + key, int.Parse( val)); 
		}

		else if(type == DataType.FloatType)
		{
			EncryptedPlayerPrefs.SetFloat(profile + key, float.Parse( val));
		}

		else if(type == DataType.TextureType)
		{
			EncryptedPlayerPrefs.SetString( profile + key, val) ; 
		}

		else Debug.LogError("Unknow key type " + key + " " + type.ToString());

		AddKey(key, type, profile);  
	}

	public static String Dump(int profileIndex)
	{
		String profile = GetProfile( profileIndex);  
		return Dump (profile); 
	}

	/// <summary>
	/// Saves first so the stored index matches the caches, then reads each listed key's value and
	/// builds entries such as "coins.type.2=value=150", joined by "-key-". A profile with no index
	/// logs and returns empty; an entry without exactly one ".type." sets lastError to "wrong data"
	/// and returns empty.
	/// </summary>
	public static String Dump(String profile)
	{
		lastError = string.Empty; 
		Save();   
		
		String buffer = string.Empty; 


		// get all keys from profile 
		string allStringKeys = EncryptedPlayerPrefs.GetString(profile + "_AllKeys", string.Empty); 

		if(allStringKeys == string.Empty)
		{
			Debug.LogError("profile " + profile + "is fresh : no data saved yet"); 
			return string.Empty;  
		}

		string[] keys = allStringKeys.Split(new string[]{typedKeysSeperator}, StringSplitOptions.None) ;
		
		for(int i =0; i < keys.Length ; i++)
		{
			

			// Empty entries are logged and skipped without adding a separator.
			if(keys[i] == string.Empty) 
				Debug.LogError("key is empty "  );
			else
			{

			string[] totals = keys[i].Split(new string[]{keyTypeSeperator }, StringSplitOptions.None);  
			
				
			
				if(totals.Length != 2) 
				{
					Debug.LogError("key , type is incorrect " + keys[i].ToString()); 
					lastError = "wrong data"; 
					return string.Empty; 
				}				
			
				string key = totals[0]; 
				int type= int.Parse(totals[1]);  
		 
 
				object val = GetValue(profile, key, type); 
				 
				buffer += keys[i] + keyValueSeperator + val.ToString() ; 
			
			// The separator follows every entry except the one at the last index, so an empty last
			// entry leaves a trailing "-key-".
			if(i < keys.Length -1 ) 
					buffer += typedKeysSeperator; 
			}
		}

		return buffer; 
	}


	/// <summary>
	/// Validate the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static bool  Validate(string profile, string data)
	{
		lastError = string.Empty; 

		if(data == string.Empty)
		{
			lastError = "data is empty"; 
			Debug.LogError("no data to copy : may be it is fresh create" ); 
			return false; 
		} 
 

		// Only the shape is checked: each entry needs "=value=", and the part before it must split
		// on ".type." into exactly two; nothing is written.
		String[] allkeys = data.Split(new string[]{typedKeysSeperator }, StringSplitOptions.None);


        if(!Manager.Instance.Release)
		    Debug.Log(" validating datas : " + utiles.toString( allkeys, " ")); 


		// A trailing empty entry has no "=value=" and so fails here.
		for(int i = 0 ; i < allkeys.Length; i++)
		{ 

		int index = allkeys[i].IndexOf(keyValueSeperator);  
		
			
		if(index == -1) 
		{
				// lastError names the bad entry and, if there is one, the entry after it.
				lastError = "pair key is not correct key is "+ allkeys[i];
				if(i < allkeys.Length -1)
					lastError +=" next key is " + allkeys[i+1];

			Debug.LogError("pair key is not correct key is "+ allkeys[i] + " data is " + data); 
			return false;
		}

		
		string[] keyvals = new string[]{allkeys[i].Substring(0, index), allkeys[i].Substring(index+1)}; 

		

		if(keyvals.Length != 2) 
		{
			lastError = "pair key is not correct : data is "+ data; 
			Debug.LogError(lastError); 
			return false; 
		}
		 

		string[] totals = keyvals[0].Split(new string[]{keyTypeSeperator }, StringSplitOptions.None);   

		if(totals.Length != 2) 
		{
			lastError = "incorrect typed key " + totals.ToString() ; 
			Debug.LogError(lastError); 
			return false; 
		} 
 
 	 
		string key = totals[0]; 
		// A non-numeric type makes int.Parse throw instead of returning false.
		int type= int.Parse(totals[1]); 
			 
 }

		return true; 
	}



	public static bool  Validate(int profileIndex, string data)
	{ 
		string profile = GetProfile(profileIndex); 
		return Validate(profile, data); 
	}
	public static void Set(int profileIndex, string data)
	{
		string profile = GetProfile(profileIndex); 
		Set(profile, data); 
	}
	/// <summary>
	/// Replaces the profile's contents: DeleteAll(profile) clears it before parsing, and each pair
	/// goes through SetValue, which re-registers its key. A malformed pair returns at once, leaving
	/// the profile cleared with only the earlier pairs written and Save not reached. Empty data
	/// logs and leaves the profile untouched.
	/// </summary>
	public static void Set(string profile, string data)
	{ 
		
		if(data == string.Empty)
		{
			Debug.LogError("no data to copy : may be it is fresh create"); 
			return; 
		}

		DeleteAll(profile); 

		String[] allkeys =data.Split(new string[]{typedKeysSeperator }, StringSplitOptions.None);
		
        if(!Manager.Instance.Release)
		    Debug.Log("------------------replacing local player pref -----------------------" + utiles.toString( allkeys, " ") ); 

		for(int i = 0 ; i < allkeys.Length; i++)
		{ 

		int index = allkeys[i].IndexOf(keyValueSeperator);  

		if(index == -1) 
		{
			Debug.LogError("pair key is not correct : data is "+ data); 
			return;
		}

		
		// The value starts right after the full marker, e.g. "coins.type.2=value=150" gives
		// "coins.type.2" and "150".
		string[] keyvals = new string[]{allkeys[i].Substring(0, index), allkeys[i].Substring(index+keyValueSeperator.Length)}; 
 

		if(keyvals.Length != 2) 
		{
			Debug.LogError("pair key is not correct : data is "+ data); 
			return; 
		}
		
		

		string[] totals = keyvals[0].Split(new string[]{keyTypeSeperator }, StringSplitOptions.None);   

		if(totals.Length != 2) 
		{
			Debug.LogError("incorrect typed key " + totals.ToString() ); 
			return; 
		} 
			 
		
		string key = totals[0]; 
		int type= int.Parse(totals[1]); 

		SetValue(profile, key, (DataType)type, keyvals[1]); 
			 
 }

		Save(); 

	}


	/// <summary>
	/// Merge the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Merge(string profile, string data){
		
		if(data == string.Empty)
		{
            if (!Manager.Instance.Release)
			    Debug.LogWarning("no data to merge "); 
			return; 
		}


		// Same parsing as Set but without clearing: keys in data overwrite or add, other keys
		// stay, and Save runs only if every pair parses.
		String[] allkeys =data.Split(new string[]{typedKeysSeperator }, StringSplitOptions.None);

        if(!Manager.Instance.Release)
		    Debug.Log("------------------merging local player pref -----------------------" + utiles.toString( allkeys, " ") ); 

		
		for(int i = 0 ; i < allkeys.Length; i++)
		{ 
			// A trailing empty entry, from data ending in "-key-", is skipped.
			if(i == allkeys.Length-1 && allkeys[i] == string.Empty)
				break;
			
			int index = allkeys[i].IndexOf(keyValueSeperator);  
			
			if(index == -1) 
			{
				Debug.LogError("pair key is not correct : data is "+ data); 
				return;
			}
			 
			
			string[] keyvals = new string[]{allkeys[i].Substring(0, index), allkeys[i].Substring(index+keyValueSeperator.Length)}; 
			
			
			if(keyvals.Length != 2) 
			{
				Debug.LogError("pair key is not correct : data is "+ data); 
				return; 
			}
			 
			
			string[] totals = keyvals[0].Split(new string[]{keyTypeSeperator }, StringSplitOptions.None);   
			
			if(totals.Length != 2) 
			{
				Debug.LogError("incorrect typed key " + totals.ToString() ); 
				return; 
			} 
			
			
			string key = totals[0]; 
			int type= int.Parse(totals[1]); 
			
			SetValue(profile, key, (DataType)type, keyvals[1]); 
			
		}
		
		Save(); 
	} 
}
