using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team deathmatch board: one row per player under his team's list.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    public Transform TeamAContent, TeamBContent;
    public Text TeamAName, TeamBName;
    /// <summary>Row prefab: its Texts are name, kills, deaths and ping in that order, its Image the rank.</summary>
    public GameObject PlayerSlot;

    public void AddPlayerSlot(string team, int level, string name, string kills, string deaths, string ping)
    {
        Transform content = team == RoomMultiplayerMenu.instance.team_1.teamName ? TeamAContent : TeamBContent;
        AddRow(PlayerSlot, content, level, name, kills, deaths, ping);
    }

    public static void AddRow(GameObject rowPrefab, Transform content, int level, string name, string kills, string deaths, string ping)
    {
        GameObject row = Instantiate(rowPrefab, content.position, content.rotation);
        row.transform.parent = content;
        Text[] texts = row.GetComponentsInChildren<Text>(true);
        texts[0].text = name;
        texts[1].text = kills;
        texts[2].text = deaths;
        texts[3].text = ping;
        row.GetComponentInChildren<Image>(true).sprite = GameResources.instance.GetRankSpriteByLevel(level);
    }
}
