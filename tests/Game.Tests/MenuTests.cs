/*
 * Exercises the lobby menus: stepping integer settings through ConnectMenu option lists, per-team
 * character choice saved in PlayerPrefs with rank locks, team screen switching, the weapon loadout
 * limit and locks, map voting, the welcome and profile panels, opening a link, and friend status
 * text. Character and Slot build selectors with icon, lock object and sprite already set, and
 * Scene.Singletons with a level argument sets the local rank that lock checks compare against.
 * Feedback messages are read from Scene.Feedback only after a frame has run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SettingsStepWithinTheOptions()
    {
        Scene.New();
        // Five minute options and two player-count options; the controller steps through whichever
        // list its type selects.
        Scene.Make<ConnectMenu>(m => { m.timeOptions.AddRange(new[] { 5, 10, 15, 20, 25 }); m.maxPlayersOptions.AddRange(new[] { 8, 16 }); });
        Text text = Scene.Text();
        IntegerSettingController c = Scene.Make<IntegerSettingController>(s => { s.type = SettingType.Minutes; s.text = text; });
        // Four steps from 5 reach 25; a fifth step stays at 25, and five steps back stop at 5.
        for (int i = 0; i < 4; i++) c.Next();
        Assert.Equal("25", text.text);
        c.Next();
        Assert.Equal("25", text.text);
        for (int i = 0; i < 5; i++) c.Previous();
        Assert.Equal("5", text.text);

        // Switching type on the same controller moves within the new list's two entries, again
        // stopping at each end.
        c.type = SettingType.MaxPlayers;
        c.Next(); c.Next();
        Assert.Equal("16", text.text);
        c.Previous(); c.Previous();
        Assert.Equal("8", text.text);
        // Stepping changes only the text; the menu's roundDuration stays 0.
        Assert.Equal(0, ConnectMenu.instance.roundDuration);
    }

    static CharacterSelect Character(string prefab, int team, bool isDefault = false, int levelReq = 0) =>
        Scene.Make<CharacterSelect>(c =>
        {
            c.characterPrefab = new GameObject(prefab);
            c.characterTeam = team;
            c.isDefault = isDefault;
            c.levelReq = levelReq;
            c.Ico = Scene.Make<Image>();
            c.Lock = new GameObject("Lock");
            c.selected = new Sprite();
        });

    [Fact]
    public void CharacterChoiceIsStoredPerTeam()
    {
        Scene.New();
        Scene.Singletons(level: 2);
        PlayerPrefs.SetString("Team1_SelectedCharacter", "Earlier");
        // A default character fills its team's key only when empty: the earlier Team1 value
        // survives while Team2 gets Pilot.
        Character("Soldier", 1, isDefault: true);
        Character("Pilot", 2, isDefault: true);
        Assert.Equal("Earlier", PlayerPrefs.GetString("Team1_SelectedCharacter"));
        Assert.Equal("Pilot", PlayerPrefs.GetString("Team2_SelectedCharacter"));

        // An explicit choice overwrites the stored one; team 7 is saved under the Team2 key, and
        // the icon takes the selected sprite with a respawn notice.
        Character("Sniper", 1).Select();
        CharacterSelect medic = Character("Medic", 7);
        medic.Select();
        Scene.Frames(1);
        Assert.Equal("Sniper", PlayerPrefs.GetString("Team1_SelectedCharacter"));
        Assert.Equal("Medic", PlayerPrefs.GetString("Team2_SelectedCharacter"));
        Assert.Same(medic.selected, medic.Ico.sprite);
        Assert.Equal("Your changes will take effect after you respawn.", Scene.Feedback);
    }

    [Fact]
    public void LockedCharacterAnswersItsRankAndMainShowsNoPopup()
    {
        Scene.New();
        Scene.Singletons(level: 2);
        // Requirement 3 exceeds the local rank of 2, so the lock shows, selection is refused with
        // the rank message and nothing is stored.
        CharacterSelect locked = Character("Tank Ace", 1, levelReq: 3);
        Scene.Frames(1);
        Assert.True(locked.Lock.activeSelf);
        locked.Select();
        Scene.Frames(1);
        Assert.Equal("Requirement:\nRank 3", Scene.Feedback);
        Assert.Equal("", PlayerPrefs.GetString("Team1_SelectedCharacter"));

        // After loading Main, selection stores without opening feedback; the open message is
        // closed first so IsOpened reflects only this selection.
        SceneManager.LoadScene("Main");
        IngameFeedback.instance.CloseFeedback();
        Character("Scout", 1).Select();
        Scene.Frames(1);
        Assert.Equal("Scout", PlayerPrefs.GetString("Team1_SelectedCharacter"));
        Assert.False(IngameFeedback.instance.IsOpened);
    }

    [Fact]
    public void TeamButtonShowsOneScreen()
    {
        Scene.New();
        TeamButton b = Scene.Make<TeamButton>(t => { t.CharacterA = new GameObject("A"); t.CharacterB = new GameObject("B"); t.CharacterZ = new GameObject("Z"); });
        // Screen 2 shows only B; the unknown screen 9 leaves B showing.
        b.SetScreen(2);
        Assert.Equal((false, true, false), (b.CharacterA.activeSelf, b.CharacterB.activeSelf, b.CharacterZ.activeSelf));
        b.SetScreen(9);
        Assert.True(b.CharacterB.activeSelf);
    }

    static WeaponSlot Slot(int id, int level, string demo = null)
    {
        GameObject g = Scene.Obj("Slot");
        g.AddComponent<Image>();
        g.AddComponent<LevelRequirement>().Level = level;
        if (demo != null) g.AddComponent<DemoRequirement>().Requirement = demo;
        WeaponSlot s = g.AddComponent<WeaponSlot>();
        s.WeaponId = id;
        s.Ico = Scene.Make<Image>();
        s.Lock = new GameObject("Lock");
        s.locked = new Sprite();
        g.SetActive(true);
        return s;
    }

    static void Click(WeaponSlot s) => s.OnPointerClick(new PointerEventData());

    [Fact]
    public void LoadoutTakesThreeWeaponsAtMost()
    {
        Scene.New();
        Scene.Singletons(level: 2);
        // Six weapons W0 to W5 are indexed by WeaponId, and the loadout starts with a separate W3
        // object that matches only by name.
        for (int i = 0; i < 6; i++) GameResources.instance.GameWeapons.Add(new Weapon { Name = "W" + i });
        ConnectMenu.instance.Loadout.Add(new Weapon { Name = "W3" });
        WeaponSlot[] slots = { Slot(0, 1), Slot(1, 1), Slot(2, 2), Slot(3, 1), Slot(4, 3), Slot(5, 1, "Full version only") };
        Scene.Frames(1);
        // Against rank 2, the level-2 slot is unlocked while the level-3 slot shows its lock and
        // the locked sprite.
        Assert.False(slots[2].Lock.activeSelf);
        Assert.True(slots[4].Lock.activeSelf);
        Assert.Same(slots[4].locked, slots[4].GetComponent<Image>().sprite);

        // Clicking W3 removes the preloaded entry, so equipped weapons are matched by name.
        Click(slots[3]);
        Assert.Empty(ConnectMenu.instance.Loadout);
        // Clicks W3, W2, W1, W0 in turn: the first three fill the loadout and the fourth is
        // refused with the limit message.
        for (int i = 3; i >= 0; i--) Click(slots[i]);
        Assert.Equal(new[] { "W3", "W2", "W1" }, ConnectMenu.instance.Loadout.ConvertAll(w => w.Name));
        Scene.Frames(1);
        Assert.Equal("You can't equip more than 3 weapons at the same time!", Scene.Feedback);

        // Clicking an equipped weapon removes it, and the rank-3 slot is refused with its
        // requirement text.
        Click(slots[1]);
        Click(slots[4]);
        Scene.Frames(1);
        Assert.Equal(new[] { "W3", "W2" }, ConnectMenu.instance.Loadout.ConvertAll(w => w.Name));
        Assert.Equal("Requirement:\nRank 3", Scene.Feedback);

        // A demo requirement refuses with its own text and the loadout stays at two.
        Click(slots[5]);
        Scene.Frames(1);
        Assert.Equal(2, ConnectMenu.instance.Loadout.Count);
        Assert.Equal("Requirement:\nFull version only", Scene.Feedback);

        // WeaponId 6 has no weapon, since only 0 to 5 exist, so its slot hides itself.
        WeaponSlot missing = Slot(6, 1);
        Scene.Frames(1);
        Assert.False(missing.gameObject.activeSelf);
    }

    [Fact]
    public void MapVoteCountsEachPlayersLatestVote()
    {
        Scene.New();
        // Each player's Vote property counts once: the local vote plus the two others give Desert
        // 2 and Forest 1, and changing the vote moves both the count and the tick.
        VoteForMap Map(string name) => Scene.Make<VoteForMap>(v => { v.mapName = name; v.voteCountText = Scene.Text(); v.tickImage = Scene.Make<Image>(); });
        VoteForMap desert = Map("Desert"), forest = Map("Forest");
        PhotonNetwork.AddPlayer("B", Scene.Props("Vote", "Desert"));
        PhotonNetwork.AddPlayer("C", Scene.Props("Vote", "Forest"));
        desert.VoteForThisMap();
        Scene.Frames(1);
        Assert.Equal("Desert", PhotonNetwork.player.customProperties["Vote"]);
        Assert.Equal(("2", true, "1", false), (desert.voteCountText.text, desert.tickImage.enabled, forest.voteCountText.text, forest.tickImage.enabled));

        forest.VoteForThisMap();
        Scene.Frames(1);
        Assert.Equal(("1", false, "2", true), (desert.voteCountText.text, desert.tickImage.enabled, forest.voteCountText.text, forest.tickImage.enabled));
    }

    [Fact]
    public void WelcomePanelShowsTheGuestAccount()
    {
        Scene.New();
        // Two rank sprites; the new guest at level 1 gets sprite 1.
        Scene.Make<GameResources>(r => r.RankSprites = new[] { new Sprite(), new Sprite() });
        Scene.Make<Authentication>();
        WelcomeWindowBehaviour w = Scene.Make<WelcomeWindowBehaviour>(p =>
        {
            p.Welcome = Scene.Text(); p.Username = Scene.Text(); p.Level = Scene.Text(); p.Statistics = Scene.Text();
            p.experience = Scene.Make<Slider>();
            p.Rank = Scene.Make<Image>();
        });
        Scene.Frames(1);
        Account guest = Authentication.instance.MyAccount;
        Assert.StartsWith("Guest", guest.username);
        Assert.Equal("Welcome back, " + guest.username + "!", w.Welcome.text);
        Assert.Equal(("1", 100f), (w.Level.text, w.experience.maxValue));
        Assert.Same(GameResources.instance.RankSprites[1], w.Rank.sprite);
        Assert.Equal("", w.Statistics.text);
        // Statistics fill one frame later than the other fields.
        Scene.Frames(1);
        Assert.Equal("Ranking: 1\nKills: 0\nDeaths: 0", w.Statistics.text);

        // Account changes show after Main reloads with the same account kept; maximum experience
        // is 100 times the level in both checks, 100 then 200.
        guest.level = 2;
        guest.kills = 5;
        guest.experience = 150;
        SceneManager.LoadScene("Main");
        Scene.Frames(2);
        Assert.Same(guest, Authentication.instance.MyAccount);
        Assert.Equal(("2", 200f, 150f), (w.Level.text, w.experience.maxValue, w.experience.value));
        Assert.Equal("Ranking: 2\nKills: 5\nDeaths: 0", w.Statistics.text);
    }

    [Fact]
    public void ProfilePanelShowsTheAccountAndPollsPhoton()
    {
        Scene.New();
        Scene.Singletons(level: 2);
        Stats s = Scene.Make<Stats>(p =>
        {
            p.experianceBar = Scene.Make<Slider>();
            p.rankImage = Scene.Make<Image>();
            p.level = Scene.Text(); p.rank = Scene.Text(); p.kills = Scene.Text(); p.deaths = Scene.Text();
            p.openRooms = Scene.Text(); p.playersOnline = Scene.Text(); p.experiance = Scene.Text();
        });
        Scene.Frames(1);
        // The rank-2 account shows 4 kills, 2 deaths and 50 experience on a bar of maximum 200.
        Assert.Equal(("2", "Rank: #2", "Kills: 4", "Deaths: 2", "Experiance: 50"), (s.level.text, s.rank.text, s.kills.text, s.deaths.text, s.experiance.text));
        Assert.Equal((200f, 50f), (s.experianceBar.maxValue, s.experianceBar.value));
        Assert.Equal(("Open rooms: 1", "Online: 1"), (s.openRooms.text, s.playersOnline.text));

        // The online count refreshes on a polling interval: after 10 frames it still reads 1,
        // after 20 it reads 2.
        PhotonNetwork.AddPlayer("B", null);
        Scene.Frames(10);
        Assert.Equal("Online: 1", s.playersOnline.text);
        Scene.Frames(10);
        Assert.Equal("Online: 2", s.playersOnline.text);

        // UpdateExp refreshes the texts at once, without waiting for a frame.
        Authentication.instance.MyAccount.kills = 9;
        s.UpdateExp();
        Assert.Equal("Kills: 9", s.kills.text);
    }

    [Fact]
    public void OpenLinkOpensAndQuits()
    {
        Scene.New();
        // Opening a link records the URL and stops the engine.
        Scene.Make<OpenLinkAndQuit>().Open("https://example.org/shop");
        Assert.Equal("https://example.org/shop", Application.openedURL);
        Assert.False(Engine.Running);
    }

    class Friend : FriendInfo
    {
        public Friend(bool online, string room) { UserId = "ann"; IsOnline = online; Room = room; }
    }

    [Fact]
    public void FriendStatusAndActiveInHierarchy()
    {
        // Offline wins over a room name; online with an empty room reads "on master".
        Assert.Equal("ann\t is: offline", new Friend(false, "r1").ToString());
        Assert.Equal("ann\t is: playing", new Friend(true, "r1").ToString());
        Assert.Equal("ann\t is: on master", new Friend(true, "").ToString());

        Scene.New();
        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.parent = parent.transform;
        parent.SetActive(false);
        // GetActive follows the hierarchy: the child reads inactive while its parent is inactive.
        Assert.False(child.GetActive());
        parent.SetActive(true);
        Assert.True(child.GetActive());
    }
}
