/*
 * Drives a non-player car toward path[0] and reacts to crashes. Start pushes the rigidbody forward
 * and caches the controller, the SkyCar holder, the game manager and the body's mesh volume.
 * Update steers toward path[0], braking when the forward raycast hits something within a
 * speed-based distance. After any collision clears canDrive, it calls Move with only the fourth
 * argument set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Vehicles.Car
{
    public class NPCBehaviorScript : MonoBehaviour
    {

        public List<Vector3> path;
        private CarController m_Car; // the car controller we want to use

        private Transform carpartHolder;
        public Meshinator[] carparts;
        [System.NonSerialized]
        public float initialVolume;
        private GameManagerScriptOne gameManager;
        bool canDrive = true;

        [SerializeField]
        protected float carValue;
        public float CarValue
        {
            get { return carValue; }
            set
            {
                carValue = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            GetComponent<Rigidbody>().velocity = transform.forward * 30;

            m_Car = GetComponent<CarController>();

            carpartHolder = transform.Find("SkyCar");
            gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScriptOne>();
            initialVolume = GetMeshVolume();
            carparts = carpartHolder.GetComponentsInChildren<Meshinator>();


        }

        public float GetMeshVolume()
        {
            Mesh mesh = carpartHolder.transform.Find("SkyCarBody").GetComponent<MeshFilter>().sharedMesh;
            return CalculateMeshVolume(mesh);
        }

        /// <summary>
        /// The tetrahedron between the triangle and the origin has a signed volume of one sixth of
        /// the triple product p1·(p2×p3), expanded here term by term.
        /// </summary>
        private float SignedVolumeOfTriangle(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            float v321 = p3.x * p2.y * p1.z;
            float v231 = p2.x * p3.y * p1.z;
            float v312 = p3.x * p1.y * p2.z;
            float v132 = p1.x * p3.y * p2.z;
            float v213 = p2.x * p1.y * p3.z;
            float v123 = p1.x * p2.y * p3.z;
            return (1.0f / 6.0f) * (-v321 + v231 + v312 - v132 - v213 + v123);
        }

        private float CalculateMeshVolume(Mesh mesh)
        {
            float volume = 0;
            Vector3[] vertices = mesh.vertices;
            int[] triangles = mesh.triangles;
            // Over a closed mesh these tetrahedra cancel outside the surface and sum to the
            // enclosed volume; the sign follows triangle winding, hence the Abs below.
            for (int i = 0; i < mesh.triangles.Length; i += 3)
            {
                Vector3 p1 = vertices[triangles[i + 0]];
                Vector3 p2 = vertices[triangles[i + 1]];
                Vector3 p3 = vertices[triangles[i + 2]];
                volume += SignedVolumeOfTriangle(p1, p2, p3);
            }

            Transform body = carpartHolder.transform.Find("SkyCarBody");
            Vector3 scale = body.localScale;
            // Only the body's own localScale is applied, so a scale of (2,1,1) doubles the result.
            volume = volume * scale.x * scale.y * scale.z;
            return Mathf.Abs(volume);
        }


        public void OnCollisionEnter(Collision collision)
        {
            // Nothing shown sets canDrive back to true, so after the first contact the car stops
            // following its path.
            canDrive = false;

            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity / 2;

            gameManager.addHits(gameObject);
            foreach (Meshinator part in carparts)
            {
                part.OnCollisionEnter(collision);
            }

           

        }

        // Update is called once per frame
        private void Update()
        {

            if (canDrive && GetComponent<Rigidbody>() != null)
            {
                Drive();
            }
            else if(GetComponent<Rigidbody>() != null)
            {
                m_Car.Move(0, 0, 0, 1);
            }

        }

        private float CalculateAngle(Vector3 target)
        {
            Vector3 targetDir = target - transform.position;
            float angle = Vector3.Angle(targetDir, transform.forward);
            // The cross product's y sign tells the side: a target to the right keeps a positive
            // angle, one to the left turns it negative.
            if (Vector3.Cross(targetDir, transform.forward).y > 0)
            {
                angle = -angle;
            }
            return angle;
        }

        private void Drive()
        {
            float accel = 1;
            float brake = 0;


            // Scaled so 45 degrees gives 1; a target 30 degrees to the right gives about 0.67.
            float steering = CalculateAngle(path[0]) / 45;

            RaycastHit hit;

            Physics.Raycast(transform.position + transform.up, transform.forward, out hit);

            // At speed 50 this is 21.75 + 9 − 6.45 = 24.3; below roughly 18.8 it is negative, so
            // no hit distance can trigger braking there.
            float targetDistance = 0.0087f * (m_Car.CurrentSpeed * m_Car.CurrentSpeed) + 0.18f * m_Car.CurrentSpeed - 6.45f;

            // A missed raycast leaves hit.distance at 0, which the second test excludes.
            if (hit.distance < targetDistance && hit.distance > 0)
            {
                accel = 0;
                brake = -1;
            }



            m_Car.Move(steering, accel, brake, 0f);




            // Arrival is a 5-unit box on x and z only, ignoring height.
            if (Mathf.Abs(transform.position.x - path[0].x) < 5 && Mathf.Abs(transform.position.z - path[0].z) < 5)
            {
                Destroy(gameObject);

            }
        }




    }
}
