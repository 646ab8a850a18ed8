/*
 * Each frame, retints the model of whichever ground vehicle or helicopter sits on this object. It
 * uses the first texture and color pair when the synced team name equals the room menu's first
 * team, and the second pair for any other name, including an empty one.
 */
using UnityEngine;

public class TeamTextureSwitcher : MonoBehaviour
{

    VehicleBehaviour vehicle;
    HelicopterBehaviour heli;

    public Texture2D TeamA_Texture;
    public Texture2D TeamB_Texture;

    public Color TeamA_Color = Color.white;
    public Color TeamB_Color = Color.white;

    void Awake()
    {
        // Either lookup may give null, and Update touches only the component that exists, so one
        // switcher serves both vehicle types.
        vehicle = GetComponent<VehicleBehaviour>();
        heli = GetComponent<HelicopterBehaviour>();
    }

    void Update()
    {
        if (vehicle != null) {
            if (vehicle.teamName == RoomMultiplayerMenu.instance.team_1.teamName) {

                vehicle.ModelRenderer.material.mainTexture = TeamA_Texture;
                vehicle.ModelRenderer.material.color = TeamA_Color;
            } else {


                vehicle.ModelRenderer.material.mainTexture = TeamB_Texture;
				vehicle.ModelRenderer.material.color = TeamB_Color;
            }
        }
        
        if (heli != null) {
            if (heli.teamName == RoomMultiplayerMenu.instance.team_1.teamName) {

                heli.ModelRenderer.material.mainTexture = TeamA_Texture;
                heli.ModelRenderer.material.color = TeamA_Color;
            } else {


                heli.ModelRenderer.material.mainTexture = TeamB_Texture;
                heli.ModelRenderer.material.color = TeamB_Color;
            }
        }
    }
}
