using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Profile panel. It shows the account's level, rank, kills, deaths and experience, and polls
/// Photon for room and player counts.
/// </summary>
public class Stats : MonoBehaviour
{
    //The bar that tells you if you can ascend.
    public Slider experianceBar;
    public Image rankImage;
    public Text level;
    public Text rank;
    public Text kills;
    public Text deaths;
    public Text openRooms;
    public Text playersOnline;
    public Text experiance;

    void Start()
    {
        level.text = Authentication.instance.MyAccount.level.ToString();
        rankImage.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);
        rank.text = "Rank: #" + Authentication.instance.MyAccount.level.ToString();
        kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
        deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
        experiance.text = "Experiance: " + Authentication.instance.MyAccount.experience;

        //Update the players online and open rooms every 2 seconds.
        InvokeRepeating("UpdatePlayers", 0f, 2f);

        //Configure the experiance bar
        experianceBar.maxValue = GameResources.instance.baseExp * Authentication.instance.MyAccount.level; //Base exp * how high their level is. Increases dificulty of each level increase.
        // Value is set after maxValue because a Slider clamps its value to its range. With baseExp
        // 100 at level 3, the bar is full at 300.
        experianceBar.value = Authentication.instance.MyAccount.experience; //Character current exp.
    }


    //Updates the users sat values. Including level, rank, kills, deaths and exp.
    public void UpdateExp()
    {
        // Repeats Start's refresh so the panel can be updated after the account's stats change.
        level.text = Authentication.instance.MyAccount.level.ToString();
        rankImage.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);
        rank.text = "Rank: #" + Authentication.instance.MyAccount.level.ToString();
        kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
        deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
        experiance.text = "Experiance: " + Authentication.instance.MyAccount.experience;

        //Update the players online and open rooms every 2 seconds.
        InvokeRepeating("UpdatePlayers", 0f, 2f);

        //Configure the experiance bar
        experianceBar.maxValue = GameResources.instance.baseExp * Authentication.instance.MyAccount.level; //Base exp * how high their level is. Increases dificulty of each level increase.
        // As in Start, this must come after maxValue so the new experience isn't clamped to the
        // old maximum.
        experianceBar.value = Authentication.instance.MyAccount.experience; //Character current exp.
    }

    /// <summary>
    /// Called every 2 seconds by InvokeRepeating, so the counts lag Photon by up to that interval.
    /// </summary>
    void UpdatePlayers()
    {
        //Update the open rooms and players online.
        openRooms.text = "Open rooms: " + PhotonNetwork.countOfRooms.ToString();
        playersOnline.text = "Online: " + PhotonNetwork.countOfPlayers.ToString();
    }
}
