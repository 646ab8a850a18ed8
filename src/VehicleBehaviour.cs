/*
 * Runs a networked ground vehicle. The owning client reads input, aims the turret along the
 * camera's raycast, switches weapons with number keys and fires. Every other client freezes
 * physics and eases toward the pose, wheel rotations, weapon and firing state received through
 * OnPhotonSerializeView. EnterVehicle and ExitVehicle move this client's shared camera, ammo
 * display, cursor and sensitivity singletons between vehicle and on-foot mode and relayer the
 * model. The send and receive halves of the serializer must keep the same field order and count,
 * because values are read back by position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehicleBehaviour : Photon.MonoBehaviour
{

    Rigidbody r;
    RCCCarControllerV2 controller;
    [HideInInspector]
    public VehicleSpawn origin;

    /// <summary>
    /// Set by EnterVehicle and ExitVehicle on the owner and overwritten by every received packet
    /// elsewhere; it gates input, the interpolation style, firing replay and the crosshair.
    /// </summary>
    public bool IsBeingDriven;

    public Transform turret;

    public VehicleWeaponSet CurWeapon;

    [HideInInspector]
    public GameObject PlayerInside;

    public string teamName;

    public VehicleKind kind;

    /// <summary>
    /// CanShoot is true only while the camera ray hits something this frame, because shots need
    /// lastHitPoint as a target.
    /// </summary>
    bool CanShoot;
    /// <summary>
    /// timer accumulates frame time while firing and resets to zero after each shot, so it paces
    /// shots by the weapon's Cooldown.
    /// </summary>
    float timer;
    /// <summary>
    /// EnterVehicle zeroes EnterTimer, and the exit key is ignored until it reaches 0.5 s.
    /// </summary>
    float EnterTimer;

    /// <summary>
    /// Aim point for local projectiles: the camera hit lowered by one unit.
    /// </summary>
    Vector3 lastHitPoint;

    /// <summary>
    /// Latest pose sent by the owner; Remote eases the object toward these values.
    /// </summary>
    Vector3 remotePos;
    Vector3 remoteVel;
    Quaternion remoteRot;

    Quaternion turretRot;

    /// <summary>
    /// Wheel rotations in the order front-left, front-right, rear-left, rear-right. Awake fills
    /// exactly four entries so that indexing and both serializer loops find all four.
    /// </summary>
    List<Quaternion> WheelQuaternions = new List<Quaternion>();

    public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();

    /// <summary>
    /// Sent to other clients so they replay firing; set true only for weapons whose projectiles are
    /// spawned locally.
    /// </summary>
    bool IsShooting;

    /// <summary>
    /// Index into Weapons that is sent over the network; Remote rebuilds CurWeapon from it.
    /// </summary>
    int CurrentWeapon;

    public Renderer ModelRenderer;

    //Audio
    public float MaxAudioVolume = 0.5f;
    void Awake()
    {
        r = GetComponent<Rigidbody>();
        controller = GetComponent<RCCCarControllerV2>();
        for (int i = 0; i < 4; i++)
        {
            WheelQuaternions.Add(Quaternion.identity);
        }
    }

    void Start()
    {
        // Throws if Weapons is empty, since index 0 must exist; the kind also gets this object as
        // its actor.
        CurWeapon = Weapons[0];
        kind.actor = this.gameObject;
    }
    public Texture2D CrossHair;

    // Update is called once per frame
    void Update()
    {
        // Only the owner simulates and reads input; every other client replays the synced state.
        if (photonView.isMine)
            Local();
        else
            Remote();
    }

    void FixedUpdate()
    {

        // Walks the children of the controller's audio holder and caps each AudioSource at
        // MaxAudioVolume on every physics step, so a 0.8 volume becomes 0.5 with the default.
        foreach (Transform t in controller.allAudioSources.transform /*all AudioSources */)
        {
            t.GetComponent<AudioSource>().volume = Mathf.Clamp(t.GetComponent<AudioSource>().volume, 0, MaxAudioVolume);
        }
    }

    public void Local()
    {
        // Undoes the FreezeAll that Remote sets, so physics runs while ownership is local.
        r.constraints = RigidbodyConstraints.None;
        // An empty vehicle owned here only has its engine stopped, with no aiming or firing.
        if (!IsBeingDriven)
        {
            controller.engineRunning = false;
            return;
        }
        EnterTimer += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.E) && EnterTimer >= 0.5f)
        {
            ExitVehicle();


        }
        RaycastHit hit;

        // A miss along the camera's forward ray disables firing for this frame.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, Mathf.Infinity))
        {
            // A hit at (10, 2, 5) gives an aim point of (10, 1, 5).
            lastHitPoint = hit.point - Vector3.up * 1f;


            CanShoot = true;
        }
        else
        {
            CanShoot = false;
        }

        // The turret takes the camera's yaw and roll but keeps zero pitch.
        turret.rotation = Quaternion.Euler(new Vector3(0, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z));

        // Snapshots the wheel rotations so OnPhotonSerializeView can send them.
        WheelQuaternions[0] = controller.FrontLeftWheelTransform.rotation;
        WheelQuaternions[1] = controller.FrontRightWheelTransform.rotation;
        WheelQuaternions[2] = controller.RearLeftWheelTransform.rotation;
        WheelQuaternions[3] = controller.RearRightWheelTransform.rotation;

        for (int i = 0; i < Weapons.Count; i++)
        {
            // Keys 1 to 9 select indices 0 to 8, so weapons past index 8 cannot be picked by key.
            // Choosing the current weapon again changes nothing.
            if (i < 9 && Input.GetKeyDown((i + 1).ToString()))
            {
                if (Weapons[i] != null && CurrentWeapon != i)
                {
                    CurWeapon = Weapons[i];
                    CurrentWeapon = i;
                }
            }

        }

        // While the button is held, timer grows by deltaTime. With a Cooldown of 0.2 at 60 fps, a
        // shot fires on about the twelfth frame. Releasing the button keeps the leftover time in
        // timer.
        if (CanShoot && Input.GetMouseButton(0))
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)
            {

                // Locally spawned projectiles exist only on this client, so IsShooting tells
                // others to spawn their own copies. Networked projectiles already reach every
                // client, so IsShooting stays false for them.
                if (!CurWeapon.InstantiateOverNetwork)
                {
                    IsShooting = true;
                    StartCoroutine(AnimateMuzzleFlash());
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {

                        // Each shoot position fires its own projectile, aimed from that position
                        // at lastHitPoint.
                        GameObject instantiatedObject = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastHitPoint - CurWeapon.ShootPos[i].position));
              
                        Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                        if (instantiatedObject.GetComponent<Bullet>() != null)
                        {
                            // Only the shooter's copy gets doDamage; the copies replayed in Remote
                            // are left as spawned.
                            instantiatedObject.GetComponent<Bullet>().doDamage = true;
                        }

                    }
                }
                else
                {
                    IsShooting = false;
                    StartCoroutine(AnimateMuzzleFlash());
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {


                        // PUN spawns the prefab by its name from a Resources folder, in group 0.
                        GameObject instantiatedObject = PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastHitPoint - CurWeapon.ShootPos[i].position), 0);
                        if (instantiatedObject.GetComponent<Bullet>() != null)
                        {
                            instantiatedObject.GetComponent<Bullet>().doDamage = true;
                        }

                    }
                }


                timer = 0;

            }
        }
        else
        {
            IsShooting = false;
        }

    }

    public void Remote()
    {

        // Freezing the body keeps local physics from fighting the received pose.
        r.constraints = RigidbodyConstraints.FreezeAll;

        // Safe to index, because the receiver accepts only CurrentWeapon values inside Weapons.
        CurWeapon = Weapons[CurrentWeapon];

        // Each frame the object moves 5 × deltaTime of the remaining gap, about 8% at 60 fps. A
        // parked vehicle also copies the velocity and eases rotation only when x, y and z are not
        // NaN.
        if (IsBeingDriven)
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);
            turret.rotation = Quaternion.Lerp(turret.rotation, turretRot, 5f * Time.deltaTime);

        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            r.velocity = remoteVel;
            if (!float.IsNaN(this.transform.rotation.x))
            {
                if (!float.IsNaN(this.transform.rotation.y))
                {
                    if (!float.IsNaN(this.transform.rotation.z))
                    {
                        transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);
                    }
                }
            }
        }

        // Wheels snap straight to the received rotations instead of easing.
        controller.FrontLeftWheelTransform.rotation = WheelQuaternions[0];
        controller.FrontRightWheelTransform.rotation = WheelQuaternions[1];
        controller.RearLeftWheelTransform.rotation = WheelQuaternions[2];
        controller.RearRightWheelTransform.rotation = WheelQuaternions[3];

        // Replays firing at the owner's cooldown using the shoot positions' own rotations, because
        // the owner's aim point is not synced.
        if (IsShooting)
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)
            {


                if (!CurWeapon.InstantiateOverNetwork)
                {
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {

                        Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, CurWeapon.ShootPos[i].rotation);

                        Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                    }
                }


                StartCoroutine(AnimateMuzzleFlash());
                timer = 0;

            }
        }


    }

    /// <summary>
    /// Puts this client into vehicle mode: chase camera, locked cursor, vehicle ammo display, zero
    /// sensitivity and the 0.5 s exit lockout. It then moves the model to layer 2, Unity's Ignore
    /// Raycast layer, so the aiming ray passes through the vehicle.
    /// </summary>
    public void EnterVehicle()
    {
        VehicleDetector.instance.CurrentVehicle = this.transform;
        VehicleDetector.instance.mode = CameraMode.VehicleChase;
        IsBeingDriven = true;
        GameResources.instance.CursorLocked = true;
        AmmoDisplay.instance.CurrentVehicle = this.gameObject;
        AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
        EnterTimer = 0;
        Settings.instance.Sensitivity = 0;
        SetLayerRecursively(transform, 2);
        // Adds the kind only when no entry with the same name exists, so names stay unique in
        // ActiveVehicles.
        if (RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == kind.name) == null)
            RoomMultiplayerMenu.instance.ActiveVehicles.Add(kind);

        // Buffered, so players who join later also run NetStartEngine.
        photonView.RPC("NetStartEngine",PhotonTargets.AllBuffered);
    }

    [PunRPC]
    public void NetStartEngine()
    {
        controller.engineRunning = true;
        // The coroutine runs on the controller, so its lifetime is tied to that component.
        controller.StartCoroutine(controller.StartEngine());
    }

    /// <summary>
    /// Sets the layer on the whole hierarchy, depth first.
    /// </summary>
    void SetLayerRecursively(Transform origin, int layer)
    {
        origin.gameObject.layer = layer;

        foreach (Transform T in origin)
        {
            SetLayerRecursively(T, layer);
        }
    }

    /// <summary>
    /// On the owner, returns the player to foot: it resets the transition timer, re-enables the
    /// character controller and mouse look, and restores cursor, HUD, sensitivity, layer 0 and a
    /// stopped engine. Other clients, including those reached by VehicleDamage's RPC, only reset
    /// the layer.
    /// </summary>
    public void ExitVehicle()
    {


        if (photonView.isMine)
        {
        
            VehicleDetector.instance.GetComponentInParent<PlayerNetworkController>().vehicleTransitionTimer = 0;
            VehicleDetector.instance.mode = CameraMode.Player;
            VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;
            // The player lands five units on the vehicle's left; a vehicle at the origin facing +z
            // puts them at (-5, 0, 0).
            VehicleDetector.instance.controller.gameObject.transform.position = this.transform.position - transform.right * 5f;
            VehicleDetector.instance.controller.enabled = true;
            VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;
            VehicleDetector.instance.GetComponent<FPSMouseLook>().enabled = true;
            IsBeingDriven = false;
            // The same spot is broadcast through a buffered RPC, so every client and any later
            // joiner sees the player there.
            VehicleDetector.instance.transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition", PhotonTargets.AllBuffered, transform.position - transform.right*5);
            
            GameResources.instance.CursorLocked = true;
            AmmoDisplay.instance.CurrentVehicle = null;
            AmmoDisplay.instance.mode = AmmoDisplayMode.Player;
            Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            SetLayerRecursively(transform, 0);
            controller.engineRunning = false;
            IsShooting = false;



            // Cleared last; this also stops OnGUI from drawing the crosshair.
            VehicleDetector.instance.CurrentVehicle = null;
        }
        else
        {
            SetLayerRecursively(transform, 0);
        }


    }


    void OnGUI()
    {
        if (photonView.isMine)
        {
            if (IsBeingDriven && VehicleDetector.instance.CurrentVehicle != null)
            {
                if (CrossHair == null)
                {
                    // Without a texture, a 1×1 box marks the screen center.
                    GUI.Box(new Rect(Screen.width / 2, Screen.height / 2, 1, 1), string.Empty);
                }
                else
                {
                    // At 1920×1080 with a 32-pixel texture, x = 974.6 − 16 = 958.6 and y = 514.3 +
                    // 16 = 530.3.
                    GUI.DrawTexture(new Rect((Screen.width / 1.97f) - CrossHair.width / 2, (Screen.height / 2.10f) + CrossHair.height / 2, CrossHair.width, CrossHair.height), CrossHair);
                }
            }
        }
    }

    IEnumerator AnimateMuzzleFlash()
    {
        // A weapon with no flashes makes the coroutine end at once; otherwise all flashes show for
        // 0.1 s.
        if (CurWeapon.MuzzleFlashes.Length > 0)
        {
            for (int i = 0; i < CurWeapon.MuzzleFlashes.Length; i++)
            {
                CurWeapon.MuzzleFlashes[i].SetActive(true);
            }
            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < CurWeapon.MuzzleFlashes.Length; i++)
            {
                CurWeapon.MuzzleFlashes[i].SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Writes 13 values in this order: driven flag, position, velocity, rotation, turret rotation,
    /// four wheels, shooting flag, weapon index, engine state and team name. The reader must
    /// consume them in the same order.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(IsBeingDriven);
            stream.SendNext(transform.position);
            stream.SendNext(r.velocity);
            stream.SendNext(transform.rotation);
            stream.SendNext(turret.transform.rotation);
            for (int i = 0; i < WheelQuaternions.Count; i++)
            {
                stream.SendNext(WheelQuaternions[i]);
            }
            stream.SendNext(IsShooting);
            stream.SendNext(CurrentWeapon);
            stream.SendNext(controller.engineRunning);
            stream.SendNext(teamName);

        }
        else
        {
            IsBeingDriven = (bool)stream.ReceiveNext();
            remotePos = (Vector3)stream.ReceiveNext();
            remoteVel = (Vector3)stream.ReceiveNext();
            remoteRot = (Quaternion)stream.ReceiveNext();
            turretRot = (Quaternion)stream.ReceiveNext();
            for (int i=0;i<WheelQuaternions.Count;i++)
            {
                WheelQuaternions[i] = (Quaternion)stream.ReceiveNext();
            }
            IsShooting = (bool)stream.ReceiveNext();
            int receivedWeapon = (int)stream.ReceiveNext();
            // An out-of-range index is ignored and the previous weapon is kept, so
            // Weapons[CurrentWeapon] in Remote stays valid.
            if (receivedWeapon >= 0 && receivedWeapon < Weapons.Count)
            {
                CurrentWeapon = receivedWeapon;
            }
            // Non-owners take the engine state from the stream every packet.
            controller.engineRunning = (bool)stream.ReceiveNext();
            teamName = (string)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Only the driving owner deals ram damage, and only to players whose TeamName property differs
    /// from its own. Damage is 25 per unit of speed, so 8 m/s gives 200.
    /// </summary>
    public void OnCollisionEnter(Collision c)
    {

        if (IsBeingDriven && photonView.isMine)
        {
            if (c.gameObject.GetComponentInParent<PlayerNetworkController>() != null)
            {
                if ((string)PhotonNetwork.player.customProperties["TeamName"] != (string)c.gameObject.GetComponentInParent<PlayerNetworkController>().photonView.owner.customProperties["TeamName"])
                {

                    c.gameObject.GetComponentInParent<PlayerDamage>().TotalDamage(25f * r.velocity.magnitude, PhotonNetwork.player);
                }
            }
        }
    }

}

/// <summary>
/// Serializable pairing of a wheel collider, its visual model and a traction flag.
/// </summary>
[System.Serializable]
public class Wheel
{
    public WheelCollider collider;
    public GameObject Model;

    public bool HasTraction;
}

/// <summary>
/// The name identifies this vehicle in the room's ActiveVehicles list; Start sets actor to the
/// vehicle's object.
/// </summary>
[System.Serializable]
public class VehicleKind
{
    public string name;
    public GameObject actor;
}
