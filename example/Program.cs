// The start: plays the engine's part for one team-deathmatch match. It builds the objects as the
// match's scene would load them, sets their fields as the Inspector would, joins a room as master
// client, then runs frames with scripted input and prints what the game's objects hold.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>Scene objects start inactive, so their fields are set before they wake; a prefab's
    /// children are made active, since nothing in a prefab wakes.</summary>
    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default, bool active = false)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = localPosition;
        return g;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(0.1f);
    }

    static int Main()
    {
        PhotonNetwork.CreateRoom("Player", new Hashtable { { "TeamName", "Red" } }, new Hashtable { { "GameMode", "TDM" } });

        GameObject manager = Make("Manager");
        manager.AddComponent<GameResources>().RankSprites = new[] { new Sprite() };
        RoomMultiplayerMenu room = manager.AddComponent<RoomMultiplayerMenu>();
        room.team_1 = new Team { teamName = "Red" };
        room.team_2 = new Team { teamName = "Blue" };
        manager.AddComponent<Settings>().Sensitivity = 1f;
        manager.AddComponent<Audio>();
        manager.SetActive(true);

        GameObject feedback = Make("Feedback");
        feedback.AddComponent<IngameFeedback>();
        feedback.AddComponent<Image>();
        Text feedbackText = Make("Text", feedback.transform).AddComponent<Text>();
        GameObject ammo = Make("Ammo");
        ammo.AddComponent<AmmoDisplay>();
        Text ammoText = ammo.AddComponent<Text>();

        // Prefabs, kept by name for network instantiation.
        GameObject shell = Resources.Keep(new GameObject("Shell"));
        shell.AddComponent<Bullet>();
        shell.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);

        GameObject tank = Resources.Keep(new GameObject("Tank"));
        tank.AddComponent<PhotonView>();
        tank.AddComponent<Rigidbody>();
        RCCCarControllerV2 car = tank.AddComponent<RCCCarControllerV2>();
        car.FrontLeftWheelTransform = Make("FL", tank.transform, new Vector3(-1, 0, 1.5f), true).transform;
        car.FrontRightWheelTransform = Make("FR", tank.transform, new Vector3(1, 0, 1.5f), true).transform;
        car.RearLeftWheelTransform = Make("RL", tank.transform, new Vector3(-1, 0, -1.5f), true).transform;
        car.RearRightWheelTransform = Make("RR", tank.transform, new Vector3(1, 0, -1.5f), true).transform;
        GameObject turret = Make("Turret", tank.transform, new Vector3(0, 2, 0), true);
        GameObject muzzle = Make("Muzzle", turret.transform, new Vector3(0, 0, 3), true);
        VehicleBehaviour vehicle = tank.AddComponent<VehicleBehaviour>();
        vehicle.turret = turret.transform;
        vehicle.kind = new VehicleKind { name = "Tank" };
        vehicle.Weapons = new List<VehicleWeaponSet> { new VehicleWeaponSet { Name = "Cannon", ShootPos = new[] { muzzle.transform }, Projectile = shell, Cooldown = 0.5f } };
        tank.AddComponent<VehicleDamage>();
        BoxCollider hull = tank.AddComponent<BoxCollider>();
        hull.center = new Vector3(0, 1, 0);
        hull.size = new Vector3(3, 2, 5);

        GameObject player = Resources.Keep(new GameObject("LocalPlayer"));
        player.AddComponent<PhotonView>();
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerNetworkController>().Body = Make("Body", player.transform, default, true);
        player.AddComponent<PlayerDamage>();
        GameObject eyes = Make("Camera", player.transform, new Vector3(0, 1.6f, 0), true);
        eyes.AddComponent<Camera>();
        eyes.AddComponent<VehicleDetector>();
        eyes.AddComponent<FPSMouseLook>();
        Make("Bob", eyes.transform, default, true).AddComponent<CameraBob>();

        // The scene: one spawn point for team 0, a wall to aim at, the local player facing away.
        GameObject spawn = Make("SpawnPoint", null, new Vector3(0, 0, 8));
        spawn.AddComponent<VehicleSpawn>().VehicleToSpawn = tank;
        GameObject handler = Make("VehicleHandler");
        handler.AddComponent<VehicleHandler>().SpawnPoints.Add(new VehicleSpawnPoint { point = spawn.transform, team = 0 });
        GameObject wall = Make("Wall", null, new Vector3(0, 0, 60));
        wall.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
        foreach (GameObject g in new[] { feedback, feedbackText.gameObject, ammo, spawn, handler, wall }) g.SetActive(true);
        GameObject me = PhotonNetwork.Instantiate("LocalPlayer", Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 0)), 0);

        Frames(2);
        VehicleBehaviour spawned = UnityEngine.Object.FindObjectsOfType<VehicleBehaviour>()[0];
        Console.WriteLine($"1. {spawned.name} spawned at {spawned.transform.position} in team {spawned.teamName}");

        Input.SetAxis("Mouse X", 90f);
        Frames(2);
        Input.SetAxis("Mouse X", 0f);
        Frames(2);
        Console.WriteLine($"2. Facing it, the screen shows \"{feedbackText.text}\" (shown: {feedbackText.enabled})");

        Input.Press(KeyCode.E);
        Frames(2);
        Console.WriteLine($"3. E enters: camera mode {VehicleDetector.instance.mode}, ammo display {AmmoDisplay.instance.mode} \"{ammoText.text}\", engine running: {spawned.GetComponent<RCCCarControllerV2>().engineRunning}");

        Input.SetMouseButton(0, true);
        Frames(6);
        Input.SetMouseButton(0, false);
        Bullet[] shots = UnityEngine.Object.FindObjectsOfType<Bullet>();
        Console.WriteLine($"4. Holding fire for 0.6 s: {shots.Length} projectile(s), the first at {(shots.Length > 0 ? shots[0].transform.position.ToString() : "-")}");

        Input.Press(KeyCode.E);
        Frames(1);
        Console.WriteLine($"5. E exits: camera mode {VehicleDetector.instance.mode}, player at {me.transform.position}, tank at {spawned.transform.position}");
        return 0;
    }
}
