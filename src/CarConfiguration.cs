/*
 * Plain data record holding one car's ad counts and extra info.
 */
using UnityEngine;

public class CarConfiguration {
	public string id;
	public int maxAdCount;  
	public int currentAdCount;
    public string extraInfo;
}
