/*
 * Holds the login and region panels and exposes the last woken handler statically.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour
{

    public static UIHandler instance;

    public GameObject LoginInterface;

    public GameObject UserInfoAndRegionSelect;

    void Awake(){
        instance = this;
    }
}
