// Stand-in for the Unity engine's player loop, scene loading and saved preferences (UnityEngine,
// UnityEngine.SceneManagement). The host gives the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wake;
            public int frame;
        }

        // The build settings: a name and a builder for each build index.
        public static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Object obj, double time)> destroys = new List<(Object obj, double time)>();
        internal static double now, physicsTime;
        internal static int activeScene = -1, pendingScene = -1;
        static int frame;

        // Active scene objects, in creation order.
        public static List<GameObject> Active() => scene.Where(g => g.activeInHierarchy).ToList();

        // Takes an object the host made out of the scene, as a template for Instantiate.
        public static void Prefab(GameObject template)
        {
            foreach (Transform t in template.transform.tree)
            {
                scene.Remove(t.gameObject);
            }
        }

        internal static MethodInfo Method(Type type, string name) =>
            type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        // Calls a message method on each started behaviour that has it.
        internal static void Send(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started).ToList())
            {
                Method(behaviour.GetType(), message)?.Invoke(behaviour, args);
            }
        }

        static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Resume(Routine routine)
        {
            routine.frame = frame;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
            }
            else
            {
                routine.wake = now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            // Only Start is sent here; Unity also calls Awake and OnEnable, which this stub never
            // sends.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Method(behaviour.GetType(), "Start")?.Invoke(behaviour, null);
            }
            // Physics runs in fixed steps: none, one or more in a frame, as the frame time adds up.
            Time.deltaTime = Time.fixedDeltaTime;
            while (physicsTime + Time.fixedDeltaTime <= now + 1e-6)
            {
                Send(Behaviours(), "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                physicsTime += Time.fixedDeltaTime;
            }
            Time.deltaTime = deltaTime;
            Send(Behaviours(), "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (routines.Contains(routine) && routine.frame < frame && routine.wake <= now + 1e-6 && routine.owner.gameObject.activeInHierarchy)
                {
                    Resume(routine);
                }
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach ((Object obj, double time) due in destroys.Where(d => d.time <= now + 1e-6).ToList())
            {
                destroys.Remove(due);
                if (due.obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
                else if (due.obj is GameObject gameObject)
                {
                    // No OnDisable or OnDestroy is sent to the destroyed objects, unlike Unity.
                    gameObject.transform.SetParent(null);
                    foreach (Transform t in gameObject.transform.tree)
                    {
                        scene.Remove(t.gameObject);
                        routines.RemoveAll(r => r.owner.gameObject == t.gameObject);
                    }
                }
            }
            if (pendingScene >= 0)
            {
                scene.Clear();
                routines.Clear();
                destroys.Clear();
                Physics.touching.Clear();
                activeScene = pendingScene;
                pendingScene = -1;
                scenes[activeScene].build();
            }
            Input.down = Input.up = false;
        }
    }

    // Kept in a plain file beside the program, so progress lasts between runs.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            // Each set writes the file at once, where Unity holds changes in memory until
            // PlayerPrefs.Save or quitting.
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name, int buildIndex);

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        /// <summary>
        /// An unknown name gives index -1, which cancels any pending load without a message; Unity
        /// logs an error instead.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
        /// <summary>
        /// Before the first load the index is -1 and the list lookup throws, where Unity always has
        /// an active scene.
        /// </summary>
        public static Scene GetActiveScene() => new Scene(Engine.scenes[Engine.activeScene].name, Engine.activeScene);
    }
}
