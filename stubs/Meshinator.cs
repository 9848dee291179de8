// Stand-in for the Meshinator mesh-deformation asset, written from what the game's car scripts call:
// a collision dents this object's own mesh at the contact points.
using UnityEngine;

public class Meshinator : MonoBehaviour
{
    const float reach = 3, softness = 0.02f;

    public void OnCollisionEnter(Collision collision)
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        float impact = collision.relativeVelocity.magnitude * softness;
        foreach (ContactPoint contact in collision.contacts)
        {
            Vector3 point = transform.InverseTransformPoint(contact.point);
            for (int i = 0; i < vertices.Length; i++)
            {
                float nearness = 1 - (vertices[i] - point).magnitude / reach;
                if (nearness > 0)
                {
                    // Inward toward the centre, the more the faster the impact, never past it.
                    vertices[i] = vertices[i] * (1 - Mathf.Clamp(impact * nearness, 0, 1));
                }
            }
        }
        mesh.vertices = vertices;
    }
}
