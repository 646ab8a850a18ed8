using UnityEngine;

/// <summary>
/// Bobs its transform up and down while a movement axis is held, and settles back when none is.
/// </summary>
public class CameraBob : MonoBehaviour
{
    public float BobSpeed = 10f;
    public float BobAmount = 0.05f;

    Vector3 restPosition;
    float phase;

    void Awake()
    {
        restPosition = transform.localPosition;
    }

    void Update()
    {
        if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
        {
            phase += BobSpeed * Time.deltaTime;
        }
        else
        {
            phase = 0;
        }
        transform.localPosition = restPosition + Vector3.up * (Mathf.Sin(phase) * BobAmount);
    }
}
