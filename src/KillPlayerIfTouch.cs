/*
 * Deals 100000 damage on contact to a player or vehicle component found on the touched object
 * itself.
 */
using UnityEngine;

public class KillPlayerIfTouch : MonoBehaviour {

    public void OnCollisionEnter(Collision c)
    {
        if(c.gameObject.GetComponent<PlayerNetworkController>() != null)
            c.gameObject.GetComponent<PlayerDamage>().TotalDamage(100000);
        if (c.gameObject.GetComponent<VehicleDamage>() != null)
            c.gameObject.GetComponent<VehicleDamage>().ApplyDamage(100000);
    }
}
