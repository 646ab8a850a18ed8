using UnityEngine;

public class Settings : MonoBehaviour
{
    public static Settings instance;

    /// <summary>Mouse sensitivity in use; vehicles set it to 0 while driven.</summary>
    public float Sensitivity = 1f;
    /// <summary>The player's own sensitivity, restored on leaving a vehicle.</summary>
    public float OriginalSensitivity;

    void Awake()
    {
        instance = this;
        OriginalSensitivity = Sensitivity;
    }
}
