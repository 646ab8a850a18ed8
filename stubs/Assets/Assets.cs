// Plain stand-ins for three bought assets: a car-physics controller, a helicopter-physics
// controller and a touch-input layer. They hold what the scripts read and set; no driving or
// flight physics.
using System;
using System.Collections;
using UnityEngine;

/// <summary>Stand-in for the car-physics asset's controller.</summary>
public class RCCCarControllerV2 : MonoBehaviour
{
    public Transform FrontLeftWheelTransform, FrontRightWheelTransform, RearLeftWheelTransform, RearRightWheelTransform;
    public bool engineRunning;
    /// <summary>Made on Awake: a child holding the car's audio sources, one per child object.</summary>
    [HideInInspector]
    public GameObject allAudioSources;
    AudioSource engineSound;

    void Awake()
    {
        allAudioSources = new GameObject("All Audio Sources");
        allAudioSources.transform.parent = transform;
        var sound = new GameObject("Engine Sound Audio Source");
        sound.transform.parent = allAudioSources.transform;
        engineSound = sound.AddComponent<AudioSource>();
    }

    /// <summary>Turns the engine on and starts its sound.</summary>
    public IEnumerator StartEngine()
    {
        engineSound.Play();
        yield return null;
        engineRunning = true;
    }
}

/// <summary>Stand-in for the helicopter-physics asset's controller.</summary>
public class HelicopterController : MonoBehaviour
{
    public float EngineForce;
    public HeliRotorController MainRotorController = new HeliRotorController();
    public HeliRotorController SubRotorController = new HeliRotorController();
}

[Serializable]
public class HeliRotorController
{
    public float RotarSpeed;
}

/// <summary>Stand-in for the touch-input asset: keys come from UnityEngine.Input.</summary>
public static class CFInput
{
    public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
}
