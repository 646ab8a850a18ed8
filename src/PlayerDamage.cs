using UnityEngine;

/// <summary>
/// The player's health. At 0 he dies once: a Death for him, a Kill for whoever did it, a ragdoll
/// unless asked without, and his owner destroys him over the network.
/// </summary>
public class PlayerDamage : Photon.MonoBehaviour
{
    public float Health = 100;
    public GameObject Ragdoll;

    bool dead;

    public void TotalDamage(float damage)
    {
        Damage(damage, null, true);
    }

    public void TotalDamage(float damage, PhotonPlayer damager)
    {
        Damage(damage, damager, true);
    }

    public void TotalDamageWithoutRagdoll(float damage)
    {
        Damage(damage, null, false);
    }

    public void TotalDamageWithoutRagdoll(float damage, PhotonPlayer damager)
    {
        Damage(damage, damager, false);
    }

    void Damage(float damage, PhotonPlayer damager, bool ragdoll)
    {
        if (dead) return;
        Health -= damage;
        if (Health > 0) return;

        dead = true;
        AddOne(photonView.owner, "Deaths");
        if (damager != null && damager != photonView.owner) AddOne(damager, "Kills");
        if (ragdoll && Ragdoll != null)
        {
            PhotonNetwork.Instantiate(Ragdoll.name, transform.position, transform.rotation, 0);
        }
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    static void AddOne(PhotonPlayer player, string key)
    {
        var props = new ExitGames.Client.Photon.Hashtable();
        props.Add(key, (player.customProperties[key] is int n ? n : 0) + 1);
        player.SetCustomProperties(props, null, false);
    }
}
