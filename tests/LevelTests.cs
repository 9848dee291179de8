/*
 * Drives the game from the menu into a level and steps simulated time to check gameplay: traffic
 * spawning and weighted prefab choice, drag steering, computer cars braking and leaving, crash
 * handling, scoring with saved progress, restart and menu buttons, the camera and the bounty
 * label. Each test starts with Play.Level, which clears PlayerPrefs, opens the menu and clicks
 * StartLevel, so no test sees another's save. Program.Wait advances time, and Engine.Frame runs a
 * single frame of a chosen length. Assertions read state only after the waits before them, so the
 * order of steps is part of each check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class LevelTests
{
    [Fact]
    public void FirstPressStartsTrafficOnEverySpawnPointOnce()
    {
        Play.Level();
        // The press falls in a frame without a physics step.
        Play.Mouse(500, true);
        // Two half-length frames carry the press, and the count of two shows one car per spawn
        // point in this level; the release and second press that follow must add none.
        Engine.Frame(Program.FrameTime / 2);
        Engine.Frame(Program.FrameTime / 2);
        Assert.Equal(2, Play.Cars.Count);
        Play.Mouse(500, false);
        Program.Wait(Program.FrameTime);
        Play.Mouse(500, true);
        Program.Wait(Program.FrameTime);
        Assert.Equal(2, Play.Cars.Count);
    }

    [Fact]
    public void DraggingSteersThePlayersCarToThatSide()
    {
        Play.Level();
        Play.Mouse(500, true);
        Program.Wait(0.5f);
        // Dragging right of the press point at x 500 must turn the heading toward +x, and dragging
        // left of it must turn it toward −x.
        Play.Mouse(800);
        Program.Wait(1);
        Assert.True(Play.Player.transform.forward.x > 0.2f);
        Play.Mouse(200);
        Program.Wait(2);
        Assert.True(Play.Player.transform.forward.x < -0.2f);
        // A release in a frame without a physics step ends the steering.
        Play.Mouse(200, false);
        Engine.Frame(Program.FrameTime / 2);
        Engine.Frame(Program.FrameTime / 2);
        // The heading taken after the release must stay exactly equal for a further second, so no
        // steering is left over.
        Vector3 heading = Play.Player.transform.forward;
        Program.Wait(1);
        Assert.Equal(heading, Play.Player.transform.forward);
    }

    [Fact]
    public void SpawnedCarsComeFromTheWeightedPrefabsWithTheSpawnersPath()
    {
        Play.Level();
        Play.Mouse(500, true);
        Program.Wait(Program.FrameTime);
        foreach (CarSpawnerScript spawner in Play.Manager.spawnPoints)
        {
            // Single requires exactly one car within 1 unit of each spawner, which pairs every
            // spawned car with its spawner.
            GameObject car = Play.Cars.Single(c => (c.transform.position - spawner.transform.position).magnitude < 1);
            // The car is a new instance, not one of the spawner's prefabs, yet its CarValue must
            // match one of them.
            Assert.DoesNotContain(car, spawner.cars);
            Assert.Contains(car.GetComponent<NPCBehaviorScript>().CarValue, spawner.cars.Select(c => c.GetComponent<NPCBehaviorScript>().CarValue));
            // Equal compares in order, so the car's path must list the spawner's path positions in
            // the same order.
            Assert.Equal(spawner.path.Select(p => p.transform.position), car.GetComponent<NPCBehaviorScript>().path);
        }

        var pick = typeof(CarSpawnerScript).GetMethod("GetRandomNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // A fixed seed makes the 10000 draws repeatable; nine counters means any index outside
        // 0..8 throws.
        UnityEngine.Random.InitState(7);
        int[] counts = new int[9];
        for (int i = 0; i < 10000; i++)
        {
            counts[(int)pick.Invoke(Play.Manager.spawnPoints[0], null)]++;
        }
        // Indexes are grouped as 0–3, 4–5, 6, 7 and 8; for example, the first group must fall
        // between 4800 and 5200 draws for its 0.5 weight.
        float[] shares = { counts[0..4].Sum(), counts[4..6].Sum(), counts[6], counts[7], counts[8] };
        float[] weights = { 0.5f, 0.2f, 0.14f, 0.1f, 0.06f };
        for (int i = 0; i < weights.Length; i++)
        {
            Assert.InRange(shares[i] / 10000, weights[i] - 0.02f, weights[i] + 0.02f);
        }
        Assert.All(counts, count => Assert.True(count > 0));
    }

    [Fact]
    public void ComputerCarBrakesForWhatIsAheadAndLeavesAtItsWaypoint()
    {
        Play.Level();
        // The blocked car faces +z with a wreck of radius 2.5 at z 16 in its lane, the free car
        // has an empty lane, and the arriving car's only waypoint is 30 ahead.
        GameObject blocked = Play.Car(new Vector3(50, 0, 0), 0, new Vector3(50, 0, 1000));
        Scenes.Make("Wreck", null, new Vector3(50, 0, 16)).AddComponent<SphereCollider>().radius = 2.5f;
        GameObject free = Play.Car(new Vector3(-50, 0, 0), 0, new Vector3(-50, 0, 1000));
        GameObject arriving = Play.Car(new Vector3(100, 0, 0), 0, new Vector3(100, 0, 30));
        Program.Wait(0.3f);
        // After 0.3 s, speed 30 separates a car that braked from one that kept accelerating.
        Assert.True(blocked.GetComponent<CarController>().CurrentSpeed < 29);
        Assert.True(free.GetComponent<CarController>().CurrentSpeed > 31);
        Program.Wait(1);
        // The arriving car is removed once it reaches its waypoint, while the free car is still
        // far from its goal at z 1000.
        Assert.DoesNotContain(arriving, Play.Cars);
        Assert.Contains(free, Play.Cars);
    }

    [Fact]
    public void RoadContactIsIgnored()
    {
        Play.Level();
        // A Road-tagged sphere overlapping the player must leave it driving, keep the driving
        // panel shown and leave its mesh unchanged.
        GameObject road = Scenes.Make("Road", null, new Vector3(0, -1, 0));
        road.tag = "Road";
        road.AddComponent<SphereCollider>().radius = 2;
        Program.Wait(0.1f);
        UserControlScript player = Play.Player.GetComponent<UserControlScript>();
        Assert.True(Play.Camera.GetComponent<FollowObject>().driving);
        Assert.True(GameObject.Find("DrivingPanel").activeSelf);
        Assert.Equal(player.initialVolume, player.GetMeshVolume());
    }

    [Fact]
    public void CrashShowsTheOverviewCrushesCarsAndCountsEachHitCarOnce()
    {
        Play.Level();
        // Play.Crash steps frames until the camera stops driving, for at most 200 frames.
        NPCBehaviorScript car = Play.Crash();
        UserControlScript player = Play.Player.GetComponent<UserControlScript>();
        Assert.InRange((Play.Camera.transform.position - Play.Manager.cameraOverviewPosition).magnitude, 0, 0.1f);
        Assert.False(GameObject.Find("MainUI").transform.Find("DrivingPanel").gameObject.activeSelf);
        Assert.True(GameObject.Find("ViewingPanel").activeSelf);
        Assert.True(player.GetMeshVolume() < player.initialVolume);
        Assert.True(car.GetMeshVolume() < car.initialVolume);

        // Pulled apart and pushed together again: a second contact.
        car.transform.position = new Vector3(0, 0, 20);
        Program.Wait(0.5f);
        car.transform.position = Play.Player.transform.position;
        Program.Wait(1);
        Assert.Equal(new List<GameObject> { car.gameObject }, Play.Hits());
        Assert.InRange(car.GetComponent<CarController>().CurrentSpeed, 0, 0.01f);
    }

    [Fact]
    public void LevelResultScoresCrushedCarsAndSavesProgress()
    {
        Play.Level(2);
        Play.Mouse(500, true);
        Program.Wait(Program.FrameTime);
        Play.Mouse(500, false);
        Play.Crash();
        // New cars still appear 2.9 s after the crash; none appear from 3.1 s to 9.9 s, and no
        // score label is shown by then.
        HashSet<GameObject> seen = Play.Cars.ToHashSet();
        Program.Wait(2.9f);
        Assert.Contains(Play.Cars, c => !seen.Contains(c));
        Program.Wait(0.2f);
        seen = Play.Cars.ToHashSet();
        Program.Wait(6.8f);
        Assert.All(Play.Cars, c => Assert.Contains(c, seen));
        Assert.DoesNotContain(Engine.Active(), g => g.GetComponent<TextMesh>() != null);

        // Each hit car adds CarValue times the share of volume it lost, and the player's car adds
        // the same term; a car worth 100 shrunk from 10 to 7 adds 30.
        float expected = Play.Hits().Select(h => h.GetComponent<NPCBehaviorScript>()).Sum(c => c.CarValue * (c.initialVolume - c.GetMeshVolume()) / c.initialVolume);
        UserControlScript player = Play.Player.GetComponent<UserControlScript>();
        expected += player.CarValue * (player.initialVolume - player.GetMeshVolume()) / player.initialVolume;
        Program.Wait(0.2f);
        // One label shows at 10.1 s; waiting one second per hit plus one lets the tally finish.
        Assert.Single(Engine.Active(), g => g.GetComponent<TextMesh>() != null);
        Program.Wait(Play.Hits().Count + 1);

        GameManagerScriptOne manager = Play.Manager;
        Assert.InRange(manager.Score, expected - 0.01f, expected + 0.01f);
        Assert.True(expected > 0);
        // The number before the first space in the score text must lie between Score and Score +
        // 1.
        Assert.InRange(float.Parse(GameObject.Find("ScoreText").GetComponent<Text>().text.Split(' ')[0]), manager.Score, manager.Score + 1);
        foreach (Transform star in Enumerable.Range(0, 3).Select(i => GameObject.Find("Finished").transform.GetChild(i)))
        {
            // A star is lit exactly when its required score is strictly below the final score.
            Assert.Equal(star.GetComponent<ScoreRequired>().score < manager.Score, Play.Lit(star.gameObject));
        }
        // Finishing level 2 from a fresh save stores Completed as 2 and Best2 as the score cut to
        // an integer.
        Assert.Equal(2, PlayerPrefs.GetInt("Completed"));
        Assert.Equal((int)manager.Score, PlayerPrefs.GetInt("Best2"));
        Assert.Null(GameObject.Find("ReStartButton"));
    }

    [Fact]
    public void LowerScoreKeepsTheBest()
    {
        Play.Level();
        // A stored best and a Completed value above this run's results must both stay unchanged
        // after level 1 ends.
        PlayerPrefs.SetInt("Best1", 1000000);
        PlayerPrefs.SetInt("Completed", 4);
        Play.Crash();
        Program.Wait(20);
        Assert.NotNull(GameObject.Find("Finished"));
        Assert.Equal(1000000, PlayerPrefs.GetInt("Best1"));
        Assert.Equal(4, PlayerPrefs.GetInt("Completed"));
    }

    [Fact]
    public void RestartReloadsTheLevelAndMenuButtonLoadsTheMenu()
    {
        Play.Level(2);
        // Restart must reload Level2 at build index 2 and put the moved player back at the origin.
        Play.Player.transform.position = new Vector3(9, 0, 9);
        Program.Click("ReStartLevel");
        Program.Wait(Program.FrameTime);
        Assert.Equal(new Scene("Level2", 2), SceneManager.GetActiveScene());
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
        Program.Click("ReturnToMainMenu");
        Program.Wait(Program.FrameTime);
        Assert.Equal(new Scene("Menu", 0), SceneManager.GetActiveScene());
    }

    [Fact]
    public void CameraChasesThePlayerThenCirclesIt()
    {
        Play.Level();
        Play.Mouse(500, true);
        Program.Wait(Program.FrameTime);
        Play.Mouse(700);
        Program.Wait(1);
        Transform player = Play.Player.transform, camera = Play.Camera.transform;
        // While driving, the camera sits 6 units behind and 2 units above the player and shares
        // its rotation.
        Assert.InRange((camera.position - (player.position - 6 * player.forward + 2 * player.up)).magnitude, 0, 0.01f);
        Assert.Equal(player.rotation, camera.rotation);

        // Once driving is false, the camera moves about 1 unit per second and keeps the player
        // within 3 degrees of its view.
        Play.Camera.GetComponent<FollowObject>().driving = false;
        Play.Mouse(500, false);
        Vector3 before = camera.position;
        Program.Wait(1);
        Assert.InRange((camera.position - before).magnitude, 0.9f, 1.1f);
        Assert.InRange(Vector3.Angle(camera.forward, player.position - camera.position), 0, 3);
    }

    [Fact]
    public void BountyLabelRisesFadesAndIsRemoved()
    {
        Play.Level();
        // The label must rise more than 5 units in its first second, be about half faded then,
        // reach near-zero alpha by 2.5 s, and be gone by 3.1 s.
        GameObject label = Object.Instantiate(Play.Manager.bountyObject, new Vector3(0, 10, 0), Quaternion.identity);
        Program.Wait(1);
        Assert.True(label.transform.position.y > 15);
        Assert.InRange(label.GetComponent<TextMesh>().color.a, 0.4f, 0.6f);
        Program.Wait(1.5f);
        Assert.Contains(label, Engine.Active());
        Assert.InRange(label.GetComponent<TextMesh>().color.a, 0, 0.02f);
        Program.Wait(0.6f);
        Assert.DoesNotContain(label, Engine.Active());
    }
}
