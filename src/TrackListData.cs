/*
 * Holds the track catalogue as a ScriptableObject loaded from Resources and answers lookups by
 * name, by index, by random pick and by next track. The static helpers all go through Instance,
 * which loads the trackslist asset on first use. GetDataOf and GetNextTrack compare names ignoring
 * case, and getTrackReadableName compares them exactly. Entries named SoccerDrift are skipped by
 * GetRandom, by the free-track list and by GetNextTrack's step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TrackData{
	public string  name;
	public string  readableName;
   	public string  icon;
	public int     maxPlayers;
	public string  trackPrefab;
    public string RoomType;
}

public class TrackListData : ScriptableObject{
	
	private static TrackListData instance;
	private static string filename = "trackslist";
	
	/// <summary>
	/// These defaults apply to instances created in code; a loaded asset's serialized array
	/// replaces them.
	/// </summary>
	public TrackData[] tracks = new TrackData[] { 
        
        new TrackData() {
            name = "ParkingDrift",
            readableName = "Palm Beach",
            maxPlayers = 6,
            trackPrefab = "ConeAttack",
            icon = "Evening"
        },

        new TrackData() {
            name = "Emirates",
            readableName = "Burj Area",
            maxPlayers = 6,
            trackPrefab = "DriftRacer",
            icon = "Night"
        },

        new TrackData() {
            name = "AirportDrift",
            readableName = "Dubai Airport",
            maxPlayers = 6,
            trackPrefab = "DriftRacer",
            icon = "Airport"
        },
        
        new TrackData() {
            name = "SkiDubaiDrift",
            readableName = "Ski Dubai",
            maxPlayers = 6,
            trackPrefab = "DriftRacer",
            icon = "SkiDubai"
        }        
        
	};
    
    
    /// <summary>
    /// Returns an empty string when no name matches exactly.
    /// </summary>
    public string getTrackReadableName(string scene)
    {
        for (int i = 0; i < tracks.Length; i++)
        {
            TrackData td = tracks[i];
            if (td.name == scene)
            {
                return td.readableName;
            }
        }
        return string.Empty;
    }
	
	public static TrackListData Instance{
		get {
			// If Resources.Load finds nothing, instance stays null and the next access tries to
			// load again.
			if(instance == null)
			 instance = load();
			return instance;
		}
	}
	
	/// <summary>
	/// Loads the asset list for this object
	/// </summary>
	private static TrackListData load(){
				
		//first try to load asset from resources using 
		return (TrackListData)Resources.Load(filename, typeof(TrackListData));
	}
	
	public static TrackListData Get(){
        return Instance;
	}
    
    public static string GetRandom()
    {
        List<TrackData> tracksList=new List<TrackData>(Instance.tracks);
        // If every entry were SoccerDrift, the list would be empty and the indexing below would
        // throw.
        tracksList.RemoveAll(x => x.name == "SoccerDrift");

        return tracksList[UnityEngine.Random.Range(0, tracksList.Count)].name;

    }

    public static string GetRandomFreeTracks()
    {
        List<string> tracksList = new List<string>();

        foreach (TrackData t in Instance.tracks)
        {
            if (t.name == "SoccerDrift")
            {
                continue;
            }

            if (t.RoomType == "Free")
            {
                tracksList.Add(t.name);
            }
        }

        if (tracksList.Count > 0)
        {
            return tracksList[UnityEngine.Random.Range(0, tracksList.Count)];
        }
        
        // With no free track, falls back to any entry, SoccerDrift included.
        return Instance.tracks[UnityEngine.Random.Range(0, Instance.tracks.Length)].name;

    }
    
    /// <summary>
    /// Returns null when no name matches.
    /// </summary>
    public static TrackData GetDataOf(string level){
		
		TrackData trackData = null;
			
		foreach(TrackData track in Instance.tracks){
			
			if(track.name.ToLower() == level.ToLower()){
				return track;
			}
		}
		
		return trackData;
	}
	
	/// <summary>
	/// Gets the data at the given index
	/// </summary>
	public static TrackData GetDataAt(int index){
			
		//check
		if(index<0){
			Debug.LogError("TrackData index less than 0");
			return null;
		}
		else if(index >= Instance.tracks.Length){
			Debug.LogError("TrackData index is out of range");
			return null;
		}
			
		return Instance.tracks[index];
	}
	
    /// <summary>
    /// For a match at position k, index ends the loop at k and the next track is k+1, wrapping to
    /// 0. With the four default tracks, AirportDrift (2) gives SkiDubaiDrift (3), and SkiDubaiDrift
    /// gives ParkingDrift. An unknown name leaves index at Length-1, so the first track is
    /// returned.
    /// </summary>
    public static string GetNextTrack(string level)
    {
        
		int index=-1;
		foreach(TrackData track in Instance.tracks){			
            if (track.name.ToLower() == level.ToLower())
            {
            	index++;
              break;
			}			
            index++;
		}
		
		
		//next
		index += 1;
		
		
		//check
		if(index >= Instance.tracks.Length){
			index=0;
		}

        // Skips a single SoccerDrift entry, wrapping again if it was last.
        if (Instance.tracks[index].name.Equals("SoccerDrift"))
        {
            index++;
            
            //check
            if (index >= Instance.tracks.Length)
            {
                index = 0;

            }
        }
		
		//return track name
		return Instance.tracks[index].name;

    }

}
