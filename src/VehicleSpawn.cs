/*
 * Spawns a networked scene object at this transform and assigns it the team's name. It then links
 * car or helicopter behaviours back to this spawner. On the master client a timer runs constantly.
 * Every TimeToRespawnAfterDestroy seconds it respawns the last team's vehicle if no listed vehicle
 * is within 10 units. NotifyVehicleDestroyed resets that timer.
 */
using UnityEngine;

public class VehicleSpawn : MonoBehaviour {
	public GameObject VehicleToSpawn;
	
	public float TimeToRespawnAfterDestroy = 10f;
	
	float timer;
	bool Destroyed;
	int LastSavedTeam;
	
	public void Spawn(int team)
	{
		LastSavedTeam = team;
		
		// A room scene object is not owned by any one player, so it stays in the room after its
		// creator leaves.
		GameObject g = PhotonNetwork.InstantiateSceneObject(VehicleToSpawn.name, transform.position, transform.rotation, 0, null);
		
		VehicleBehaviour vehicleBehaviour = g.GetComponent<VehicleBehaviour>();
		HelicopterBehaviour heliBehaviour = g.GetComponent<HelicopterBehaviour>();
		
		if(vehicleBehaviour != null)
		{
			vehicleBehaviour.origin = GetComponent<VehicleSpawn>();
			
			// Team 0 maps to team_1's name and any other value to team_2's.
			if(team == 0) vehicleBehaviour.teamName = RoomMultiplayerMenu.instance.team_1.teamName;
			else vehicleBehaviour.teamName = RoomMultiplayerMenu.instance.team_2.teamName;
		}
		
		if(heliBehaviour != null)
		{
			heliBehaviour.origin = GetComponent<VehicleSpawn>();
			
			if(team == 0) heliBehaviour.teamName = RoomMultiplayerMenu.instance.team_1.teamName;
			else heliBehaviour.teamName = RoomMultiplayerMenu.instance.team_2.teamName;
		}
	}
	
	void Update()
	{
		// Only the master client counts time and respawns; other clients stop here.
		if(!PhotonNetwork.isMasterClient)
			return;
		
		bool SpawnPointIsClear = true;
			
		for (int j = 0; j < VehicleHandler.instance.Vehicles.Count; j++)
		{
			// The point counts as blocked while any listed vehicle is within 10 units, including
			// one just spawned here.
			if(Vector3.Distance(VehicleHandler.instance.Vehicles[j].transform.position, transform.position) <= 10f)
			{
				SpawnPointIsClear = false;
				break;
			}
		}
		
		timer += Time.deltaTime;
		
		if(timer >= TimeToRespawnAfterDestroy)
		{
			if(SpawnPointIsClear)
			{
				Spawn(LastSavedTeam);
			}
			// The timer restarts even when the point was blocked, so the next attempt comes a full
			// interval later.
			timer = 0f;
		}
	}
	
	public void NotifyVehicleDestroyed()
	{
		if(PhotonNetwork.isMasterClient)
		{
			timer = 0f;
			Destroyed = true;
		}
	}
}
