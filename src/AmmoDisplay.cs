using UnityEngine;
using UnityEngine.UI;

public enum AmmoDisplayMode
{
    Player,
    Vehicle
}

/// <summary>
/// In Vehicle mode the Text shows the current vehicle weapon's name.
/// </summary>
public class AmmoDisplay : MonoBehaviour
{
    public static AmmoDisplay instance;

    public GameObject CurrentVehicle;
    public AmmoDisplayMode mode;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (mode == AmmoDisplayMode.Vehicle && CurrentVehicle != null)
        {
            VehicleBehaviour vb = CurrentVehicle.GetComponent<VehicleBehaviour>();
            HelicopterBehaviour hb = CurrentVehicle.GetComponent<HelicopterBehaviour>();
            VehicleWeaponSet weapon = vb != null ? vb.CurWeapon : hb.CurWeapon;
            GetComponent<Text>().text = weapon.Name;
        }
    }
}
