// Stand-in for the Unity engine's physics, meshes and rendered components (UnityEngine): bodies
// move by their velocity, spheres touch and rays hit spheres; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class SphereCollider : Component
    {
        public float radius { get; set; } = 0.5f;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<SphereCollider> Spheres() => Engine.Active().SelectMany(g => g.components.OfType<SphereCollider>()).ToList();

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.Active().SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                // Bodies move by their velocity alone: no gravity, mass, forces or pushing apart,
                // unlike Unity.
                body.transform.position += body.velocity * deltaTime;
            }
            List<SphereCollider> spheres = Spheres();
            for (int i = 0; i < spheres.Count; i++)
            {
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    Vector3 between = b.transform.position - a.transform.position;
                    // Any two spheres touch here, even with no Rigidbody on either, which Unity
                    // would need for a collision.
                    if (between.magnitude >= a.radius + b.radius)
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)))
                    {
                        // Newly touching: both are told, each naming the other.
                        Vector3 point = a.transform.position + between * (a.radius / (a.radius + b.radius));
                        Vector3 relative = Velocity(a) - Velocity(b);
                        Touch(a, b, point, relative);
                        Touch(b, a, point, relative * -1);
                    }
                }
            }
        }

        static Vector3 Velocity(Component c) => c.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero;

        static void Touch(SphereCollider self, SphereCollider other, Vector3 point, Vector3 relative)
        {
            Collision collision = new Collision { gameObject = other.gameObject, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point } } };
            Engine.Send(self.gameObject.components.OfType<MonoBehaviour>(), "OnCollisionEnter", collision);
        }

        // The nearest sphere ahead, skipping spheres that hold the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 ray = direction.normalized;
            foreach (SphereCollider sphere in Spheres())
            {
                Vector3 toCentre = sphere.transform.position - origin;
                float along = Vector3.Dot(toCentre, ray), radius = sphere.radius;
                float aside = Vector3.Dot(toCentre, toCentre) - along * along;
                if (toCentre.magnitude <= radius || along < 0 || aside > radius * radius)
                {
                    continue;
                }
                float distance = along - MathF.Sqrt(radius * radius - aside);
                if (hitInfo.transform == null || distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { distance = distance, transform = sphere.transform };
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
    }

    public class MeshFilter : Component
    {
        bool ownMesh;

        public Mesh sharedMesh { get; set; }

        // Makes this filter's own copy on first use, so the shared mesh stays as it is.
        public Mesh mesh
        {
            get
            {
                if (!ownMesh)
                {
                    sharedMesh = new Mesh { vertices = (Vector3[])sharedMesh.vertices.Clone(), triangles = sharedMesh.triangles };
                    ownMesh = true;
                }
                return sharedMesh;
            }
        }
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
