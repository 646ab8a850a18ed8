/*
 * Runs the in-match HUD. SetScreen turns panels on and off by screen number and by the room's
 * GameMode, TDM or DM. Tab switches between the scoreboard and the plain gameplay HUD, also
 * setting the pause flag and cursor lock. FeedScoreboard rebuilds the scoreboards from Photon
 * player custom properties and counts team sizes. Start fills the scoreboard and opens screen 1,
 * so a match begins on the scoreboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameInterface : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. A later instance replaces it.
    /// </summary>
    public static IngameInterface instance;
    public GameObject Menu, Scores, ScoresDM, Settings, TimeAndScoresTDM, TimeAndScoresDM, WinScreen;
	public ScoreBoard ScoreBoard;
    public ScoreboardDM DMBoard;
	public Text Time, TeamAScore, TeamBScore, TimeDM, BestPlayerScore;
    public Text QualityLevel;
	public Slider Sensitivity;
	public Text WinText;
	public AudioClip WinSound, LoseSound, DrawSound;

    void Awake()
    {
        instance = this;
        if (instance != null)
            Debug.Log("Initialized");
    }
	void Start()
	{
		FeedScoreboard();
		SetScreen(1);
	}
	/// <summary>
	/// The screen last passed to SetScreen. -1 means only the gameplay HUD is shown.
	/// </summary>
	int curScreen = -1;
    void Update()
    {
        // From any screen other than 1, such as the menu (0) or settings (2), Tab opens the
        // scoreboard. Only from screen 1 does it go back to -1.
        if (CFInput.GetKeyDown(KeyCode.Tab))
        {
			if(curScreen!=1)
			{
				FeedScoreboard();
				RoomMultiplayerMenu.instance.isPaused = true;
				SetScreen(1);
			}
			else
			{
				RoomMultiplayerMenu.instance.isPaused = false;
				GameResources.instance.CursorLocked = true;
				SetScreen(-1);
			}
        }
    }

    public void FeedScoreboard()
    {
        // Old rows are destroyed before refilling. Unity performs the actual removal at the end of
        // the frame.
        foreach (Transform t in ScoreBoard.TeamAContent)
        {
            Destroy(t.gameObject);
        }
		foreach (Transform t in ScoreBoard.TeamBContent)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in DMBoard.ScrollContent)
        {
            Destroy(t.gameObject);
        }

        // Spectators get no row. Any exception while reading a player's properties, such as a
        // missing or mistyped value, is swallowed, and that player gets no row.
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if ((string)PhotonNetwork.playerList[i].customProperties["TeamName"] != "Spectators")
            {
                try
                {
                    // If the game mode is neither TDM nor DM, no rows are added.
                    if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                    {
                        ScoreBoard.AddPlayerSlot(PhotonNetwork.playerList[i].customProperties["TeamName"].ToString(),
                          (int)PhotonNetwork.playerList[i].customProperties["level"],
                          PhotonNetwork.playerList[i].name,
                          PhotonNetwork.playerList[i].customProperties["Kills"].ToString(),
                          PhotonNetwork.playerList[i].customProperties["Deaths"].ToString(),
                          PhotonNetwork.playerList[i].customProperties["Ping"].ToString());
                    }
                    else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
                    {
                        DMBoard.AddPlayerSlot(PhotonNetwork.playerList[i].customProperties["TeamName"].ToString(),
                         (int)PhotonNetwork.playerList[i].customProperties["level"],
                         PhotonNetwork.playerList[i].name,
                         PhotonNetwork.playerList[i].customProperties["Kills"].ToString(),
                         PhotonNetwork.playerList[i].customProperties["Deaths"].ToString(),
                         PhotonNetwork.playerList[i].customProperties["Ping"].ToString());
                    }
                }
                catch
                {
                }
            }
        }

        // Counts the local player plus otherPlayers against the two team names. Spectators and any
        // other team name are counted in neither, so three players on team 1 show as "name: 3".
        int playersA = 0;
		int playersB = 0;
		if((string)PhotonNetwork.player.customProperties["TeamName"]!="Spectators")
		{
		if(	(string)PhotonNetwork.player.customProperties["TeamName"] == RoomMultiplayerMenu.instance.team_1.teamName)
			playersA++;
		else if(   (string)PhotonNetwork.player.customProperties["TeamName"] == RoomMultiplayerMenu.instance.team_2.teamName)
			playersB++;
		}
		foreach(PhotonPlayer p in PhotonNetwork.otherPlayers)
		{
			if((string)p.customProperties["TeamName"]!="Spectators")
			{
				if(	(string)p.customProperties["TeamName"] == RoomMultiplayerMenu.instance.team_1.teamName)
					playersA++;
				else if(   (string)p.customProperties["TeamName"] == RoomMultiplayerMenu.instance.team_2.teamName)
					playersB++;
			}
		}

		ScoreBoard.TeamAName.text = RoomMultiplayerMenu.instance.team_1.teamName + ": " + playersA.ToString();
        ScoreBoard.TeamBName.text = RoomMultiplayerMenu.instance.team_2.teamName + ": " + playersB.ToString();
    }

    /// <summary>
    /// Screens are -1 HUD, 0 menu, 1 scoreboard, 2 settings, 3 all hidden and 4 result. Only -1 and
    /// 0 set isPaused (false and true). Cursor lock is set only by -1 (locked) and by 0 and 1
    /// (unlocked).
    /// </summary>
    public void SetScreen(int i)
    {
		curScreen = i;
		switch(i)
		{
			case -1:
				Menu.SetActive(false);
				Settings.SetActive(false);
				// If the game mode is neither TDM nor DM, the scoreboard and timer panels keep
				// their previous state.
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(true);
					TimeAndScoresDM.SetActive(false);
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(true);
				} WinScreen.SetActive(false);
				RoomMultiplayerMenu.instance.isPaused = false;
				GameResources.instance.CursorLocked = true;
				break;
			case 0:
				GameResources.instance.CursorLocked = false;
				Menu.SetActive(true);
				Scores.SetActive(false);
				Settings.SetActive(false);
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				} WinScreen.SetActive(false);
				RoomMultiplayerMenu.instance.isPaused = true;
				break;
			case 1:
				Menu.SetActive(true);
				Scores.SetActive(true);
				Settings.SetActive(false);
				GameResources.instance.CursorLocked = false;
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(true);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(true);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				} WinScreen.SetActive(false);
				break;

			case 2:
				Menu.SetActive(false);
				Scores.SetActive(false);
				Settings.SetActive(true);
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				} WinScreen.SetActive(false);
				break;

			case 3:
				Menu.SetActive(false);
				Scores.SetActive(false);
				Settings.SetActive(false);
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
				} WinScreen.SetActive(false);
				break;

			case 4:
				Menu.SetActive(false);
				Scores.SetActive(false);
				Settings.SetActive(false);
				WinScreen.SetActive(true);
				if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
					// The team with the higher score wins. The text depends on whether the local
					// player's TeamName matches that team's name, and equal scores show "Draw!".
					if(RoomMultiplayerMenu.instance.team1Score>RoomMultiplayerMenu.instance.team2Score)
					{
						if(PhotonNetwork.player.customProperties["TeamName"].ToString()==RoomMultiplayerMenu.instance.team_1.teamName)
						{
							WinText.text = "Your Team Won!";
						}
						else
						{
							WinText.text = "Your Team Lost";
						}
					}
					else if(RoomMultiplayerMenu.instance.team2Score>RoomMultiplayerMenu.instance.team1Score)
					{
						if(PhotonNetwork.player.customProperties["TeamName"].ToString()==RoomMultiplayerMenu.instance.team_2.teamName)
						{
							WinText.text = "Your Team Won!";
						}
						else
						{
							WinText.text = "Your Team Lost";
						}
					}
					else
					{
						WinText.text = "Draw!";
					}
				}
				else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
				{
					Scores.SetActive(false);
					ScoresDM.SetActive(false);
					TimeAndScoresTDM.SetActive(false);
					TimeAndScoresDM.SetActive(false);
					// In DM, the result names leadingPlayer from RoomMultiplayerMenu.
					WinText.text =  RoomMultiplayerMenu.instance.leadingPlayer + " won!";
				}
				break;
		}
    }
}
