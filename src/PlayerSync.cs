using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a static map from player view ID to vehicle view ID. The master client sends this map to
/// each player who joins.
/// </summary>
public class PlayerSync: Photon.MonoBehaviour {

    //keeps local copy of all players in a vehicle, use a PhotonView from the
    //players GameObject as viewId and as value it has the vehicle ViewId
    static Dictionary<int, int> playersInVehicle = new Dictionary<int, int>();

    // Use this for initialization
    void Start () {
	}

	// Update is called once per frame
	void Update () {
	}


    /// <summary>
    /// Adds or replaces the vehicle a player is in
    /// </summary>
    /// <param name="playerViewId">PlayerView</param>
    /// <param name="vehicleViewId">VehicleView</param>
    public static void AddToList(int playerViewId, int vehicleViewId)
    {
        Debug.Log("PlayerSync - AddToList: playerViewId "+ playerViewId+" vehicleViewId: "+vehicleViewId);
        //replace changes
        if (playersInVehicle.ContainsKey(playerViewId))
        {
            // Dictionary.Add throws on a duplicate key, so the old entry is removed first and the
            // call acts as a replace.
            playersInVehicle.Remove(playerViewId);
        }
        playersInVehicle.Add(playerViewId, vehicleViewId);
    }

    public static void RemoveToList(int playerViewId)
    {
        Debug.Log("PlayerSync - RemoveToList: "+ playerViewId);
        // An ID that isn't in the map is ignored.
        if (playersInVehicle.ContainsKey(playerViewId))
        {
            playersInVehicle.Remove(playerViewId);
        }
    }

    //called by PUN only!
    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("PlayerSync - OnPhotonPlayerConnected. isMasterClient: " + newPlayer.isMasterClient + " id: "+ newPlayer.ID);
        // Only the master client sends, so the newcomer receives one copy of the list.
        if (PhotonNetwork.isMasterClient)
        {
            //share the players in vehicles with this new player
            SendPlayersInVehicle(newPlayer);
        }
    }


    /// <summary>
    /// send the players that are in a vehicle to the new player
    /// </summary>
    /// <param name="newPlayer"></param>
    private void SendPlayersInVehicle(PhotonPlayer newPlayer)
    {
        // The map is flattened into pairs, so the capacity is twice the count. For example, {5:12,
        // 8:30} becomes [5, 12, 8, 30].
        List<int> list = new List<int>(playersInVehicle.Count * 2);
        foreach (int playerViewID in playersInVehicle.Keys)
        {
            list.Add(playerViewID);

            // Every key comes from Keys, so TryGetValue always succeeds here and -1 is never sent.
            int tempValue = -1;
            playersInVehicle.TryGetValue(playerViewID, out tempValue);
            list.Add(tempValue);
        }

        Debug.Log("PlayerSync - SendPlayersInVehicle -  count: "+list.Count + " to player: "+ newPlayer.name);
        //target the player passed to OnPhotonPlayerConnected
        photonView.RPC("InitPlayersInVehicleList", newPlayer, new object[] { list.ToArray() });
    }

    
    [PunRPC]
    public void InitPlayersInVehicleList(int[] playersInVehicleArray)
    {
        if (playersInVehicleArray == null)
        {
            return;
        }
        Debug.Log("PlayerSync - InitPlayersInVehicleList -  count: " + playersInVehicleArray.Length);
        // i + 1 < Length drops a trailing unpaired element. A 5-element array reads pairs at 0 and
        // 2 only.
        for (int i = 0; i + 1 < playersInVehicleArray.Length; i += 2)
        {
            int playerViewID = playersInVehicleArray[i];
            int vehicleViewId = playersInVehicleArray[i + 1];
            PhotonView playerView = PhotonView.Find(playerViewID);
            // Players whose view or controller isn't present on this client yet are skipped and
            // not retried here.
            if (playerView == null)
            {
                continue;
            }
            PlayerNetworkController playerNetworkController = playerView.GetComponent<PlayerNetworkController>();
            if (playerNetworkController == null)
            {
                continue;
            }
            playerNetworkController.SetOnVehicle(vehicleViewId);
        }
    }
}
