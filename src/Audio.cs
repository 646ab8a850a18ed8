using UnityEngine;

public class Audio : MonoBehaviour
{
    public static Audio instance;

    void Awake()
    {
        instance = this;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position, volume);
    }
}
