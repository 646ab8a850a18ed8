/*
 * Tracks a vehicle's health and sends damage through buffered RPCs, so every client, late joiners
 * included, subtracts the same amounts. When the hit that crosses zero arrives, each client
 * notifies the spawner, kills and ejects the driver and drops the kind from the room's active
 * list. Only the owner spawns the wreck and destroys the object over the network. The class also
 * fades a full-screen overlay for the owner and a hit marker for others. It stays in the handler's
 * Vehicles list from Start until OnDestroy.
 */
using UnityEngine;

public class VehicleDamage : Photon.MonoBehaviour
{
    public GameObject VehicleDeadRagdoll; //Spawned when the vehicle is destroyed over network

    bool FinalDamageCalledAlready = false; //This boolean is to ensure that the vehicle cannot be destroyed multiple times for the owner locally

    public GUISkin guiSKin;
    public Texture2D bloodyScreen;
    public Texture2D hitMarkTexture;
    private float fadeValue;
    private float fadeValueB;
    public float Health = 100;
    private void Start()
    {
        VehicleHandler.instance.Vehicles.Add(this);   
    }

    public void ApplyDamage(float damage)
    {
        // Buffered to all, so the sender also runs GetVehicleDamage and players who join later
        // replay the damage.
        photonView.RPC("GetVehicleDamage", PhotonTargets.AllBuffered, damage);
    }

    public void ApplyDamage(float damage, PhotonPlayer damager)
    {
        fadeValue = 2f; //Hit marker for the damager, drawn where he does not own the vehicle
        photonView.RPC("GetVehicleDamage", PhotonTargets.AllBuffered, damage, damager);
    }

    [PunRPC]
    public void GetVehicleDamage(float damage)
    {
        // Either component may be missing, and each block below skips the absent one.
        VehicleBehaviour v = GetComponent<VehicleBehaviour>();
        HelicopterBehaviour h = GetComponent<HelicopterBehaviour>();

        Health -= damage;

        if (v != null)
        {
            if(v.photonView.isMine){
                if(v.IsBeingDriven){
                    // Only the owner's driver gets the overlay. At 60 fps, a value of 2 decays to
                    // about 1 in roughly 0.34 s.
                    fadeValueB = 2f;
                }
            }
        }

        if (h != null)
        {
            if(h.photonView.isMine){
                if(h.IsBeingDriven){
                    fadeValueB = 2f;
                }
            }
        }

        // With 30 health and 50 damage, Health becomes −20 and −20 + 50 = 30 > 0, so this hit
        // triggers. A later 50 gives −70 + 50 = −20 and is skipped.
        if (Health <= 0 && Health + damage > 0) //Only the hit that takes the health to zero, not later ones before the destroy arrives
        {
            if (v != null)
            {
                if (v.origin != null) //Not dedicated to a vehicle spawn script
                {
                    v.origin.NotifyVehicleDestroyed();
                }

                if (v.PlayerInside != null && v.IsBeingDriven)
                {
                    // The driver is killed with 10000 damage and no ragdoll, then ejected, and
                    // HideBody runs on all clients.
                    v.PlayerInside.GetComponent<PlayerDamage>().TotalDamageWithoutRagdoll(10000);
                    v.ExitVehicle();
                    v.PlayerInside.GetComponent<PlayerNetworkController>().photonView.RPC("HideBody", PhotonTargets.All);
                }
                // Runs on every client, so each client's ActiveVehicles list drops the name.
                RoomMultiplayerMenu.instance.RemoveActiveVehicle(v.kind.name);
            }

            if (h != null)
            {
                if (h.origin != null) //Not dedicated to a vehicle spawn script
                {
                    h.origin.NotifyVehicleDestroyed();
                }

                if (h.PlayerInside != null && h.IsBeingDriven)
                {
                    h.PlayerInside.GetComponent<PlayerDamage>().TotalDamageWithoutRagdoll(10000);
                    h.ExitVehicle();
                    h.PlayerInside.GetComponent<PlayerNetworkController>().photonView.RPC("HideBody", PhotonTargets.All);
                }

                RoomMultiplayerMenu.instance.RemoveActiveVehicle(h.kind.name);
            }

            // Only the owner destroys the object, and the flag stops it from doing so twice. Other
            // clients wait for Photon's network destroy.
            if (!FinalDamageCalledAlready)
            {
                if(photonView.isMine){
                if (VehicleDeadRagdoll != null)
                {
                    // The wreck prefab is spawned by name at the vehicle's position with no
                    // rotation.
                    PhotonNetwork.Instantiate(VehicleDeadRagdoll.name, transform.position, Quaternion.identity, 0);
                }
                    FinalDamageCalledAlready = true;
                    PhotonNetwork.Destroy(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Follows the one-argument overload but credits the damager with the driver's death; here the
    /// driver is ejected before the spawner is notified.
    /// </summary>
    [PunRPC]
    public void GetVehicleDamage(float damage, PhotonPlayer damager)
    {
        Debug.Log("Calling second getvehicledamage function");

        VehicleBehaviour v = GetComponent<VehicleBehaviour>();
        HelicopterBehaviour h = GetComponent<HelicopterBehaviour>();

        Health -= damage;
        if (v != null)
        {
            if (v.photonView.isMine)
            {
                if (v.IsBeingDriven)
                {
                    fadeValueB = 2f;
                }
            }
        }

        if (h != null)
        {
            if (h.photonView.isMine)
            {
                if (h.IsBeingDriven)
                {
                    fadeValueB = 2f;
                }
            }
        }

        if (Health <= 0 && Health + damage > 0) //Only the hit that takes the health to zero, not later ones before the destroy arrives
        {
            if (v != null)
            {
                if (v.PlayerInside != null && v.IsBeingDriven)
                {
                    v.PlayerInside.GetComponent<PlayerDamage>().TotalDamageWithoutRagdoll(10000, damager);
                    v.ExitVehicle();
                    v.PlayerInside.GetComponent<PlayerNetworkController>().photonView.RPC("HideBody", PhotonTargets.All);
                }
                if (v.origin != null) //Not dedicated to a vehicle spawn script
                {
                    v.origin.NotifyVehicleDestroyed();
                }
                RoomMultiplayerMenu.instance.RemoveActiveVehicle(v.kind.name);
            }

            if (h != null)
            {
                if (h.PlayerInside != null && h.IsBeingDriven)
                {
                    h.PlayerInside.GetComponent<PlayerDamage>().TotalDamageWithoutRagdoll(10000, damager);
                    h.ExitVehicle();
                    h.PlayerInside.GetComponent<PlayerNetworkController>().photonView.RPC("HideBody", PhotonTargets.All);
                }
                if (h.origin != null) //Not dedicated to a vehicle spawn script
                {
                    h.origin.NotifyVehicleDestroyed();
                }
                RoomMultiplayerMenu.instance.RemoveActiveVehicle(h.kind.name);
            }


            if (!FinalDamageCalledAlready)
            {
                if (photonView.isMine)
                {
                    if (VehicleDeadRagdoll != null)
                    {
                        PhotonNetwork.Instantiate(VehicleDeadRagdoll.name, transform.position, Quaternion.identity, 0);
                    }
                    FinalDamageCalledAlready = true;
                    PhotonNetwork.Destroy(this.gameObject);
                }


            }
        }
    }

    //Hit Indicator

    void Update()
    {
        // Both alphas lose 2 × deltaTime of their remaining value each frame, so 2 becomes about
        // 1.93 after one 60 fps frame.
        fadeValue = Mathf.Lerp(fadeValue, 0, Time.deltaTime * 2);
        fadeValueB = Mathf.Lerp(fadeValueB, 0, Time.deltaTime * 2);
    }

    void OnGUI()
    {
        // fadeValue is set only on the client that called the two-argument ApplyDamage, so only
        // the damaging player sees the marker. The owner sees the overlay instead.
        if (photonView.isMine)
        {
            GUI.skin = guiSKin;

            GUI.color = new Color(1f, 1f, 1f, 0.9f);
            GUI.depth = 10;

            GUI.color = new Color(1f, 1f, 1f, fadeValueB); //For Vehicle
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bloodyScreen, ScaleMode.StretchToFill);
            // GUI.color is global GUI state, so it is reset after the overlay is drawn.
            GUI.color = new Color(1f, 1f, 1f, 0.9f);
        }
        else
        {
            GUI.color = new Color(1f, 1f, 1f, fadeValue);
            // The 26-pixel square is offset by 13 on each axis so it is centered on screen.
            GUI.DrawTexture(new Rect(Screen.width / 2 - 13, Screen.height / 2 - 13, 26f, 26f), hitMarkTexture);
        }
    }

    void OnDestroy()
    {
        // Pairs with the registration in Start.
        VehicleHandler.instance.Vehicles.Remove(this);
    }

}
