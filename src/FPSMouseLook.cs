using UnityEngine;

/// <summary>
/// Turns its transform by the mouse: yaw around the world's up, pitch around its own right.
/// </summary>
public class FPSMouseLook : MonoBehaviour
{
    void Update()
    {
        float s = Settings.instance.Sensitivity;
        transform.rotation = Quaternion.Euler(new Vector3(0, Input.GetAxis("Mouse X") * s, 0)) * transform.rotation * Quaternion.Euler(new Vector3(-Input.GetAxis("Mouse Y") * s, 0, 0));
    }
}
