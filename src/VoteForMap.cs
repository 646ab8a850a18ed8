/*
 * Shows and casts map votes stored under the Vote key of each Photon player's custom properties.
 * VoteForThisMap writes this map's name to the local player's Vote property. Update recounts every
 * frame over the local player and all other players, matching on mapName, and shows the tick only
 * when the local vote matches.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class VoteForMap : MonoBehaviour {
    public string mapName;
    public Text voteCountText;
    public Image tickImage;

    // Update is called once per frame
    void Update () 
    {
        int voteCount = 0;

        //Check whether the local player voted for this map.
        if (PhotonNetwork.player.customProperties.ContainsKey("Vote"))
        {
            // The stored value is compared by its string form, so it must equal mapName exactly.
            if (PhotonNetwork.player.customProperties["Vote"].ToString() == mapName)
            {
                tickImage.enabled = true;
                voteCount++;
            }
            else
            {
                tickImage.enabled = false;
            }
        }
        else
        {
            tickImage.enabled = false;
        }


        //Add count to other players on this map.
        foreach (PhotonPlayer player in PhotonNetwork.otherPlayers)
        {
            if (player.customProperties.ContainsKey("Vote"))
            {
                if (player.customProperties["Vote"].ToString() == mapName)
                {
                    voteCount++;
                }
            }
        }

        voteCountText.text = voteCount.ToString();
    }


    public void VoteForThisMap()
    {
        var voteHashTable = new ExitGames.Client.Photon.Hashtable();
        voteHashTable.Add("Vote", mapName);
        // Setting Vote replaces any earlier vote, so each player counts toward at most one map.
        PhotonNetwork.player.SetCustomProperties(voteHashTable, null, false);
    }
}
