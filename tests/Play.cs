// Plays the game through the host's scenes and frames, as a user would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static GameObject Camera => UnityEngine.Camera.main.gameObject;
    public static GameManagerScriptOne Manager => GameObject.Find("GameManager").GetComponent<GameManagerScriptOne>();
    public static List<GameObject> Cars => Engine.Active().Where(g => g.GetComponent<NPCBehaviorScript>() != null).ToList();

    // A fresh save, the menu, then the level through its button.
    public static void Level(int level = 1)
    {
        PlayerPrefs.DeleteAll();
        Program.Start();
        Program.Click("StartLevel", level);
        Program.Wait(0.04f);
    }

    public static void Mouse(float x, bool? pressed = null)
    {
        Input.mousePosition = new Vector3(x, 0, 0);
        if (pressed != null)
        {
            Input.SetMouseButton(pressed.Value);
        }
    }

    // A copy of the dearest car prefab, driving toward the goal.
    public static GameObject Car(Vector3 position, float heading, Vector3 goal)
    {
        GameObject prefab = Manager.spawnPoints[0].cars[8];
        GameObject car = Object.Instantiate(prefab, position, Quaternion.Euler(0, heading, 0));
        car.GetComponent<NPCBehaviorScript>().path = new List<Vector3> { goal };
        return car;
    }

    // A car comes head-on at the player; runs frames until the crash.
    public static NPCBehaviorScript Crash()
    {
        GameObject car = Car(new Vector3(0, 0, 30), 180, new Vector3(0, 0, -300));
        for (int i = 0; i < 200 && Camera.GetComponent<FollowObject>().driving; i++)
        {
            Program.Wait(Program.FrameTime);
        }
        return car.GetComponent<NPCBehaviorScript>();
    }

    public static List<GameObject> Hits() =>
        (List<GameObject>)typeof(GameManagerScriptOne).GetField("hits", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Manager);

    public static bool Lit(GameObject star) => star.GetComponent<UnityEngine.UI.Image>().color == Color.yellow;
}
