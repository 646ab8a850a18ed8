/*
 * Singleton exposing a popup object and an integer app version number.
 */
using UnityEngine;

public class VersionChecker : MonoBehaviour {
	public static VersionChecker instance;
	
	public GameObject popup;
	
	public int currentVersion = 1; //YOUR APP CURRENT VERSION
	
	void Awake()
	{
		instance = this;
	}
}
