using UnityEngine;

/// <summary>
/// The networked player: seats him on a vehicle and back on foot on every client.
/// </summary>
public class PlayerNetworkController : Photon.MonoBehaviour
{
    public float vehicleTransitionTimer;
    /// <summary>The player's visible model, hidden while he sits in a vehicle.</summary>
    public GameObject Body;

    [PunRPC]
    public void SetOnVehicle(int vehicleViewId)
    {
        Body.SetActive(false);
        PlayerSync.AddToList(photonView.viewID, vehicleViewId);
    }

    [PunRPC]
    public void TeleportPosition(Vector3 position)
    {
        transform.position = position;
        Body.SetActive(true);
        PlayerSync.RemoveToList(photonView.viewID);
    }

    [PunRPC]
    public void HideBody()
    {
        Body.SetActive(false);
    }
}
