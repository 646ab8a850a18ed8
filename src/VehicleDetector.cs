/*
 * Each frame, drives the player's camera and vehicle entry. In Player mode it casts a ray forward
 * from the camera, gates the hit object by any demo or rank requirement, and lets the player press
 * E to board an idle car or helicopter. Boarding disables the character controller and tells all
 * clients over a buffered RPC. In VehicleChase and HelicopterChase modes it turns off head bob and
 * the listed objects. It then places the camera behind the turret or the helicopter and turns it
 * with mouse input. The accumulated angles x and y are kept between frames.
 */
using UnityEngine;
using System.Collections.Generic;

public enum CameraMode
{
	Player,
	VehicleChase,
	HelicopterChase
}

public class VehicleDetector : MonoBehaviour {
	/// <summary>
	/// Static handle to the most recent instance to run Awake, so other scripts can reach it
	/// without a lookup.
	/// </summary>
	public static VehicleDetector instance;
	
	/// <summary>
	/// Local position captured in Awake, before any vehicle moves the camera.
	/// </summary>
	[HideInInspector]
	public Vector3 OriginalPos;
	/// <summary>
	/// World rotation saved at the moment of entering a vehicle.
	/// </summary>
	[HideInInspector]
	public Quaternion OriginalRot;
	
	CameraBob camBob;
	[HideInInspector]
	public CharacterController controller;
	
	public List<GameObject> ObjectsToDisableWhenUsingVehicle;
	/// <summary>
	/// Farthest distance, in world units, at which the forward ray can pick up a vehicle or
	/// requirement.
	/// </summary>
	float maxInteractDistance = 7f;
	
	public CameraMode mode;
	public Transform CurrentVehicle;
	
	public float VerticalOffset = 7f;
	public float ChaseDistance = 7f;
	
	/// <summary>
	/// Accumulated pitch (x) and yaw (y) in degrees, built up from mouse deltas in the chase modes
	/// and kept between frames, so the view does not snap back.
	/// </summary>
	float x;
	float y;
	
	/// <summary>
	/// Latest world point under the mouse cursor while in HelicopterChase, kept when the cursor ray
	/// hits nothing.
	/// </summary>
	Vector3 LastHeliHitPoint;
	
	void Awake() 
	{
		OriginalPos = transform.localPosition;
		camBob = GetComponentInChildren<CameraBob>();
		// Searched in parents because this component sits on the camera below the player's root,
		// which carries the CharacterController.
		controller = GetComponentInParent<CharacterController>();
		
		instance = this;
	}
	
	void Update () 
	{
		// Player mode turns head bob and the listed objects back on each frame, activating only
		// those currently inactive.
		if(mode == CameraMode.Player)
		{
			camBob.enabled = true;
		
			for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
			{
				if(!ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy) ObjectsToDisableWhenUsingVehicle[i].SetActive(true);
			}
			
			RaycastHit hit;
			if(Physics.Raycast(transform.position, transform.forward, out hit, maxInteractDistance))
			{
				// A DemoRequirement anywhere above the hit collider blocks all interaction and
				// shows its text instead (see the else at the end).
				if(hit.collider.GetComponentInParent<DemoRequirement>() == null)
				{
					LevelRequirement lr = hit.collider.GetComponentInParent<LevelRequirement>();
					
					// Without a LevelRequirement, vehicles are usable at any rank; the else branch
					// repeats the same entry logic behind a rank check.
					if(lr == null)
					{	
						VehicleBehaviour vb = hit.collider.GetComponentInParent<VehicleBehaviour>();
						HelicopterBehaviour hb = hit.collider.GetComponentInParent<HelicopterBehaviour>();
						
						// Ground vehicles are checked before helicopters, so an object with both
						// components is treated as a ground vehicle; occupied vehicles are
						// skipped.
						if(vb != null && !vb.IsBeingDriven)
						{
							// With stealing allowed, any idle vehicle can be entered; otherwise
							// only one whose teamName equals the player's "TeamName" custom
							// property.
							if(RoomMultiplayerMenu.instance.AllowVehicleStealing)
							{
								if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
								if(Input.GetKeyDown(KeyCode.E))
								{
									// Looks up the active vehicle of the same kind by name; entry
									// is refused when one exists and it is a different object, so
									// a player keeps at most one live vehicle per kind.
									VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == vb.kind.name);
									
									if(existingVehicle == null || existingVehicle.actor == vb.gameObject)
									{
										// Only the owner of the PhotonView may enter. Otherwise
										// ownership is requested and nothing else happens this
										// frame, so the player has to press E again once ownership
										// has arrived.
										if(vb.photonView.isMine)
										{
											vb.EnterVehicle();
											// Only the stealing path rewrites teamName, so a taken
											// vehicle moves to the driver's team; in the team-only
											// path the name already matches.
											vb.teamName = (string)PhotonNetwork.player.customProperties["TeamName"];
											// Mouse look is turned off for ground vehicles here;
											// the helicopter paths leave it on, and
											// HelicopterChase disables it every frame instead.
											GetComponent<FPSMouseLook>().enabled = false;
											// Buffered to all clients, so players who join later
											// also see this player seated in the vehicle with this
											// view ID.
											transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, vb.photonView.viewID);
											vb.PlayerInside = transform.root.gameObject;
											// The controller is disabled so the character stops
											// moving and colliding while seated.
											controller.enabled = false;
											OriginalRot = transform.rotation;
										}
										else
										{
											vb.photonView.RequestOwnership();
										}
									}
									else
									{
										IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
									}
								}
							}
							else
							{
								if(vb.teamName == (string)PhotonNetwork.player.customProperties["TeamName"])
								{
									if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
									if(Input.GetKeyDown(KeyCode.E))
									{
										VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == vb.kind.name);
										
										if(existingVehicle == null || existingVehicle.actor == vb.gameObject)
										{
											if(vb.photonView.isMine)
											{
												vb.EnterVehicle();
												GetComponent<FPSMouseLook>().enabled = false;
												transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, vb.photonView.viewID);
												vb.PlayerInside = transform.root.gameObject;
												controller.enabled = false;
												OriginalRot = transform.rotation;
											}
											else
											{
												vb.photonView.RequestOwnership();
											}
										}
										else
										{
											IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
										}
									}
								}	
							}
						}
						else if(hb != null && !hb.IsBeingDriven)
						{
							if(RoomMultiplayerMenu.instance.AllowVehicleStealing)
							{
								if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
								if(Input.GetKeyDown(KeyCode.E))
								{
									VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == hb.kind.name);
									
									if(existingVehicle == null || existingVehicle.actor == hb.gameObject)
									{
										if(hb.photonView.isMine)
										{
											hb.EnterVehicle();
											hb.teamName = (string)PhotonNetwork.player.customProperties["TeamName"];
											transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, hb.photonView.viewID);
											hb.PlayerInside = transform.root.gameObject;
											controller.enabled = false;
											OriginalRot = transform.rotation;
										}
										else
										{
											hb.photonView.RequestOwnership();
										}

									}
									else
									{
										IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
									}
								}
							}
							else
							{
								if(hb.teamName == (string)PhotonNetwork.player.customProperties["TeamName"])
								{
									if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
									if(Input.GetKeyDown(KeyCode.E))
									{
										VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == hb.kind.name);
										
										if(existingVehicle == null || existingVehicle.actor == hb.gameObject)
										{
											if(hb.photonView.isMine)
											{
												hb.EnterVehicle();
												transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, hb.photonView.viewID);
												hb.PlayerInside = transform.root.gameObject;
												controller.enabled = false;
												OriginalRot = transform.rotation;
											}
											else
											{
												hb.photonView.RequestOwnership();
											}
										}
										else
										{
											IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
										}
									}
								}
							}
						}
					}
					else
					{
						// The rank gate wraps an exact copy of the car and helicopter entry logic
						// above. A level-gated object that has neither component closes the
						// feedback panel.
						if(AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, lr.Level))
						{
							VehicleBehaviour vb = hit.collider.GetComponentInParent<VehicleBehaviour>();
							HelicopterBehaviour hb = hit.collider.GetComponentInParent<HelicopterBehaviour>();
							
							if(vb != null && !vb.IsBeingDriven)
							{
								if(RoomMultiplayerMenu.instance.AllowVehicleStealing)
								{
									if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
									if(Input.GetKeyDown(KeyCode.E))
									{
										VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == vb.kind.name);
										
										if(existingVehicle == null || existingVehicle.actor == vb.gameObject)
										{
											if(vb.photonView.isMine)
											{
												vb.EnterVehicle();
												vb.teamName = (string)PhotonNetwork.player.customProperties["TeamName"];
												GetComponent<FPSMouseLook>().enabled = false;
												transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, vb.photonView.viewID);
												vb.PlayerInside = transform.root.gameObject;
												controller.enabled = false;
												OriginalRot = transform.rotation;
											}
											else
											{
												vb.photonView.RequestOwnership();
											}
										}
										else
										{
											IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
										}
									}
								}
								else
								{
									if(vb.teamName == (string)PhotonNetwork.player.customProperties["TeamName"])
									{
										if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
										if(Input.GetKeyDown(KeyCode.E))
										{
											VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == vb.kind.name);
											
											if(existingVehicle == null || existingVehicle.actor == vb.gameObject)
											{
												if(vb.photonView.isMine)
												{
													vb.EnterVehicle();
													GetComponent<FPSMouseLook>().enabled = false;
													transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, vb.photonView.viewID);
													vb.PlayerInside = transform.root.gameObject;
													controller.enabled = false;
													OriginalRot = transform.rotation;
												}
												else
												{
													vb.photonView.RequestOwnership();
												}
											}
											else
											{
												IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
											}
										}
									}
								}
							}
							else if(hb != null && !hb.IsBeingDriven)
							{
								if(RoomMultiplayerMenu.instance.AllowVehicleStealing)
								{
									if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
									if(Input.GetKeyDown(KeyCode.E))
									{
										VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == hb.kind.name);
										
										if(existingVehicle == null || existingVehicle.actor == hb.gameObject)
										{
											if(hb.photonView.isMine)
											{
												hb.EnterVehicle();
												hb.teamName = (string)PhotonNetwork.player.customProperties["TeamName"];
												transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, hb.photonView.viewID);
												hb.PlayerInside = transform.root.gameObject;
												controller.enabled = false;
												OriginalRot = transform.rotation;
											}
											else
											{
												hb.photonView.RequestOwnership();
											}
										}
										else
										{
											IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
										}
									}
								}
								else
								{
									if(hb.teamName == (string)PhotonNetwork.player.customProperties["TeamName"])
									{
										if(!IngameFeedback.instance.IsOpened) IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
										if(Input.GetKeyDown(KeyCode.E))
										{
											VehicleKind existingVehicle = RoomMultiplayerMenu.instance.ActiveVehicles.Find(v => v.name == hb.kind.name);
											
											if(existingVehicle == null || existingVehicle.actor == hb.gameObject)
											{
												if(hb.photonView.isMine)
												{
													hb.EnterVehicle();
													transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.AllBuffered, hb.photonView.viewID);
													hb.PlayerInside = transform.root.gameObject;
													controller.enabled = false;
													OriginalRot = transform.rotation;
												}
												else
												{
													hb.photonView.RequestOwnership();
												}
											}
											else
											{
												IngameFeedback.instance.ShowFeedback("Your other Vehicle is still active!", 1f);
											}
										}
									}
								}
							}
							else
							{
								IngameFeedback.instance.CloseFeedback();
							}
						}
						else
						{
							// Rank too low: shows the required level, e.g. "Cannot use until Rank
							// 5" when lr.Level is 5.
							IngameFeedback.instance.ShowFeedback("Cannot use until Rank " + lr.Level, 1f);
						}
					}
				}
				else
				{
					IngameFeedback.instance.ShowFeedback(hit.collider.GetComponentInParent<DemoRequirement>().Requirement, 1f);
				}
			}
		}
		else
		{
			// In any vehicle mode the head bob and the listed objects are switched off, again
			// touching only those still active.
			camBob.enabled = false;
			
			for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
			{
				if(ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy) ObjectsToDisableWhenUsingVehicle[i].SetActive(false);
			}
			
			if(mode == CameraMode.VehicleChase)
			{
				// CurrentVehicle must be set and carry a VehicleBehaviour with a turret before
				// this mode is entered.
				VehicleBehaviour vb = CurrentVehicle.GetComponent<VehicleBehaviour>();
				
				// Places the camera 8 units behind the turret, 2 to its left and 2 up; a turret at
				// the origin facing +Z with right along +X puts the camera at (-2, 2, -8).
				Vector3 pos = vb.turret.transform.position - (vb.turret.transform.forward*8f) - (vb.turret.transform.right*2f) + Vector3.up*2f;
				
				transform.position = pos;

				x -= Input.GetAxis ("Mouse Y") * Settings.instance.OriginalSensitivity;
				y += Input.GetAxis ("Mouse X") * Settings.instance.OriginalSensitivity;
				
				// Pitch is limited to 80 degrees up (negative) and 20 down; yaw is left unclamped,
				// so the view can circle freely.
				x = Mathf.Clamp(x, -80f, 20f);
				
				transform.rotation = Quaternion.Euler(new Vector3(x, y, transform.eulerAngles.z));
			}
			else if(mode == CameraMode.HelicopterChase)
			{
				GetComponent<FPSMouseLook>().enabled = false;
				
				// Sits 6 units behind the helicopter and VerticalOffset above it; a helicopter at
				// (0, 10, 0) facing +Z with the offset at 7 puts the camera at (0, 17, -6).
				Vector3 pos = CurrentVehicle.transform.position - (CurrentVehicle.transform.forward*6f) + Vector3.up*VerticalOffset;
				
				RaycastHit hitTemp;
				// Casts from Camera.main through the mouse cursor with no length limit, so the
				// stored point is whatever surface lies under the cursor.
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hitTemp, Mathf.Infinity))
				{
					LastHeliHitPoint = hitTemp.point;
				}
				transform.position = pos;
				
				x -= Input.GetAxis ("Mouse Y") * Settings.instance.OriginalSensitivity;
				y += Input.GetAxis ("Mouse X") * Settings.instance.OriginalSensitivity;
				
				x = Mathf.Clamp(x, -80f, 80f);
				// Here yaw is an offset from the helicopter's heading, kept within 70 degrees
				// either side, and pitch is kept within 80 degrees up or down.
				y = Mathf.Clamp(y, -70f, 70f);
				
				transform.rotation = Quaternion.Euler(new Vector3(x, CurrentVehicle.eulerAngles.y + y, transform.eulerAngles.z));
			}
		}
	}
}
