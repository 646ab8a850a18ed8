using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Team
{
    public string teamName;
}

/// <summary>
/// The match's state: the two teams, their scores and the vehicles in use.
/// </summary>
public class RoomMultiplayerMenu : MonoBehaviour
{
    public static RoomMultiplayerMenu instance;

    public Team team_1;
    public Team team_2;
    public int team1Score;
    public int team2Score;
    public string leadingPlayer;
    public bool isPaused;
    public bool AllowVehicleStealing;
    public List<VehicleKind> ActiveVehicles = new List<VehicleKind>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each team's score is the sum of its players' "Kills"; the leading player has the most.
    /// </summary>
    void Update()
    {
        int score1 = 0;
        int score2 = 0;
        int best = -1;
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            int kills = p.customProperties["Kills"] is int k ? k : 0;
            if ((string)p.customProperties["TeamName"] == team_1.teamName) score1 += kills;
            else if ((string)p.customProperties["TeamName"] == team_2.teamName) score2 += kills;
            if (kills > best)
            {
                best = kills;
                leadingPlayer = p.name;
            }
        }
        team1Score = score1;
        team2Score = score2;
    }

    public void RemoveActiveVehicle(string name)
    {
        ActiveVehicles.RemoveAll(v => v.name == name);
    }
}
