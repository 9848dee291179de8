// Stand-in for the Unity engine's object model (UnityEngine): game objects in a hierarchy,
// components, behaviours and coroutines; only the members that the game and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // A deep copy of the object's hierarchy and components, placed in the scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)".
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            Transform from = original.transform, to = copy.transform;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            copy.components.AddRange(original.components.Skip(1).Select(c => c.Clone(copy)));
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject, to);
            }
            return copy;
        }

        // Removed at the end of the frame in which its time comes.
        public static void Destroy(Object obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.now + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.scene.Add(this);
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable, and coroutines only pause while the object is inactive,
        /// where Unity stops them.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // This object's and its active children's, depth first.
        public T[] GetComponentsInChildren<T>() =>
            transform.tree.Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        internal Component Clone(GameObject owner)
        {
            // A shallow copy: fields that point at the original's objects keep pointing there,
            // where Unity redirects references inside the copied hierarchy to the copy.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.started = false;
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        internal IEnumerable<Transform> tree => children.SelectMany(c => c.tree).Prepend(this);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];

        // Direct children by name, inactive ones too.
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        // Moves in the object's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = localRotation.inverse * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the named coroutine at once up to its first yield.
        public void StartCoroutine(string methodName)
        {
            Engine.Routine routine = new Engine.Routine { owner = this, body = (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null) };
            Engine.routines.Add(routine);
            Engine.Resume(routine);
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The attribute does nothing here; Unity adds the named component to any object the
        /// behaviour is added to.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
