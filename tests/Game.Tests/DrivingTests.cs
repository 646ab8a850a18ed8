/*
 * Exercises vehicle play end to end in a simulated scene: entering and leaving, turret aim, firing
 * and weapon switching, streaming state into a remotely owned copy, ramming damage by team,
 * wrecks, and seat data for late joiners. Most tests start from Drive, which builds a fresh world
 * with a local player, spawns a vehicle five units ahead, runs two frames and presses the use key
 * once. CopyOwnedByBob pairs a locally driven vehicle with a copy owned by a second player by
 * serializing the owner and feeding that data to the copy. Assertions come after fixed frame
 * counts, so fire delays and deferred destruction timing are part of what is checked.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DrivingTests
{
    /// <summary>
    /// Returns the spawned component with the player already seated; two frames run before the key
    /// press so the spawned objects are live when the vehicle is entered.
    /// </summary>
    static T Drive<T>(string prefab) where T : Component
    {
        World.New();
        World.Player();
        T v = World.Spawn<T>(prefab, new Vector3(0, 0, 5));
        Scene.Frames(2);
        World.PressE();
        return v;
    }

    /// <summary>
    /// Finds the local player by searching up from the vehicle detector singleton, so it resolves
    /// only while that detector sits on or under a PlayerNetworkController.
    /// </summary>
    static PlayerNetworkController Me => VehicleDetector.instance.GetComponentInParent<PlayerNetworkController>();
    static Bullet[] Shots() => Object.FindObjectsOfType<Bullet>();
    /// <summary>
    /// Counts networked objects by exact GameObject name, so spawned prefabs must be matched with
    /// their "(Clone)" suffix, as in "Rocket(Clone)".
    /// </summary>
    static int Count(string name) => Array.FindAll(Object.FindObjectsOfType<PhotonView>(), v => v.name == name).Length;
    /// <summary>
    /// Positions are compared within 0.01 units rather than exactly, since transform math on floats
    /// need not match bit for bit.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");

    /// <summary>
    /// The owner writes into a writing stream, and that stream's contents are read into the copy,
    /// so state flows one way only. The copy is spawned as Blue and owned by a newly added player;
    /// tests then expect the streamed team to replace Blue. dynamic resolves OnPhotonSerializeView
    /// on the runtime type, so one helper serves both tanks and helicopters.
    /// </summary>
    static T CopyOwnedByBob<T>(string prefab, Photon.MonoBehaviour owner) where T : Photon.MonoBehaviour
    {
        T copy = World.Spawn<T>(prefab, Vector3.zero, "Blue");
        copy.photonView.owner = PhotonNetwork.AddPlayer("Bob", null);
        Scene.Frames(1);
        var stream = new PhotonStream(true, null);
        ((dynamic)owner).OnPhotonSerializeView(stream, default(PhotonMessageInfo));
        ((dynamic)copy).OnPhotonSerializeView(new PhotonStream(false, stream.ToArray()), default(PhotonMessageInfo));
        return copy;
    }

    [Fact]
    public void DrivingTurnsFiresAndExits()
    {
        VehicleBehaviour tank = Drive<VehicleBehaviour>("Tank");
        tank.Weapons.AddRange(new VehicleWeaponSet[8]);
        World.PressE();
        Assert.True(tank.IsBeingDriven);
        Assert.True(tank.GetComponent<RCCCarControllerV2>().engineRunning);
        Assert.Contains(GUI.drawn, d => d.content == tank.CrossHair);

        // Thirty units of horizontal mouse input for one frame and then zero must leave the turret
        // yawed to 30 degrees (to one decimal place), so the turret does not keep turning once
        // input is back to zero.
        Input.SetAxis("Mouse X", 30);
        Scene.Frames(1);
        Input.SetAxis("Mouse X", 0);
        Scene.Frames(1);
        Assert.Equal(30f, tank.turret.eulerAngles.y, 1);

        // Holding fire yields no shot after four frames and exactly one damaging shot after six,
        // so the first shot waits on a delay that ends between frame four and frame six.
        Input.SetMouseButton(0, true);
        Scene.Frames(4);
        Assert.Empty(Shots());
        Scene.Frames(2);
        Assert.True(Assert.Single(Shots()).doDamage);
        // Selecting slot 2 switches the ammo readout to "Rockets", and six more held frames spawn
        // exactly one rocket.
        Input.Press(KeyCode.Alpha2);
        Scene.Frames(6);
        Assert.Equal("Rockets", AmmoDisplay.instance.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(1, Count("Rocket(Clone)"));
        Input.SetMouseButton(0, false);

        // Exiting the tank at (0,0,5) puts the player 5 units along negative x at (-5,0,5); the
        // body and character controller come back, camera and ammo modes return to Player and the
        // engine stops.
        World.PressE();
        Near(new Vector3(-5, 0, 5), Me.transform.position);
        Assert.True(Me.Body.activeSelf && Me.GetComponent<CharacterController>().enabled);
        Assert.Equal((CameraMode.Player, AmmoDisplayMode.Player, false), (VehicleDetector.instance.mode, AmmoDisplay.instance.mode, tank.GetComponent<RCCCarControllerV2>().engineRunning));
        // The crosshair is still drawn on the exit frame, so the check waits one more frame.
        Scene.Frames(1);
        Assert.DoesNotContain(GUI.drawn, d => d.content == tank.CrossHair);
    }

    [Fact]
    public void ACopyFollowsTheOwnersStream()
    {
        // The owner fires for six frames and moves to z = 20 before the copy is made, so the
        // stream carries driving state, position and shots.
        VehicleBehaviour tank = Drive<VehicleBehaviour>("Tank");
        Input.SetMouseButton(0, true);
        Scene.Frames(6);
        tank.transform.position = new Vector3(0, 0, 20);
        VehicleBehaviour copy = CopyOwnedByBob<VehicleBehaviour>("Tank", tank);
        // The copy reads "Red" from the owner's stream although it was spawned as Blue, and shows
        // as driven with its engine on.
        Assert.Equal(("Red", true, true), (copy.teamName, copy.IsBeingDriven, copy.GetComponent<RCCCarControllerV2>().engineRunning));
        Scene.Frames(6);
        // Six frames later the copy has moved toward the streamed z = 20 (checked loosely as above
        // 19) and its shots exist but do no damage.
        Assert.True(copy.transform.position.z > 19);
        Assert.Contains(Shots(), b => !b.doDamage);

        var stream = new PhotonStream(true, null);
        tank.OnPhotonSerializeView(stream, default);
        object[] data = stream.ToArray();
        // The eleventh serialized value is replaced with 99; after reading it and one frame, the
        // copy's current weapon must still be "Cannon".
        data[10] = 99;
        copy.OnPhotonSerializeView(new PhotonStream(false, data), default);
        Scene.Frames(1);
        Assert.Equal("Cannon", copy.CurWeapon.Name);
    }

    [Theory]
    [InlineData("Tank")]
    [InlineData("Heli")]
    public void RammingHurtsOnlyTheOtherTeam(string prefab)
    {
        // Rigidbody is requested so the test can set velocity directly; both the tank and the
        // helicopter prefab run the same checks.
        Rigidbody vehicle = Drive<Rigidbody>(prefab);
        // Builds an active player object whose network owner carries the given TeamName property,
        // with damage handling attached.
        PlayerDamage Other(string team)
        {
            GameObject g = Scene.Obj(team);
            g.AddComponent<PhotonView>().owner = PhotonNetwork.AddPlayer(team, Scene.Props("TeamName", team));
            g.AddComponent<PlayerNetworkController>();
            PlayerDamage d = g.AddComponent<PlayerDamage>();
            g.SetActive(true);
            return d;
        }
        PlayerDamage mate = Other("Red"), enemy = Other("Blue");
        // A child named Body under the enemy takes the second contact, so hitting a child part
        // still damages its parent player.
        GameObject body = new GameObject("Body");
        body.transform.parent = enemy.transform;
        vehicle.velocity = new Vector3(0, 0, 2);
        Engine.Contact(vehicle.gameObject, mate.gameObject, Vector3.zero);
        Engine.Contact(vehicle.gameObject, body, Vector3.zero);
        // The teammate stays at 100 while the enemy drops to 50 from the single hit on its child.
        Assert.Equal((100f, 50f), (mate.Health, enemy.Health));
        // A second hit kills the enemy, recording one death on its owner and one kill on the local
        // player.
        Engine.Contact(vehicle.gameObject, enemy.gameObject, Vector3.zero);
        Assert.Equal((1, 1), (enemy.photonView.owner.customProperties["Deaths"], PhotonNetwork.player.customProperties["Kills"]));
    }

    [Fact]
    public void HelicopterRestsOnTheGroundAndExitsAboveLeft()
    {
        World.New();
        World.Player();
        HelicopterBehaviour heli = World.Spawn<HelicopterBehaviour>("Heli", new Vector3(0, 0, 5));
        HelicopterBehaviour high = World.Spawn<HelicopterBehaviour>("Heli", new Vector3(50, 20, 0));
        Scene.Frames(2);
        // A helicopter spawned on the ground at y = 0 has position and rotation frozen after two
        // frames, while one spawned at y = 20 stays unconstrained.
        Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, heli.GetComponent<Rigidbody>().constraints);
        Assert.Equal(RigidbodyConstraints.None, high.GetComponent<Rigidbody>().constraints);

        World.PressE();
        heli.Weapons.AddRange(new VehicleWeaponSet[8]);
        // Rotor speeds are set by hand so the copy made below can be checked for receiving 900 and
        // 450 through the stream.
        heli.GetComponent<HelicopterController>().MainRotorController.RotarSpeed = 900;
        heli.GetComponent<HelicopterController>().SubRotorController.RotarSpeed = 450;
        Input.SetMouseButton(0, true);
        Scene.Frames(6);
        Input.SetMouseButton(0, false);
        Assert.True(Assert.Single(Shots()).doDamage);
        Input.Press(KeyCode.Alpha2);
        Input.SetMouseButton(0, true);
        Scene.Frames(6);
        Input.SetMouseButton(0, false);
        Assert.True(Array.Find(Shots(), b => b.name == "Rocket(Clone)").doDamage);
        Assert.True(heli.GetComponent<AudioSource>().isPlaying);
        HelicopterController copy = CopyOwnedByBob<HelicopterBehaviour>("Heli", heli).GetComponent<HelicopterController>();
        Assert.Equal((900f, 450f, "Red"), (copy.MainRotorController.RotarSpeed, copy.SubRotorController.RotarSpeed, copy.GetComponent<HelicopterBehaviour>().teamName));

        // Exiting at (0,10,0) lands the player at (-5,12,0): 5 units along negative x and 2 above
        // the helicopter.
        heli.transform.position = new Vector3(0, 10, 0);
        World.PressE();
        Near(new Vector3(-5, 12, 0), Me.transform.position);
        Assert.Equal(CameraMode.Player, VehicleDetector.instance.mode);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    [InlineData(false, true)]
    public void AWreckedVehicleKillsItsDriverOnce(bool byBob, bool exited)
    {
        // The four cases cross who dealt the damage with whether the driver left before the wreck.
        VehicleBehaviour tank = Drive<VehicleBehaviour>("Tank");
        PlayerNetworkController me = Me;
        if (exited)
        {
            Scene.Frames(5);
            World.PressE();
        }
        PhotonPlayer bob = PhotonNetwork.AddPlayer("Bob", null);
        VehicleDamage d = tank.GetComponent<VehicleDamage>();
        // Health starts at 100, so 30 leaves 70; the two following 70-point hits both pass zero,
        // and the second must not add another death or kill.
        d.ApplyDamage(30);
        Assert.Equal(70f, d.Health);
        for (int i = 0; i < 2; i++)
        {
            if (byBob) d.ApplyDamage(70, bob);
            else d.ApplyDamage(70);
        }
        // The local player gets one death only if still inside; the other player gets one kill
        // only when it wrecked an occupied vehicle, otherwise the Kills key stays absent and reads
        // null.
        Assert.Equal((exited ? 0 : 1, byBob && !exited ? 1 : (object)null), (PhotonNetwork.player.customProperties["Deaths"], bob.customProperties["Kills"]));
        Assert.Equal(CameraMode.Player, VehicleDetector.instance.mode);
        Assert.Equal(exited, me.Body.activeSelf);
        Assert.Empty(RoomMultiplayerMenu.instance.ActiveVehicles);
        Scene.Frames(1);
        // Destruction shows after one frame: the tank is gone, and the driver object is destroyed
        // exactly when it was still inside.
        Assert.True(tank == null && (me == null) != exited);
        if (exited) Near(new Vector3(-5, 0, 5), me.transform.position);
        // Exactly one wreck and no ragdoll appear, even when the driver dies inside.
        Assert.Equal((1, 0), (Count("Wreck(Clone)"), Count("Ragdoll(Clone)")));
        Assert.Empty(VehicleHandler.instance.Vehicles);
    }

    [Fact]
    public void TouchKillsAndOnlyDamagingBulletsHurt()
    {
        World.New();
        PlayerNetworkController me = World.Player();
        VehicleBehaviour tank = World.Spawn<VehicleBehaviour>("Tank", new Vector3(20, 0, 0));
        VehicleBehaviour theirs = World.Spawn<VehicleBehaviour>("Tank", new Vector3(40, 0, 0));
        theirs.photonView.owner = PhotonNetwork.AddPlayer("Bob", null);
        GameObject lava = Scene.Make<KillPlayerIfTouch>().gameObject;
        Scene.Frames(1);
        // A non-damaging shell and then a damaging one hit the tank; only the second counts,
        // taking health from 100 to 75.
        foreach (bool damaging in new[] { false, true })
        {
            Bullet shot = Object.Instantiate(Resources.Load<GameObject>("Shell"), Vector3.zero, Quaternion.identity).GetComponent<Bullet>();
            shot.doDamage = damaging;
            Engine.Contact(shot.gameObject, tank.gameObject, Vector3.zero);
        }
        Assert.Equal(75f, tank.GetComponent<VehicleDamage>().Health);

        // Contact with the kill zone destroys the local player and the local tank but leaves the
        // remotely owned tank, giving one death, one ragdoll and one wreck.
        foreach (GameObject g in new[] { me.gameObject, tank.gameObject, theirs.gameObject }) Engine.Contact(lava, g, Vector3.zero);
        Scene.Frames(1);
        Assert.True(me == null && tank == null && theirs != null);
        Assert.Equal((1, 1, 1), (PhotonNetwork.player.customProperties["Deaths"], Count("Ragdoll(Clone)"), Count("Wreck(Clone)")));
        // The shells used above are expected to be gone after they hit.
        Assert.Empty(Shots());
    }

    [Fact]
    public void LateJoinersLearnTheSeats()
    {
        VehicleBehaviour tank = Drive<VehicleBehaviour>("Tank");
        PlayerNetworkController me = Me;
        // The body is shown again by hand so the test can see a new player's arrival hide it.
        me.Body.SetActive(true);
        PhotonNetwork.AddPlayer("Late", null);
        Assert.False(me.Body.activeSelf);

        me.Body.SetActive(true);
        // The list mixes ids that match nothing with the player's and the tank's view ids; the
        // body must still end hidden.
        Object.FindObjectsOfType<PlayerSync>()[0].InitPlayersInVehicleList(new[] { 4242, 1, me.photonView.viewID, tank.photonView.viewID, 77 });
        Assert.False(me.Body.activeSelf);
    }
}
