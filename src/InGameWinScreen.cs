/*
 * Shows the end-of-round result panel for two teams and picks which headline, banners and stats
 * are visible. Each Configure method first calls DisableAll to clear every text object. It then
 * turns on one main headline (victory, defeat or draw from the local player's side), one banner
 * per team, the local player's kills and deaths in their own team's column, and both team totals.
 * Kills and deaths come from the local Photon player's custom properties, and totals come from
 * RoomMultiplayerMenu.instance. Show and Hide toggle the panel itself without changing which
 * configuration was applied last.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class InGameWinScreen : MonoBehaviour 
{
    public Transform MyTransform;

    //Team A
    public GameObject teamAVictoryTextObj;
    public GameObject teamADeafeatTextObj;
    public GameObject teamADrawTextObj;
    /// <summary>
    /// The main objects carry the headline from the local player's point of view, while the team A
    /// and B banners each describe one team's outcome.
    /// </summary>
    public GameObject mainVictoryTextObj;
    public GameObject mainDeafeatTextObj;
    public GameObject mainDrawTextObj;

    //Team B
    public GameObject teamBVictoryTextObj;
    public GameObject teamBDeafeatTextObj;
    public GameObject teamBDrawTextObj;

    /// <summary>
    /// Only one of the A or B kills and deaths pairs is shown at a time, chosen by the local
    /// player's team; both team totals are always shown.
    /// </summary>
    public GameObject killsIfOnTeamAText;
    public GameObject deathsIfOnTeamAText;
    public GameObject totalTeamAKills;

    public GameObject killsIfOnTeamBText;
    public GameObject deathsIfOnTeamBText;
    public GameObject totalTeamBKills;


    /// <summary>
    /// Returns false when a parent is inactive, even if this object is active itself.
    /// </summary>
    public bool ActiveInHierarchy()
    {
        return gameObject.activeInHierarchy;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears every text object so that only the ones a Configure method enables remain visible;
    /// every Configure method calls this first, and skipping it would leave the previous result's
    /// objects showing.
    /// </summary>
    void DisableAll()
    {
        teamAVictoryTextObj.SetActive(false);
        teamADeafeatTextObj.SetActive(false);
        teamADrawTextObj.SetActive(false);
        mainVictoryTextObj.SetActive(false);
        mainDeafeatTextObj.SetActive(false);
        mainDrawTextObj.SetActive(false);
        teamBVictoryTextObj.SetActive(false);
        teamBDeafeatTextObj.SetActive(false);
        teamBDrawTextObj.SetActive(false);
        killsIfOnTeamAText.SetActive(false);
        deathsIfOnTeamAText.SetActive(false);
        totalTeamAKills.SetActive(false);
        killsIfOnTeamBText.SetActive(false);
        deathsIfOnTeamBText.SetActive(false);
        totalTeamBKills.SetActive(false);
    }


    /// <summary>
    /// Team A won and the local player is on it: main victory, A victory, B defeat, with stats in
    /// the A column.
    /// </summary>
    public void ConfigureTeamOneVictoryAndCurrentPlayerOnTeamOne()
    {
        DisableAll();

        mainVictoryTextObj.SetActive(true);
        teamAVictoryTextObj.SetActive(true);
        teamBDeafeatTextObj.SetActive(true);

        killsIfOnTeamAText.SetActive(true);
        // Each value is read with ToString, so the Kills and Deaths keys must hold values on the
        // local player when this runs.
        killsIfOnTeamAText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamAText.SetActive(true);
        deathsIfOnTeamAText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        // team1Score feeds the A total and team2Score feeds the B total, so team one means A and
        // team two means B throughout.
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }

    /// <summary>
    /// Team A won but the local player is on B: the main headline is defeat while the banners still
    /// show A victory and B defeat, and stats go in the B column.
    /// </summary>
    public void ConfigureTeamOneVictoryAndCurrentPlayerOnTeamTwo()
    {
        DisableAll();

        mainDeafeatTextObj.SetActive(true);
        teamAVictoryTextObj.SetActive(true);
        teamBDeafeatTextObj.SetActive(true);

        killsIfOnTeamBText.SetActive(true);
        killsIfOnTeamBText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamBText.SetActive(true);
        deathsIfOnTeamBText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }

    /// <summary>
    /// Team B won and the local player is on A: main defeat, A defeat, B victory, with stats in the
    /// A column.
    /// </summary>
    public void ConfigureTeamTwoVictoryAndCurrentPlayerOnTeamOne()
    {
        DisableAll();

        mainDeafeatTextObj.SetActive(true);
        teamADeafeatTextObj.SetActive(true);
        teamBVictoryTextObj.SetActive(true);

        killsIfOnTeamAText.SetActive(true);
        killsIfOnTeamAText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamAText.SetActive(true);
        deathsIfOnTeamAText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }


    /// <summary>
    /// Team B won and the local player is on B: main victory, A defeat, B victory, with stats in
    /// the B column.
    /// </summary>
    public void ConfigureTeamTwoVictoryAndCurrentPlayerOnTeamTwo()
    {
        DisableAll();

        mainVictoryTextObj.SetActive(true);
        teamADeafeatTextObj.SetActive(true);
        teamBVictoryTextObj.SetActive(true);

        killsIfOnTeamBText.SetActive(true);
        killsIfOnTeamBText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamBText.SetActive(true);
        deathsIfOnTeamBText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }

    /// <summary>
    /// In a draw all three draw texts show regardless of team; the team only decides that the
    /// player's stats go in the A column.
    /// </summary>
    public void ConfigureDrawAndCurrentPlayerOnTeamOne()
    {
        DisableAll();

        teamADrawTextObj.SetActive(true);
        teamBDrawTextObj.SetActive(true);
        mainDrawTextObj.SetActive(true);

        killsIfOnTeamAText.SetActive(true);
        killsIfOnTeamAText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamAText.SetActive(true);
        deathsIfOnTeamAText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }

    /// <summary>
    /// Same as the team-one draw, except the player's kills and deaths go in the B column.
    /// </summary>
    public void ConfigureDrawAndCurrentPlayerOnTeamTwo()
    {
        DisableAll();

        teamADrawTextObj.SetActive(true);
        teamBDrawTextObj.SetActive(true);
        mainDrawTextObj.SetActive(true);

        killsIfOnTeamBText.SetActive(true);
        killsIfOnTeamBText.GetComponent<Text>().text = "Kills: " + PhotonNetwork.player.customProperties["Kills"].ToString();
        deathsIfOnTeamBText.SetActive(true);
        deathsIfOnTeamBText.GetComponent<Text>().text = "Deaths " + PhotonNetwork.player.customProperties["Deaths"].ToString();
        totalTeamAKills.SetActive(true);
        totalTeamAKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team1Score;
        totalTeamBKills.SetActive(true);
        totalTeamBKills.GetComponent<Text>().text = "Total team Kills: " + RoomMultiplayerMenu.instance.team2Score;
    }
}
