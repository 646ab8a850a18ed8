/*
 * Holds the scene's vehicle spawn points and the list of live vehicles. On the master client, at
 * Start, it asks each point's VehicleSpawn to spawn for its team and marks the point busy. In the
 * editor it draws each point as a yellow marker.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VehicleSpawnPoint
{
	public Transform point;
	public bool IsBusy;
	[Range(0, 1)]public int team;
}

public class VehicleHandler : MonoBehaviour {
	public static VehicleHandler instance;
	
	public List<VehicleSpawnPoint> SpawnPoints = new List<VehicleSpawnPoint>();
	/// <summary>
	/// Read by VehicleSpawn to check whether a spawn point is blocked.
	/// </summary>
	public List<VehicleDamage> Vehicles = new List<VehicleDamage>();
	
	void Awake() {
		instance = this;
	}
	
	void Start() 
	{
		if(PhotonNetwork.isMasterClient)
		{
			InitializeSpawner();
		}
	}
	
	public void InitializeSpawner()
	{
		foreach (VehicleSpawnPoint v in SpawnPoints)
		{
			v.point.GetComponent<VehicleSpawn>().Spawn(v.team);
			v.IsBusy = true;
		}
	}
	
	void OnDrawGizmos()
	{
		for (int i = 0; i < SpawnPoints.Count; i++)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(SpawnPoints[i].point.position, 1f);
			// Draws a 5-unit vertical line above each point's 1-unit sphere so the point is easy
			// to find in the scene view.
			Gizmos.DrawLine(SpawnPoints[i].point.position, SpawnPoints[i].point.position + Vector3.up * 5f);
		}
	}
}
