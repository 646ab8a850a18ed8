using UnityEngine;

/// <summary>
/// Deathmatch board: one list for every player.
/// </summary>
public class ScoreboardDM : MonoBehaviour
{
    public Transform ScrollContent;
    public GameObject PlayerSlot;

    public void AddPlayerSlot(string team, int level, string name, string kills, string deaths, string ping)
    {
        ScoreBoard.AddRow(PlayerSlot, ScrollContent, level, name, kills, deaths, ping);
    }
}
