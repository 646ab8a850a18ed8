/*
 * Drives one character slot in a selection list: it seeds a saved default choice per team,
 * refreshes its lock and icon every physics step, and stores the choice when clicked. The choice
 * is kept in PlayerPrefs under one key per team, holding the prefab name. Awake writes the default
 * only if that key is absent, FixedUpdate reads both keys to pick the icon, and Select writes the
 * key for this slot's team.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public GameObject characterPrefab;
    public int characterTeam;
    public bool isDefault;
    public int levelReq;
    public Sprite selected;
    public Sprite unselected;
    public Sprite locked;
    public Image Ico;
    public GameObject Lock;

    void Awake()
    {
        // Any team value other than 1 is treated as team 2.
        if (characterTeam == 1)
        {
            if (isDefault)
            {
                // The HasKey guard keeps an earlier player choice from being overwritten by the
                // default on every load.
                if (!PlayerPrefs.HasKey("Team1_SelectedCharacter"))
                {
                    PlayerPrefs.SetString("Team1_SelectedCharacter", characterPrefab.name);
                }
            }
        }
        else
        {
            if (isDefault)
            {
                if (!PlayerPrefs.HasKey("Team2_SelectedCharacter"))
                {
                    PlayerPrefs.SetString("Team2_SelectedCharacter", characterPrefab.name);
                }
            }
        }
    }

    void FixedUpdate()
    {
        // The slot is locked when the account level is below levelReq; with levelReq 5 and level 4
        // the lock shows and the icon sprite is left unchanged.
        if (levelReq > Authentication.instance.MyAccount.level)
        {
            Lock.SetActive(true);
        }
        else
        {
            Lock.SetActive(false);
            // This checks both team keys, so the slot shows as selected if its prefab name is
            // chosen for either team.
            if ((PlayerPrefs.GetString("Team1_SelectedCharacter") == characterPrefab.name) || (PlayerPrefs.GetString("Team2_SelectedCharacter") == characterPrefab.name))
            {
                Ico.sprite = selected;
            }
            else
            {
                Ico.sprite = unselected;
            }
        }
    }


    public void Select()
    {
        // An already selected slot returns early, so clicking it again writes nothing and shows no
        // feedback.
        if ((PlayerPrefs.GetString("Team1_SelectedCharacter") == characterPrefab.name) || (PlayerPrefs.GetString("Team2_SelectedCharacter") == characterPrefab.name)) { return; }

        if (levelReq <= Authentication.instance.MyAccount.level)
        {
            if (characterTeam == 1)
            {
                PlayerPrefs.SetString("Team1_SelectedCharacter", characterPrefab.name);
            }
            else
            {
                PlayerPrefs.SetString("Team2_SelectedCharacter", characterPrefab.name);
            }

            //Only show this modal if in game.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Main")
            {
                IngameFeedback.instance.ShowFeedback("Your changes will take effect after you respawn.", 1.0f);
            }
        }
        else
        {
            IngameFeedback.instance.ShowFeedback("Requirement:\nRank " + levelReq, 1.0f);
        }
    }
}
