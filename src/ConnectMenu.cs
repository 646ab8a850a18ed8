using UnityEngine;
using System.Collections.Generic;

public enum SettingType
{
    Minutes,
    MaxPlayers
}

/// <summary>
/// The room settings chosen before a match: indexes into the option lists, and the loadout.
/// </summary>
public class ConnectMenu : MonoBehaviour
{
    public static ConnectMenu instance;

    public int roundDuration;
    public int maxPlayers;
    public List<int> timeOptions = new List<int>();
    public List<int> maxPlayersOptions = new List<int>();
    public List<Weapon> Loadout = new List<Weapon>();

    void Awake()
    {
        instance = this;
    }
}
