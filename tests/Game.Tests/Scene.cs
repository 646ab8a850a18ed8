using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the engine's part for the tests: builds scenes as the Inspector would, runs frames.</summary>
static class Scene
{
    /// <summary>An empty scene and a room joined as master client, on team Red.</summary>
    public static PhotonPlayer New(string gameMode = "TDM")
    {
        Engine.Reset();
        return PhotonNetwork.CreateRoom("Me", Props("TeamName", "Red", "Kills", 0, "Deaths", 0, "level", 1, "Ping", 30), Props("GameMode", gameMode));
    }

    public static Hashtable Props(params object[] pairs)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    /// <summary>An inactive scene object: components added and fields set before it is activated wake then.</summary>
    public static GameObject Obj(string name = "Object", Transform parent = null)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        if (parent != null) g.transform.parent = parent;
        return g;
    }

    /// <summary>A new object holding T, its fields set before it wakes.</summary>
    public static T Make<T>(Action<T> set = null, Transform parent = null) where T : Component, new()
    {
        GameObject g = Obj(typeof(T).Name, parent);
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        g.SetActive(true);
        return c;
    }

    public static Text Text(Transform parent = null) => Make<Text>(null, parent);

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++) Engine.Frame(deltaTime);
    }

    /// <summary>The menus' and the match's singletons: resources, teams Red and Blue, a level-1 account.</summary>
    public static void Singletons(int level = 1)
    {
        Make<GameResources>(r => r.RankSprites = new[] { new Sprite(), new Sprite(), new Sprite() });
        Make<RoomMultiplayerMenu>(m => { m.team_1 = new Team { teamName = "Red" }; m.team_2 = new Team { teamName = "Blue" }; });
        Make<Authentication>(a => a.MyAccount = new Account { username = "Ann", level = level, kills = 4, deaths = 2, experience = 50 });
        Make<ConnectMenu>();
        Make<Settings>();
        Make<Audio>();
        Make<AmmoDisplay>().gameObject.AddComponent<Text>();
        IngameFeedback f = Make<IngameFeedback>();
        f.gameObject.AddComponent<Image>();
        Text(f.transform);
    }

    public static string Feedback => IngameFeedback.instance.GetComponentInChildren<Text>().text;
}
