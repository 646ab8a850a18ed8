/*
 * Exposes a public Level integer. Start and Update do nothing.
 */
using UnityEngine;

public class LevelRequirement : MonoBehaviour {
	public int Level;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
