/*
 * Runs one networked helicopter. Each frame, Update sends control to Local on the owning client
 * and to Remote on every other client. While the helicopter is driven, Local reads input: E exits
 * after a half-second grace, keys 1–9 pick a weapon, and the left mouse button fires toward what
 * the camera ray hits. OnPhotonSerializeView streams the driven flag, pose, velocity, firing flag,
 * weapon index, aim point, rotor speeds and team to the other clients. Remote eases toward that
 * pose and replays local-only projectiles on the same cooldown. EnterVehicle and ExitVehicle
 * switch the camera, HUD, cursor and sensitivity singletons between player and vehicle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelicopterBehaviour: Photon.MonoBehaviour
{
	/// <summary>
	/// Cached in Awake. Its constraints are rewritten every frame by either Local or Remote.
	/// </summary>
	private Rigidbody r;
	private HelicopterController controller;

	[HideInInspector]
	public VehicleSpawn origin;
    public bool IsBeingDriven;

	/// <summary>
	/// Seconds gathered toward CurWeapon.Cooldown. Both owner and remote reset it to 0 after each
	/// volley.
	/// </summary>
	private float timer;
	/// <summary>
	/// Seconds since EnterVehicle zeroed it. E only exits once this reaches 0.5.
	/// </summary>
	private float EnterTimer;
	public Transform[] ShootingPoints;
    public GameObject Projectile;
    public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();
    public VehicleWeaponSet CurWeapon;
	public GameObject PlayerInside;
	public float ShootingCooldown = 1f;
	private float CreationTime;

	public AudioClip[] HitClips;

	public string teamName;

    public VehicleKind kind;

	/// <summary>
	/// On the owner this follows the mouse button. On remotes it comes from the stream and drives
	/// the replayed fire in Remote.
	/// </summary>
	bool IsShooting;

	/// <summary>
	/// Index into Weapons. It is serialized so Remote can resolve CurWeapon from it every frame.
	/// </summary>
	int CurrentWeapon;

	/// <summary>
	/// World point of the latest camera ray hit. Every projectile is rotated from its shoot
	/// position to face this point, and the point is streamed to remotes.
	/// </summary>
	Vector3 lastMousePos;
	public Renderer ModelRenderer;

	public Texture2D CrossHair;
	void Awake()
    {
        r = GetComponent<Rigidbody>();
		controller = GetComponent<HelicopterController>();
    }

	void Start()
    {
		// Needs at least one entry in Weapons, because an empty list throws here.
		CurWeapon = Weapons[0];
        kind.actor = this.gameObject;
    }

    void Update()
    {		
		CreationTime += Time.deltaTime;
		if(photonView.isMine)
		{			
			Local();
		}
		else
		{			
			Remote();
		}
    }

    public void Local()
    {
		// Cleared on every owner frame so physics can move the body. The not-driven branch below
		// may freeze it again.
		r.constraints = RigidbodyConstraints.None;
        if (IsBeingDriven)
        {
			r.constraints = RigidbodyConstraints.None;
			EnterTimer += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.E)){

					if(EnterTimer>=0.5f)
					{
                        ExitVehicle();
					}
			
            }
			// Keys "1" to "9" map to indices 0 to 8. For example, pressing 3 selects Weapons[2],
			// but only if it is not already current and is not null. Entries past index 8 can
			// never be picked by key.
			for (int i = 0; i < Weapons.Count; i++)
            {
				if (i < 9 && Input.GetKeyDown((i + 1).ToString()))
                {
					if (CurrentWeapon != i)
						if (Weapons[i] != null)
                    {
                        CurWeapon = Weapons[i];
                        CurrentWeapon = i;
                    }
                }
            }
			if (Input.GetMouseButton(0))
            {
                IsShooting = true;
				RaycastHit hit;
				// The ray starts at the main camera, points forward and has unlimited range. On a
				// miss, lastMousePos keeps the point from the last hit.
				if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, Mathf.Infinity))
					lastMousePos = hit.point;

				timer += Time.deltaTime;
                // Time only builds up while the button is held, and nothing resets it on release,
                // so part of a cooldown carries over to the next press. For example, with Cooldown
                // 0.2 at 60 fps, a volley fires about every 12 held frames.
                if (timer >= CurWeapon.Cooldown)
                {
                    // Local-only projectiles are spawned separately on each client, and Remote
                    // replays them on the others. Network projectiles are created once through
                    // PhotonNetwork.Instantiate, which spawns them for all clients.
                    if (!CurWeapon.InstantiateOverNetwork)
                    {
                        IsShooting = true;
                        StartCoroutine(AnimateMuzzleFlash());
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
							GameObject g = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
							Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                            if (g.GetComponent<Bullet>() != null)
                            {
                                // Only the owner's copies get doDamage set. The copies Remote
                                // spawns keep their prefab default.
                                g.GetComponent<Bullet>().doDamage = true;
                            }
                        }
                    }
                    else
                    {
                        IsShooting = false;
                        StartCoroutine(AnimateMuzzleFlash());
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
                            // Photon spawns the projectile by the prefab's name in group 0, so the
                            // asset name is what gets sent.
                            GameObject g = PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position), 0);
                            if (g.GetComponent<Bullet>() != null)
                            {
                                g.GetComponent<Bullet>().doDamage = true;
                            }
                        }
                    }
                    timer = 0f;
                }
            }
            else
                IsShooting = false;
        }
        else
        {
			// The engine sound stops whenever nobody is driving on the owning client.
			GetComponent<AudioSource>().Stop();
			// When parked on the ground, the body is frozen in place. Off the ground it is left
			// free to fall.
			if(IsOnGround())
			{
				r.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			}
			else
			{
				r.constraints = RigidbodyConstraints.None;
			}
                
        }
    }
    /// <summary>
    /// Casts a ray 0.5 units straight down from 0.25 units along local up from the pivot. When
    /// upright, this finds any collider within 0.25 units below the pivot.
    /// </summary>
    bool IsOnGround()
	{
		RaycastHit hit;
		if(Physics.Raycast(transform.position+transform.up*0.25f, Vector3.down,out hit, 0.5f))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Draws the same segment IsOnGround tests, in cyan in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position+transform.up*0.25f,transform.position+transform.up*0.25f+Vector3.down*0.5f);
	}
    public void Remote()
    {
		// Remote copies stay frozen so their own physics does not pull against the streamed pose.
		// They are moved by setting the transform directly.
		r.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        // An index received from the stream that falls outside Weapons throws here.
        CurWeapon = Weapons[CurrentWeapon];
        if (IsBeingDriven)
        {
            if (!GetComponent<AudioSource>().isPlaying)
                GetComponent<AudioSource>().Play();
            // The blend factor is 5 × deltaTime. At 60 fps that is about 0.083, so each frame
            // closes roughly 8% of the remaining gap to the streamed pose.
            transform.position = Vector3.Lerp(transform.position, remotePos, 5 * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5 * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 5 * Time.deltaTime);
            // Only when nobody drives is the streamed velocity also copied onto the body.
            r.velocity = remoteVel;
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5 * Time.deltaTime);
        }
        if (IsShooting)
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)
            {
                // Only local-only weapons are replayed here, since network projectiles already
                // arrive from the owner. The muzzle flash plays for both kinds.
                if (!CurWeapon.InstantiateOverNetwork)
                {
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {
                        Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
						Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                       
                    }
                }
                StartCoroutine(AnimateMuzzleFlash());
                timer = 0f;
            }
        }
    }
    /// <summary>
    /// Points the camera and ammo HUD singletons at this helicopter, locks the cursor, zeroes look
    /// sensitivity and resets the exit grace timer. It also adds kind to ActiveVehicles once per
    /// name and starts the engine sound at pitch 0.
    /// </summary>
    public void EnterVehicle()
    {
        VehicleDetector.instance.CurrentVehicle = this.transform;
		VehicleDetector.instance.mode = CameraMode.HelicopterChase;
        IsBeingDriven = true;
        AmmoDisplay.instance.CurrentVehicle = this.gameObject;
        AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
        EnterTimer = 0;
        GameResources.instance.CursorLocked = true;
        Settings.instance.Sensitivity = 0f;
		// Layer 2 is Unity's built-in Ignore Raycast layer, so the aiming ray in Local passes
		// through this helicopter. ExitVehicle puts it back on layer 0.
		gameObject.layer = 2;
		if (RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == kind.name) == null)
			RoomMultiplayerMenu.instance.ActiveVehicles.Add(kind);
		GetComponent<AudioSource>().Play();
		GetComponent<AudioSource>().pitch = 0f;
    }
    /// <summary>
    /// Only the owner restores player control, camera, HUD and sensitivity. Other clients just
    /// return the helicopter to layer 0.
    /// </summary>
    public void ExitVehicle()
    {
		if(photonView.isMine)
		{	
			GameResources.instance.CursorLocked = true;
			VehicleDetector.instance.GetComponentInParent<PlayerNetworkController>().vehicleTransitionTimer = 0;
			VehicleDetector.instance.mode = CameraMode.Player;
			VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;
			// Places the player 2 units up and 5 units to the helicopter's left.
			VehicleDetector.instance.controller.gameObject.transform.position = transform.position + Vector3.up * 2 - transform.right * 5;
			VehicleDetector.instance.controller.enabled = true;
			VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;
			VehicleDetector.instance.GetComponent<FPSMouseLook>().enabled = true;
			IsBeingDriven = false;

			// AllBuffered makes Photon also deliver this teleport to clients that join later.
			VehicleDetector.instance.transform.parent.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition",PhotonTargets.AllBuffered,transform.position + Vector3.up * 2 - transform.right * 5);

			GameResources.instance.CursorLocked = true;
			AmmoDisplay.instance.CurrentVehicle = null;
			AmmoDisplay.instance.mode = AmmoDisplayMode.Player;
			Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
			gameObject.layer = 0;
			// Zeroes the controller's engine force so the helicopter stops applying thrust once
			// left.
			controller.EngineForce = 0;
			IsShooting = false;
			VehicleDetector.instance.CurrentVehicle = null;
		}
		else
		{
			this.gameObject.layer = 0;
		}
    }

	void OnGUI()
    {
        // Only the owner sees the crosshair, and only while driving with the detector still
        // pointing at a vehicle.
        if (photonView.isMine && IsBeingDriven && VehicleDetector.instance.CurrentVehicle != null)
        {
            // With no texture assigned, a 1×1 box is drawn at the screen centre instead.
            if (CrossHair == null)
                GUI.Box(new Rect(Screen.width / 2, Screen.height / 2, 1, 1), string.Empty);

            else
                GUI.DrawTexture(new Rect(Screen.width / 2 - CrossHair.width / 2, Screen.height / 2 - CrossHair.height / 2, CrossHair.width, CrossHair.height), CrossHair);
        }

    }

    /// <summary>
    /// Turns on every muzzle flash of CurWeapon for 0.1 seconds, then turns them off. It does
    /// nothing if the weapon has no flashes.
    /// </summary>
    IEnumerator AnimateMuzzleFlash()
    {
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
    Vector3 remotePos, remoteVel;
    Quaternion remoteRot;
    /// <summary>
    /// The ten values are written and read in the same order with matching types. Reordering either
    /// side would misread every value after the change.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(IsBeingDriven);
            stream.SendNext(transform.position);
            stream.SendNext(r.velocity);
            stream.SendNext(transform.rotation);
            stream.SendNext(IsShooting);
            stream.SendNext(CurrentWeapon);
            stream.SendNext(lastMousePos);
			stream.SendNext(controller.MainRotorController.RotarSpeed);
			stream.SendNext(controller.SubRotorController.RotarSpeed);
			stream.SendNext(teamName);
        }
        else
        {
            IsBeingDriven = (bool)stream.ReceiveNext();
            remotePos = (Vector3)stream.ReceiveNext();
            remoteVel = (Vector3)stream.ReceiveNext();
            remoteRot = (Quaternion)stream.ReceiveNext();
            IsShooting = (bool)stream.ReceiveNext();
            CurrentWeapon = (int)stream.ReceiveNext();
            lastMousePos = (Vector3)stream.ReceiveNext();
			controller.MainRotorController.RotarSpeed = (float)stream.ReceiveNext();
			controller.SubRotorController.RotarSpeed = (float)stream.ReceiveNext();
			teamName = (string)stream.ReceiveNext();
        }
    }

	/// <summary>
	/// Every client plays a hit sound at the first contact point. Damage is applied only by the
	/// owner while driven, and only to a player on a different team. It equals 25 × speed, so
	/// hitting at 4 m/s deals 100.
	/// </summary>
	public void OnCollisionEnter(Collision c)
	{
		// HitClips must be non-empty. The integer Random.Range excludes its upper bound, so any
		// valid index can be picked.
		Audio.instance.PlaySound(HitClips[Random.Range(0,HitClips.Length)],1,c.contacts[0].point);
		if(IsBeingDriven)
		{
			if(photonView.isMine)
			{
				if(c.gameObject.GetComponentInParent<PlayerNetworkController>()!=null)
				{
					if((string)PhotonNetwork.player.customProperties["TeamName"]!=
					   (string)c.gameObject.GetComponentInParent<PlayerNetworkController>().photonView.owner.customProperties["TeamName"])
					{
						c.gameObject.GetComponentInParent<PlayerDamage>().TotalDamage(25 * r.velocity.magnitude, PhotonNetwork.player);
					}
				}
            }
        }
    }
}
