/*
 * Exercises vehicle spawning, entering, camera and team colours inside the match that World.New
 * builds. Each test starts a fresh room, then places vehicles through spawn points or World.Spawn.
 * It advances time with Scene.Frames and acts as the local player through World.PressE. Results
 * are read from shared singletons such as VehicleHandler, VehicleDetector, RoomMultiplayerMenu and
 * IngameFeedback, so each test depends on how many frames pass between its steps. Scene turns off
 * parallel test runs for the assembly, because every test rebuilds the same engine state.
 */
using System;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    /// <summary>
    /// Builds a VehicleSpawn with its fields set before it wakes, then registers it with
    /// VehicleHandler. The first test expects team 0 to spawn Red and team 1 to spawn Blue.
    /// </summary>
    static VehicleSpawn Point(Vector3 at, int team)
    {
        VehicleSpawn s = Scene.Make<VehicleSpawn>(v =>
        {
            v.transform.position = at;
            v.VehicleToSpawn = Resources.Load<GameObject>("Tank");
            // Two seconds is 20 frames at the default delta of 0.1 in Scene.Frames, and the
            // respawn steps below count frames against it.
            v.TimeToRespawnAfterDestroy = 2f;
        });
        VehicleHandler.instance.SpawnPoints.Add(new VehicleSpawnPoint { point = s.transform, team = team });
        return s;
    }

    /// <summary>
    /// The assertions index this array and compare it in order, so they expect it in spawn order.
    /// </summary>
    static VehicleBehaviour[] Tanks() => UnityEngine.Object.FindObjectsOfType<VehicleBehaviour>();

    [Fact]
    public void SpawnPointsSpawnForTheirTeamAndAgainWhenClear()
    {
        World.New();
        Point(Vector3.zero, 0);
        Point(new Vector3(50, 0, 0), 1);
        // Two frames let both points spawn. The first tank has no owner, so it is a room object,
        // yet isMine holds because this client is master.
        Scene.Frames(2);
        VehicleBehaviour[] tanks = Tanks();
        Assert.Equal(new[] { "Red", "Blue" }, Array.ConvertAll(tanks, t => t.teamName));
        Assert.Equal(new Vector3(50, 0, 0), tanks[1].transform.position);
        Assert.True(tanks[0].photonView.owner == null && tanks[0].photonView.isMine);
        Assert.Equal(2, VehicleHandler.instance.Vehicles.Count);

        // Another 2.5 s with both tanks alive must add none. After the Red tank is destroyed, one
        // frame lets the handler drop it. Then 20 frames, the 2 s respawn, bring a new Red tank,
        // which is now listed after Blue.
        Scene.Frames(25);
        Assert.Equal(2, Tanks().Length);
        PhotonNetwork.Destroy(tanks[0].gameObject);
        Scene.Frames(1);
        Assert.Single(VehicleHandler.instance.Vehicles);
        Scene.Frames(20);
        Assert.Equal(new[] { "Blue", "Red" }, Array.ConvertAll(Tanks(), t => t.teamName));
    }

    [Fact]
    public void LateHitsOnAWreckDoNotPutOffTheRespawn()
    {
        World.New();
        Point(new Vector3(0, 0, 100), 0);
        Scene.Frames(1);
        // Bob took the tank; with no stream from him yet, his copy here eases away to the origin.
        VehicleDamage bobs = Tanks()[0].GetComponent<VehicleDamage>();
        bobs.photonView.owner = PhotonNetwork.AddPlayer("Bob", null);
        Scene.Frames(5);
        // The first hit wrecks the tank. The second comes 1.5 s later, and 1 s after that the test
        // expects a second tank: 2.5 s passes the 2 s respawn only if it is counted from the first
        // hit.
        bobs.ApplyDamage(100);
        Scene.Frames(15);
        bobs.ApplyDamage(10);
        Scene.Frames(10);
        Assert.Equal(2, Tanks().Length);
    }

    [Fact]
    public void NothingSpawnsOnAClientThatIsNotMaster()
    {
        World.New();
        // The master moves to Host before the point wakes. Thirty frames, 3 s, outlast the
        // respawn, and still nothing may spawn.
        PhotonNetwork.SetMasterClient(PhotonNetwork.AddPlayer("Host", null));
        Point(Vector3.zero, 0);
        Scene.Frames(30);
        Assert.Empty(Tanks());
    }

    /// <summary>
    /// Spawns the local player at the origin and then the vehicle straight ahead on +z, with two
    /// frames so detection runs. The tests treat 5 as within reach and 10 as out of it.
    /// </summary>
    static T Facing<T>(string prefab, float distance, string team = "Red") where T : Component
    {
        World.Player();
        T v = World.Spawn<T>(prefab, new Vector3(0, 0, distance), team);
        Scene.Frames(2);
        return v;
    }

    [Fact]
    public void EnteringAFreeVehicleAhead()
    {
        World.New();
        VehicleBehaviour far = World.Spawn<VehicleBehaviour>("Tank", new Vector3(0, 0, 10));
        Scene.Frames(2);
        PlayerNetworkController me = World.Player();
        Scene.Frames(2);
        Assert.False(IngameFeedback.instance.IsOpened);

        // Moving the tank from z=10 to z=5 brings it into reach, so the prompt opens.
        far.transform.position = new Vector3(0, 0, 5);
        Scene.Frames(2);
        Assert.Equal("[E] To Enter", Scene.Feedback);
        // Entering is expected to mark the tank driven, hide and freeze the player, and switch to
        // the chase camera. It also records the tank's kind as active.
        World.PressE();
        Assert.True(far.IsBeingDriven);
        Assert.Same(me.gameObject, far.PlayerInside);
        Assert.False(me.Body.activeSelf);
        Assert.False(me.GetComponent<CharacterController>().enabled);
        Assert.Equal(CameraMode.VehicleChase, VehicleDetector.instance.mode);
        Assert.Same(far.kind, RoomMultiplayerMenu.instance.ActiveVehicles[0]);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void OnlyTheTeamEntersUnlessStealingIsOn(bool stealing, bool enters)
    {
        // Covers each prefab, with and without a level-1 requirement, which the default level-1
        // account meets. The world is rebuilt each pass. dynamic lets one body read IsBeingDriven
        // and teamName from either behaviour type.
        foreach (bool required in new[] { false, true })
        foreach (string prefab in new[] { "Tank", "Heli" })
        {
            World.New();
            RoomMultiplayerMenu.instance.AllowVehicleStealing = stealing;
            dynamic v = prefab == "Tank" ? Facing<VehicleBehaviour>(prefab, 5, "Blue") : Facing<HelicopterBehaviour>(prefab, 5, "Blue");
            if (required) ((Component)v).gameObject.AddComponent<LevelRequirement>().Level = 1;
            World.PressE();
            Scene.Frames(1);
            Assert.Equal(enters, (bool)v.IsBeingDriven);
            // A stolen vehicle takes the driver's team, Red; otherwise it stays Blue.
            Assert.Equal(stealing ? "Red" : "Blue", (string)v.teamName);
            Assert.Equal(!enters, VehicleDetector.instance.GetComponent<FPSMouseLook>().enabled);
        }
        // Only the last pass, a Heli, decides the final camera mode.
        Assert.Equal(enters ? CameraMode.HelicopterChase : CameraMode.Player, VehicleDetector.instance.mode);
    }

    [Fact]
    public void AnotherPlayersVehicleIsAskedForFirst()
    {
        World.New();
        VehicleBehaviour tank = Facing<VehicleBehaviour>("Tank", 5);
        // The tank belongs to Bob. The first press is expected only to take ownership, and the
        // second press enters.
        tank.photonView.owner = PhotonNetwork.AddPlayer("Bob", null);
        World.PressE();
        Assert.False(tank.IsBeingDriven);
        Assert.True(tank.photonView.isMine);
        World.PressE();
        Assert.True(tank.IsBeingDriven);
    }

    [Fact]
    public void GatesAnswerInsteadOfEntering()
    {
        // The account is level 2. Each gate should show its message and leave the tank undriven:
        // first another active vehicle of the same kind, then a rank above 2. With both the rank
        // and demo requirements present, the demo text is expected.
        World.New(level: 2);
        VehicleBehaviour tank = Facing<VehicleBehaviour>("Tank", 5);
        RoomMultiplayerMenu.instance.ActiveVehicles.Add(new VehicleKind { name = "Tank", actor = new GameObject("Other tank") });
        World.PressE();
        Scene.Frames(1);
        Assert.Equal("Your other Vehicle is still active!", Scene.Feedback);

        RoomMultiplayerMenu.instance.ActiveVehicles.Clear();
        tank.gameObject.AddComponent<LevelRequirement>().Level = 3;
        World.PressE();
        Scene.Frames(1);
        Assert.Equal("Cannot use until Rank 3", Scene.Feedback);

        tank.gameObject.AddComponent<DemoRequirement>().Requirement = "Full version only";
        World.PressE();
        Scene.Frames(1);
        Assert.Equal("Full version only", Scene.Feedback);
        Assert.False(tank.IsBeingDriven);

        UnityEngine.Object.Destroy(tank.GetComponent<DemoRequirement>());
        tank.GetComponent<LevelRequirement>().Level = 2;
        // Unity's Object.Destroy removes the component at the end of the frame, so one frame
        // passes before the next press.
        Scene.Frames(1);
        World.PressE();
        Assert.True(tank.IsBeingDriven);
        Assert.False(VehicleDetector.instance.GetComponent<FPSMouseLook>().enabled);
    }

    /// <summary>
    /// Compares within 0.01 units, which allows for float error in the camera maths.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void ChaseCamerasFollowAndClamp()
    {
        World.New();
        VehicleBehaviour tank = Facing<VehicleBehaviour>("Tank", 5);
        GameObject hands = VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle[0];
        World.PressE();
        tank.transform.position = Vector3.zero;
        // Mouse Y of -500 drives the pitch to its clamp of 20 degrees down, and +500 drives it to
        // 280, which is 80 degrees up. The chase camera is expected at turret + (-2, 2, -8).
        Input.SetAxis("Mouse Y", -500);
        Scene.Frames(2);
        Near(tank.turret.position + new Vector3(-2, 2, -8), VehicleDetector.instance.transform.position);
        Assert.Equal(20f, VehicleDetector.instance.transform.eulerAngles.x, 2);
        Assert.False(hands.activeSelf);
        Input.SetAxis("Mouse Y", 500);
        Scene.Frames(1);
        Assert.Equal(280f, VehicleDetector.instance.transform.eulerAngles.x, 2);
        Input.SetAxis("Mouse Y", 0);
        Scene.Frames(5);
        World.PressE();
        Scene.Frames(1);
        // Leaving the tank is expected to turn the hands back on.
        Assert.True(hands.activeSelf);

        World.New();
        HelicopterBehaviour heli = Facing<HelicopterBehaviour>("Heli", 5);
        World.PressE();
        heli.transform.position = new Vector3(0, 10, 0);
        Input.SetAxis("Mouse X", 500);
        Input.SetAxis("Mouse Y", 500);
        Scene.Frames(1);
        // With the helicopter at y=10, the camera is expected 7 above it and 6 behind it. One
        // frame of full mouse input gives a pitch of 280 and a yaw of 70.
        Near(new Vector3(0, 17, -6), VehicleDetector.instance.transform.position);
        Near(new Vector3(280, 70, 0), VehicleDetector.instance.transform.eulerAngles);
        Assert.False(VehicleDetector.instance.GetComponent<FPSMouseLook>().enabled);
    }

    [Fact]
    public void TeamColoursFollowTheTeam()
    {
        World.New();
        VehicleBehaviour red = World.Spawn<VehicleBehaviour>("Tank", Vector3.zero, "Red");
        HelicopterBehaviour blue = World.Spawn<HelicopterBehaviour>("Heli", Vector3.zero, "Blue");
        Scene.Frames(1);
        // Red should get TeamA with a full red channel. Blue should get TeamB with the cyan tint,
        // whose red channel is 0. A name other than Red, such as Green, is expected to fall to
        // TeamB.
        Assert.Equal((World.TeamA, 1f), (red.ModelRenderer.material.mainTexture, red.ModelRenderer.material.color.r));
        Assert.Equal((World.TeamB, 0f), (blue.ModelRenderer.material.mainTexture, blue.ModelRenderer.material.color.r));
        red.teamName = "Green";
        Scene.Frames(1);
        Assert.Same(World.TeamB, red.ModelRenderer.material.mainTexture);
    }
}
