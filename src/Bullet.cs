using UnityEngine;

/// <summary>
/// A projectile that flies forward. Only a copy with doDamage set damages what it hits; every copy
/// is destroyed on a collision.
/// </summary>
public class Bullet : MonoBehaviour
{
    public bool doDamage;
    public float Speed = 100f;
    public float Damage = 25f;

    void Update()
    {
        transform.position = transform.position + transform.forward * Speed * Time.deltaTime;
    }

    void OnCollisionEnter(Collision c)
    {
        if (doDamage)
        {
            PlayerDamage player = c.gameObject.GetComponentInParent<PlayerDamage>();
            VehicleDamage vehicle = c.gameObject.GetComponentInParent<VehicleDamage>();
            if (player != null) player.TotalDamage(Damage, PhotonNetwork.player);
            if (vehicle != null) vehicle.ApplyDamage(Damage, PhotonNetwork.player);
        }
        Destroy(gameObject);
    }
}
