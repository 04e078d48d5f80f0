/*
 * Exposes a racer prefab field for assignment in the Inspector.
 */
using UnityEngine;

public class AttachRacer : MonoBehaviour 
{
	public GameObject racerPrefab;
	
	void Start()
	{
	
	}
}
