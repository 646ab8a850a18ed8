/*
 * Serializable settings for one vehicle weapon: muzzles, projectile, fire rate, ammo-per-cooldown
 * cycle, sound and flashes, plus runtime counters.
 */
using UnityEngine;

[System.Serializable]
public class VehicleWeaponSet 
{
	public string Name;
	public bool ShowReloadPopup = true;
	public Transform[] ShootPos;
	public GameObject Projectile;
	public float FireRate;
	[HideInInspector]
	public int CurAmmoSpent;
	public int AmmoToSpendTilCooldown;
	public float Cooldown;
	[HideInInspector]
	public float CurCooldown;
	public bool InstantiateOverNetwork;
	public AudioClip clip;
	public GameObject[] MuzzleFlashes;
}
