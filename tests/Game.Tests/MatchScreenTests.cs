/*
 * Checks the in-game scoreboard and menu panels, the round result text, the win screen layout, the
 * timed feedback message and the restart countdown. Interface builds a scene in the given mode
 * with three extra players, one a spectator and one lacking a level property, then wires two team
 * boards and a deathmatch list that share one row template. Shown encodes which of seven panels
 * are active as a string of 0s and 1s in a fixed order, and Names reads every fourth Text under a
 * board because each row holds four Texts with the name first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchScreenTests
{
    /// <summary>
    /// Each row carries four Text children in Name, Kills, Deaths, Ping order plus an Image that
    /// receives the rank sprite.
    /// </summary>
    static GameObject Row()
    {
        GameObject row = Resources.Keep(new GameObject("Row"));
        foreach (string n in new[] { "Name", "Kills", "Deaths", "Ping" }) Scene.Text(row.transform).gameObject.SetActive(true);
        row.AddComponent<Image>();
        return row;
    }

    static IngameInterface Interface(string mode)
    {
        Scene.New(mode);
        Scene.Singletons();
        PhotonNetwork.AddPlayer("Bob", Scene.Props("TeamName", "Blue", "Kills", 3, "Deaths", 1, "level", 2, "Ping", 40));
        PhotonNetwork.AddPlayer("Spec", Scene.Props("TeamName", "Spectators", "Kills", 0, "Deaths", 0, "level", 1, "Ping", 9));
        PhotonNetwork.AddPlayer("NoLevel", Scene.Props("TeamName", "Blue", "Kills", 0, "Deaths", 0, "Ping", 9));
        GameObject row = Row(), scores = new GameObject("Scores"), scoresDM = new GameObject("ScoresDM");
        Transform teamA = new GameObject("A").transform, teamB = new GameObject("B").transform, list = new GameObject("List").transform;
        teamA.parent = teamB.parent = scores.transform;
        list.parent = scoresDM.transform;
        ScoreBoard board = Scene.Make<ScoreBoard>(b =>
        {
            b.TeamAContent = teamA; b.TeamBContent = teamB;
            b.TeamAName = Scene.Text(); b.TeamBName = Scene.Text(); b.PlayerSlot = row;
        });
        ScoreboardDM dm = Scene.Make<ScoreboardDM>(b => { b.ScrollContent = list; b.PlayerSlot = row; });
        return Scene.Make<IngameInterface>(i =>
        {
            i.Menu = new GameObject("Menu"); i.Scores = scores; i.ScoresDM = scoresDM;
            i.Settings = new GameObject("Settings"); i.TimeAndScoresTDM = new GameObject("TDM"); i.TimeAndScoresDM = new GameObject("DM");
            i.WinScreen = new GameObject("Win"); i.ScoreBoard = board; i.DMBoard = dm; i.WinText = Scene.Text();
        });
    }

    /// <summary>
    /// Order is Menu, Scores, ScoresDM, Settings, TDM timer, DM timer, Win; for example "1100000"
    /// means the menu and the team scores are open.
    /// </summary>
    static string Shown(IngameInterface i) =>
        string.Concat(new[] { i.Menu, i.Scores, i.ScoresDM, i.Settings, i.TimeAndScoresTDM, i.TimeAndScoresDM, i.WinScreen }.Select(g => g.activeSelf ? "1" : "0"));

    static string[] Names(Transform content) => content.GetComponentsInChildren<Text>().Where((t, n) => n % 4 == 0).Select(t => t.text).ToArray();

    [Fact]
    public void BoardFillsAndTabToggles()
    {
        IngameInterface i = Interface("TDM");
        Scene.Frames(1);
        // After one frame the menu and team scores are open; the local player alone fills team A,
        // and team B lists only the levelled Blue player, with rank sprite index equal to its
        // level of 2.
        Assert.Equal("1100000", Shown(i));
        Assert.Equal(new[] { "Me" }, Names(i.ScoreBoard.TeamAContent));
        Assert.Equal(new[] { "Bob", "3", "1", "40" }, i.ScoreBoard.TeamBContent.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Same(GameResources.instance.RankSprites[2], i.ScoreBoard.TeamBContent.GetComponentInChildren<Image>().sprite);
        // The header counts both Blue players even though only one Blue row is drawn.
        Assert.Equal(("Red: 1", "Blue: 2"), (i.ScoreBoard.TeamAName.text, i.ScoreBoard.TeamBName.text));

        // Feeding again must replace rows rather than append them, so team B still lists one name.
        i.FeedScoreboard();
        Scene.Frames(1);
        Assert.Equal(new[] { "Bob" }, Names(i.ScoreBoard.TeamBContent));

        // Tab closes the board, leaves only the TDM timer and locks the cursor; a second press
        // reopens it, pauses, and picks up the newly added Red player with rank sprite 2.
        Input.Press(KeyCode.Tab);
        Scene.Frames(1);
        Assert.Equal("0000100", Shown(i));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        PhotonNetwork.AddPlayer("Cy", Scene.Props("TeamName", "Red", "Kills", 2, "Deaths", 5, "level", 2, "Ping", 70));
        Input.Press(KeyCode.Tab);
        Scene.Frames(1);
        Assert.Equal("1100000", Shown(i));
        Assert.True(RoomMultiplayerMenu.instance.isPaused);
        Assert.Equal(new[] { "Me", "0", "0", "30", "Cy", "2", "5", "70" }, i.ScoreBoard.TeamAContent.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(new[] { 1, 2 }, i.ScoreBoard.TeamAContent.GetComponentsInChildren<Image>().Select(m => System.Array.IndexOf(GameResources.instance.RankSprites, m.sprite)));
    }

    [Theory]
    [InlineData("TDM", "0000100,1000000,1100000,0001000,0000000,0000001")]
    [InlineData("DM", "0000010,1000000,1010000,0001000,0000000,0000001")]
    public void EachScreenShowsItsPanels(string mode, string expected)
    {
        IngameInterface i = Interface(mode);
        Scene.Frames(1);
        if (mode == "DM") Assert.Equal(new[] { "Me", "Bob" }, Names(i.DMBoard.ScrollContent));
        string[] rows = expected.Split(',');
        // Screens -1 through 4 map to rows[0] through rows[5]; in DM mode screen 1 opens ScoresDM
        // instead of Scores and screen -1 shows the DM timer.
        for (int s = -1; s <= 4; s++)
        {
            i.SetScreen(s);
            Assert.Equal(rows[s + 1], Shown(i));
        }
    }

    [Theory]
    [InlineData("TDM", 5, "Your Team Won!")]
    [InlineData("TDM", 1, "Your Team Lost")]
    [InlineData("TDM", 3, "Draw!")]
    [InlineData("DM", 5, "Me won!")]
    [InlineData("DM", 1, "Bob won!")]
    public void RoundResultComesFromTheKills(string mode, int myKills, string result)
    {
        // The other player has 3 kills on Blue against the local player on Red, so 5 wins, 1 loses
        // and 3 draws; in DM the player with more kills is named.
        IngameInterface i = Interface(mode);
        PhotonNetwork.player.SetCustomProperties(Scene.Props("Kills", myKills));
        Scene.Frames(1);
        i.SetScreen(4);
        Assert.Equal(result, i.WinText.text);
    }

    [Fact]
    public void WinScreenShowsOnlyItsOwnObjects()
    {
        Scene.New();
        Scene.Singletons();
        PhotonNetwork.player.SetCustomProperties(Scene.Props("Kills", 4, "Deaths", 1));
        PhotonNetwork.AddPlayer("Bob", Scene.Props("TeamName", "Blue", "Kills", 6));
        string[] names = { "AWin", "ALose", "ADraw", "Win", "Lose", "Draw", "BWin", "BLose", "BDraw", "AKills", "ADeaths", "ATotal", "BKills", "BDeaths", "BTotal" };
        // Every public GameObject field gets a fresh text object, then each is named from names in
        // the order GetFields returns them.
        InGameWinScreen w = Scene.Make<InGameWinScreen>(s =>
        {
            var f = typeof(InGameWinScreen).GetFields().Where(x => x.FieldType == typeof(GameObject)).ToArray();
            for (int n = 0; n < f.Length; n++) f[n].SetValue(s, Scene.Text().gameObject);
            for (int n = 0; n < f.Length; n++) ((GameObject)f[n].GetValue(s)).name = names[n];
        });
        Scene.Frames(1);
        // Lists the names of active GameObject fields in field order, separated by spaces.
        string On() => string.Join(" ", w.GetType().GetFields().Select(f => f.GetValue(w)).OfType<GameObject>().Where(g => g.activeSelf).Select(g => g.name));
        var cases = new (System.Action configure, string shown)[]
        {
            (w.ConfigureTeamOneVictoryAndCurrentPlayerOnTeamOne, "AWin Win BLose AKills ADeaths ATotal BTotal"),
            (w.ConfigureTeamOneVictoryAndCurrentPlayerOnTeamTwo, "AWin Lose BLose ATotal BKills BDeaths BTotal"),
            (w.ConfigureTeamTwoVictoryAndCurrentPlayerOnTeamOne, "ALose Lose BWin AKills ADeaths ATotal BTotal"),
            (w.ConfigureTeamTwoVictoryAndCurrentPlayerOnTeamTwo, "ALose Win BWin ATotal BKills BDeaths BTotal"),
            (w.ConfigureDrawAndCurrentPlayerOnTeamOne, "ADraw Draw BDraw AKills ADeaths ATotal BTotal"),
            (w.ConfigureDrawAndCurrentPlayerOnTeamTwo, "ADraw Draw BDraw ATotal BKills BDeaths BTotal"),
        };
        // The cases run back to back without reset, so each configure call must set every object's
        // state itself.
        foreach (var c in cases)
        {
            c.configure();
            Assert.Equal(c.shown, On());
        }
        // The local player's 4 kills and 1 death fill the team-B texts and team A's total; the
        // other player's 6 kills fill team B's total.
        Assert.Equal("Kills: 4", w.killsIfOnTeamBText.GetComponent<Text>().text);
        Assert.Equal("Deaths 1", w.deathsIfOnTeamBText.GetComponent<Text>().text);
        Assert.Equal(("Total team Kills: 4", "Total team Kills: 6"), (w.totalTeamAKills.GetComponent<Text>().text, w.totalTeamBKills.GetComponent<Text>().text));
    }

    [Fact]
    public void MessageShowsForItsDuration()
    {
        Scene.New();
        Scene.Singletons();
        IngameFeedback f = IngameFeedback.instance;
        // A second message arrives while the first is showing; five frames later it is still open
        // and five more close it, so its duration counts from the second call.
        f.ShowFeedback("first", 1f);
        Scene.Frames(8);
        f.ShowFeedback("second", 1f);
        Scene.Frames(5);
        Assert.Equal(("second", true, true), (Scene.Feedback, f.GetComponent<Image>().enabled, f.IsOpened));
        Scene.Frames(5);
        Assert.Equal((false, false, false), (f.GetComponent<Image>().enabled, f.GetComponentInChildren<Text>().enabled, f.IsOpened));
        f.ShowFeedback("third", 5f);
        // Closing takes effect on the next frame: IsOpened stays true until a frame runs.
        f.CloseFeedback();
        Assert.True(f.IsOpened);
        Scene.Frames(1);
        Assert.False(f.IsOpened);
    }

    [Fact]
    public void RestartTimerCountsDown()
    {
        Scene.New();
        RestartTimer t = Scene.Make<RestartTimer>(r => { r.timer = Scene.Text(); r.timeToStartAt = 12; });
        RestartTimer zero = Scene.Make<RestartTimer>(r => { r.timer = Scene.Text(); r.timer.text = "--"; });
        var seen = new System.Collections.Generic.List<string>();
        // Records each distinct text over 31 frames; starting from 12 the display must step 00:12
        // down to 00:09, while a timer with no start value leaves its "--" untouched.
        for (int n = 0; n < 31; n++) { Scene.Frames(1); if (seen.Count == 0 || seen[^1] != t.timer.text) seen.Add(t.timer.text); }
        Assert.Equal(new[] { "00:12", "00:11", "00:10", "00:09" }, seen);
        Assert.Equal("--", zero.timer.text);
    }
}
