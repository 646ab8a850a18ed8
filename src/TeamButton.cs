/*
 * Switches among three character panels, showing one and hiding the other two. The most recently
 * awakened component is exposed through a static instance.
 */
using UnityEngine;

//Used to manage the characters of the player.
public class TeamButton : MonoBehaviour
{
    public static TeamButton instance;

    public GameObject CharacterA;
    public GameObject CharacterB;
    public GameObject CharacterZ;

    int curScreen = 0;
    private float ServerListTimer;

    void Awake()
    {
        // Each Awake overwrites instance, so with several copies the last one to wake wins.
        instance = this;
    }

    //Shows one screen, and hides every other screen.
    public void SetScreen(int i)
    {
        curScreen = i;

        // Values other than 1, 2 or 3 still update curScreen but change no panel.
        switch (i)
        {
            case 1:
                CharacterA.SetActive(true);
                CharacterB.SetActive(false);
                CharacterZ.SetActive(false);
                break;
            case 2:
                CharacterA.SetActive(false);
                CharacterB.SetActive(true);
                CharacterZ.SetActive(false);
                break;
            case 3:
                CharacterA.SetActive(false);
                CharacterB.SetActive(false);
                CharacterZ.SetActive(true);
                break;
        }
    }

}
