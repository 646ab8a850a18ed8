/*
 * Builds a fresh vehicle match for the tests. New resets the room through Scene and adds the
 * singletons, a VehicleHandler and a PlayerSync object, plus a floor and a far wall as colliders.
 * It then keeps the Player, Tank, Heli, projectile, wreck and ragdoll prefabs by name through
 * Resources.Keep. Scene objects come from Scene.Obj so that their fields are set before they wake.
 * Prefab parts are plain GameObjects with children placed by Child. Player, Spawn and PressE act
 * inside this world, so New must run first in each test.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>A match with vehicles: prefabs kept by name for the player, a tank, a helicopter, their
/// shots and wrecks; the ground and a wall far ahead to aim at.</summary>
static class World
{
    /// <summary>
    /// Shared instances, which the colour test compares by reference.
    /// </summary>
    public static readonly Texture2D TeamA = new Texture2D(8, 8), TeamB = new Texture2D(8, 8);

    public static void New(int level = 1)
    {
        Scene.New();
        Scene.Singletons(level);
        Scene.Make<VehicleHandler>();
        // The object is built inactive so PhotonView and PlayerSync both exist before it wakes.
        GameObject sync = Scene.Obj("Sync");
        sync.AddComponent<PhotonView>();
        sync.AddComponent<PlayerSync>();
        sync.SetActive(true);
        // The floor's top sits at y=0 (centre -0.5, height 1) and spans 400 by 400. The wall
        // stands at z=80 and reaches from y=-10 to 50.
        Box(new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));
        Box(new Vector3(0, 20, 80), new Vector3(400, 60, 1));
        GameObject shell = Prefab("Shell"), rocket = Prefab("Rocket"), wreck = Prefab("Wreck"), ragdoll = Prefab("Ragdoll");
        shell.AddComponent<Bullet>();
        rocket.AddComponent<Bullet>();

        GameObject p = Prefab("Player");
        p.AddComponent<CharacterController>();
        p.AddComponent<PlayerNetworkController>().Body = Child(p, "Body", Vector3.zero);
        p.AddComponent<PlayerDamage>().Ragdoll = ragdoll;
        // The camera sits at eye height 1.6, and VehicleDetector lives on it, so the chase-camera
        // tests read this transform.
        GameObject eyes = Child(p, "Camera", new Vector3(0, 1.6f, 0));
        eyes.AddComponent<Camera>();
        eyes.AddComponent<VehicleDetector>().ObjectsToDisableWhenUsingVehicle = new List<GameObject> { Child(eyes, "Hands", Vector3.zero) };
        eyes.AddComponent<FPSMouseLook>();
        Child(eyes, "Bob", Vector3.zero).AddComponent<CameraBob>();

        // Tank collider 3×2×5; the helicopter below is 4×3×8.
        GameObject tank = Vehicle("Tank", new Vector3(3, 2, 5), wreck);
        RCCCarControllerV2 car = tank.AddComponent<RCCCarControllerV2>();
        car.FrontLeftWheelTransform = Child(tank, "FL", Vector3.zero).transform;
        car.FrontRightWheelTransform = Child(tank, "FR", Vector3.zero).transform;
        car.RearLeftWheelTransform = Child(tank, "RL", Vector3.zero).transform;
        car.RearRightWheelTransform = Child(tank, "RR", Vector3.zero).transform;
        // The turret sits 2 above the tank's pivot, and the expected chase offset is measured from
        // it.
        GameObject turret = Child(tank, "Turret", new Vector3(0, 2, 0));
        VehicleBehaviour vb = tank.AddComponent<VehicleBehaviour>();
        vb.turret = turret.transform;
        vb.kind = new VehicleKind { name = "Tank" };
        vb.Weapons = Weapons(turret, shell, rocket);
        vb.ModelRenderer = tank.GetComponent<Renderer>();
        vb.CrossHair = new Texture2D(16, 16);
        Colours(tank);

        GameObject heli = Vehicle("Heli", new Vector3(4, 3, 8), wreck);
        heli.AddComponent<HelicopterController>();
        heli.AddComponent<AudioSource>();
        HelicopterBehaviour hb = heli.AddComponent<HelicopterBehaviour>();
        hb.kind = new VehicleKind { name = "Heli" };
        hb.Weapons = Weapons(heli, shell, rocket);
        hb.HitClips = new[] { new AudioClip() };
        hb.ModelRenderer = heli.GetComponent<Renderer>();
        Colours(heli);
    }

    static void Colours(GameObject g)
    {
        TeamTextureSwitcher s = g.AddComponent<TeamTextureSwitcher>();
        s.TeamA_Texture = TeamA;
        s.TeamB_Texture = TeamB;
        // Cyan has a red channel of 0, which the colour test checks for Blue.
        s.TeamB_Color = Color.cyan;
    }

    static GameObject Prefab(string name)
    {
        GameObject g = Resources.Keep(new GameObject(name));
        // Each prefab gets a PhotonView so PhotonNetwork can instantiate it.
        g.AddComponent<PhotonView>();
        return g;
    }

    static GameObject Child(GameObject parent, string name, Vector3 local)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = local;
        return g;
    }

    static GameObject Vehicle(string name, Vector3 size, GameObject wreck)
    {
        GameObject g = Prefab(name);
        g.AddComponent<Rigidbody>();
        g.AddComponent<Renderer>();
        g.AddComponent<VehicleDamage>().VehicleDeadRagdoll = wreck;
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        // The collider's centre is raised by half its height, so the box rests on the pivot: size
        // (3, 2, 5) gives centre (0, 1, 0), spanning y 0 to 2.
        box.center = new Vector3(0, size.y / 2, 0);
        return g;
    }

    /// <summary>
    /// The cannon fires from a muzzle 3 ahead of the mount. The rockets fire from the mount itself
    /// and are instantiated over the network. Both cool down for 0.5 s, which is five frames.
    /// </summary>
    static List<VehicleWeaponSet> Weapons(GameObject mount, GameObject shell, GameObject rocket) => new List<VehicleWeaponSet>
    {
        new VehicleWeaponSet { Name = "Cannon", ShootPos = new[] { Child(mount, "Muzzle", new Vector3(0, 0, 3)).transform }, Projectile = shell, Cooldown = 0.5f },
        new VehicleWeaponSet { Name = "Rockets", ShootPos = new[] { mount.transform }, Projectile = rocket, Cooldown = 0.5f, InstantiateOverNetwork = true },
    };

    public static GameObject Box(Vector3 position, Vector3 size)
    {
        GameObject g = Scene.Obj("Box");
        g.transform.position = position;
        g.AddComponent<BoxCollider>().size = size;
        g.SetActive(true);
        return g;
    }

    /// <summary>The local player at the origin, facing +z.</summary>
    public static PlayerNetworkController Player() =>
        PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerNetworkController>();

    /// <summary>A room object of the named prefab, given to a team.</summary>
    public static T Spawn<T>(string prefab, Vector3 position, string team = "Red") where T : Component
    {
        // The object is created as a room object. Its team is set on whichever vehicle behaviour
        // the prefab holds, so the prefab is expected to hold one of the two.
        GameObject g = PhotonNetwork.InstantiateSceneObject(prefab, position, Quaternion.identity, 0, null);
        if (g.GetComponent<VehicleBehaviour>() != null) g.GetComponent<VehicleBehaviour>().teamName = team;
        else g.GetComponent<HelicopterBehaviour>().teamName = team;
        return g.GetComponent<T>();
    }

    public static void PressE()
    {
        Input.Press(KeyCode.E);
        // One frame lets the press be handled before the caller asserts.
        Scene.Frames(1);
    }
}
