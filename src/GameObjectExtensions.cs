/*
 * GetActive reports activeInHierarchy, so an inactive parent makes it false.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
