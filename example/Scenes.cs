// The host's build settings: each scene made in code with the objects, names and values that the
// engine's editor would have saved. Art is a blank placeholder box.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public static class Scenes
{
    /// <summary>
    /// Star i, named i + 1, needs starScores[i]: 1000, 2500 and 5000.
    /// </summary>
    static readonly int[] starScores = { 1000, 2500, 5000 };
    /// <summary>
    /// One template car per value, in order: Car1 is worth 100 and Car9 2000.
    /// </summary>
    static readonly float[] carValues = { 100, 150, 200, 250, 400, 500, 800, 1200, 2000 };

    public static void Register()
    {
        // Cleared so a second call doesn't add the scenes twice; index 0 is the menu, and 1 to 4
        // are Level1 to Level4, all built by Level.
        Engine.scenes.Clear();
        Engine.scenes.Add(("Menu", Menu));
        for (int i = 1; i <= 4; i++)
        {
            Engine.scenes.Add(("Level" + i, Level));
        }
    }

    public static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject made = new GameObject(name);
        // worldPositionStays false keeps the position local to the parent; a null parent makes a
        // root object.
        made.transform.SetParent(parent, false);
        made.transform.localPosition = position;
        return made;
    }

    static void Stars(Transform parent)
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject star = Make((i + 1).ToString(), parent);
            star.AddComponent<Image>();
            star.AddComponent<ScoreRequired>().score = starScores[i];
        }
    }

    static GameObject Camera(Vector3 position)
    {
        GameObject camera = Make("Main Camera", null, position);
        // Camera.main finds the camera by this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<UnityEngine.Camera>();
        return camera;
    }

    // A closed box, 2 wide, 1.5 high and 4 long: volume 12.
    static Mesh Box() => new Mesh
    {
        vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i % 2 * 2 - 1, (i / 2 % 2 - 0.5f) * 1.5f, i / 4 * 4 - 2)).ToArray(),
        triangles = new[] { 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6 },
    };

    static GameObject Car(string name, Mesh box, Vector3 position)
    {
        GameObject car = Make(name, null, position);
        car.AddComponent<Rigidbody>();
        // Two cars touch once their centres are closer than 5.
        car.AddComponent<SphereCollider>().radius = 2.5f;
        car.AddComponent<CarController>();
        GameObject body = Make("SkyCarBody", Make("SkyCar", car.transform).transform);
        // Every car shares this box; the first dent gives that MeshFilter its own copy, so the
        // other cars keep their shape.
        body.AddComponent<MeshFilter>().sharedMesh = box;
        body.AddComponent<Meshinator>();
        return car;
    }

    public static void Menu()
    {
        // Each entry ends up at MainUI/Levels/ScrollPanel/LevelsHolder/LevelN, with a Record text
        // and three stars.
        Transform levels = Make("Levels", Make("MainUI").transform).transform;
        ScrollRect scroll = Make("ScrollPanel", levels).AddComponent<ScrollRect>();
        levels.gameObject.AddComponent<UnitFillerScript>().unitMenu = scroll;
        Transform holder = Make("LevelsHolder", scroll.transform).transform;
        for (int i = 1; i <= 4; i++)
        {
            Transform entry = Make("Level" + i, holder).transform;
            Make("Record", entry).AddComponent<Text>();
            Stars(Make("Stars", entry).transform);
        }
        Make("Menu").AddComponent<StartGameScript>();
        GameObject car = Make("ShowCar", null, new Vector3(0, 0, 10));
        car.AddComponent<RotateObject>().angular_velocity = 45;
        // The camera at (0, 3, 0) keeps looking at the display car 10 ahead of it, which turns at
        // 45.
        Camera(new Vector3(0, 3, 0)).AddComponent<LookAt>().target = car;
    }

    public static void Level()
    {
        Transform ui = Make("MainUI").transform;
        Make("DrivingPanel", ui).AddComponent<Text>().text = "drag to steer";
        Transform viewing = Make("ViewingPanel", ui).transform;
        // The result panel starts hidden, and so does Finished inside it. Their texts and stars
        // stay out of Show and out of searches over active objects until both are activated.
        viewing.gameObject.SetActive(false);
        Make("ScoreText", viewing).AddComponent<Text>();
        Make("ReStartButton", viewing).AddComponent<Text>().text = "restart";
        GameObject finished = Make("Finished", viewing);
        finished.SetActive(false);
        Stars(finished.transform);

        Mesh box = Box();
        GameObject player = Car("Player", box, Vector3.zero);
        // FindGameObjectWithTag("Player") finds the player car by this tag.
        player.tag = "Player";
        player.AddComponent<UserControlScript>().CarValue = 500;

        GameObject bounty = Make("Bounty");
        bounty.AddComponent<TextMesh>();
        bounty.AddComponent<BountyTextScript>();
        // Taken out of the scene as a template, so only copies made from it are ever active.
        Engine.Prefab(bounty);

        GameObject[] cars = new GameObject[carValues.Length];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = Car("Car" + (i + 1), box, Vector3.zero);
            cars[i].AddComponent<NPCBehaviorScript>().CarValue = carValues[i];
            // Each car leaves the scene with its SkyCar children, as a template for the spawners.
            Engine.Prefab(cars[i]);
        }

        GameManagerScriptOne manager = Make("GameManager").AddComponent<GameManagerScriptOne>();
        manager.bountyObject = bounty;
        manager.cameraOverviewPosition = new Vector3(0, 40, -40);
        // One spawn point sends traffic head-on down the player's road, one across it.
        manager.spawnPoints = new[]
        {
            Spawner(cars, new Vector3(0, 0, 300), 180, new Vector3(0, 0, -300)),
            Spawner(cars, new Vector3(-200, 0, 100), 90, new Vector3(200, 0, 100)),
        };
        // Starts 2 up and 6 behind the origin, where the player car begins.
        Camera(new Vector3(0, 2, -6)).AddComponent<FollowObject>();
    }

    static CarSpawnerScript Spawner(GameObject[] cars, Vector3 position, float heading, Vector3 end)
    {
        GameObject point = Make("SpawnPoint", null, position);
        // Heading 180 at (0, 0, 300) faces -z, toward the waypoint at (0, 0, -300); heading 90 at
        // (-200, 0, 100) faces +x, toward (200, 0, 100).
        point.transform.rotation = Quaternion.Euler(0, heading, 0);
        Make("Marker", point.transform).AddComponent<RotateObject>();
        CarSpawnerScript spawner = point.AddComponent<CarSpawnerScript>();
        spawner.path = new[] { Make("Waypoint", null, end) };
        spawner.cars = cars;
        return spawner;
    }
}
