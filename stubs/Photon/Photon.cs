// Plain stand-in for Photon networking (the PUN classic client API and the Photon server), in one
// process: one room on an in-process server. This process stands for every client, so each RPC
// runs here once, whatever its target.
//
// Host-side calls:
//   PhotonNetwork.CreateRoom(playerName, playerProperties, roomProperties)
//                                 a new room on the server, the local player in it as master client
//   PhotonNetwork.AddPlayer(name, properties)
//                                 another player joins; OnPhotonPlayerConnected(newPlayer) is sent
//   PhotonNetwork.SetMasterClient(player)
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class Room
{
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
}

public class PhotonPlayer
{
    public readonly int ID;
    public string name;
    public bool isMasterClient;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(int id, string name) { ID = id; this.name = name; }

    /// <summary>Merges the given properties; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
    {
        foreach (KeyValuePair<object, object> p in propertiesToSet)
        {
            if (p.Value == null) customProperties.Remove(p.Key);
            else customProperties[p.Key] = p.Value;
        }
    }
}

/// <summary>Values are read back in the order they were sent.</summary>
public class PhotonStream
{
    readonly List<object> data;
    int read;
    public bool isWriting { get; }

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = new List<object>(incomingData ?? new object[0]);
    }

    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => data[read++];
    public object[] ToArray() => data.ToArray();
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID { get; set; }
    /// <summary>Null for a room object, which the master client controls.</summary>
    public PhotonPlayer owner { get; set; }
    public bool isMine => owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player;

    public static PhotonView Find(int viewID) =>
        Array.Find(FindObjectsOfType<PhotonView>(), v => v.viewID == viewID);

    /// <summary>The owner grants it at once.</summary>
    public void RequestOwnership() => owner = PhotonNetwork.player;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) => Execute(methodName, parameters);
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) => Execute(methodName, parameters);

    /// <summary>Runs the [PunRPC] method of that name whose parameters fit the arguments, on each
    /// behaviour of this view's object.</summary>
    void Execute(string methodName, object[] args)
    {
        args = args ?? new object[0];
        foreach (Component c in gameObject.components.ToArray())
            if (c is UnityEngine.MonoBehaviour b) foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Fits(m.GetParameters(), args))
                {
                    Engine.Call(m, b, args);
                    break;
                }
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }
}

public static class PhotonNetwork
{
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static int lastViewID, lastPlayerID;

    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer[] playerList => players.ToArray();
    public static PhotonPlayer[] otherPlayers => players.FindAll(p => p != player).ToArray();
    public static bool isMasterClient => player != null && player.isMasterClient;
    public static int countOfRooms => room == null ? 0 : 1;
    public static int countOfPlayers => players.Count;

    public static PhotonPlayer CreateRoom(string playerName, ExitGames.Client.Photon.Hashtable playerProperties, ExitGames.Client.Photon.Hashtable roomProperties)
    {
        players.Clear();
        lastViewID = lastPlayerID = 0;
        room = new Room();
        room.customProperties = roomProperties ?? room.customProperties;
        player = Join(playerName, playerProperties);
        player.isMasterClient = true;
        return player;
    }

    public static PhotonPlayer AddPlayer(string name, ExitGames.Client.Photon.Hashtable properties)
    {
        PhotonPlayer p = Join(name, properties);
        Engine.Broadcast("OnPhotonPlayerConnected", p);
        return p;
    }

    public static void SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        foreach (PhotonPlayer p in players) p.isMasterClient = p == masterClientPlayer;
    }

    static PhotonPlayer Join(string name, ExitGames.Client.Photon.Hashtable properties)
    {
        var p = new PhotonPlayer(++lastPlayerID, name);
        if (properties != null) p.SetCustomProperties(properties);
        players.Add(p);
        return p;
    }

    /// <summary>A copy of the Resources prefab, owned by the local player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) =>
        Spawn(prefabName, position, rotation, player);

    /// <summary>A copy of the Resources prefab owned by the room; only the master client may make one.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) =>
        isMasterClient ? Spawn(prefabName, position, rotation, null) : null;

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            UnityEngine.Debug.Log("PhotonNetwork: no prefab named " + prefabName + " in Resources");
            return null;
        }
        GameObject g = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = g.GetComponent<PhotonView>();
        if (view != null)
        {
            view.viewID = (owner == null ? 0 : owner.ID) * 1000 + ++lastViewID;
            view.owner = owner;
        }
        return g;
    }

    public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
}
