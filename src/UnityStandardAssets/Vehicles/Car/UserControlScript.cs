/*
 * Steers the player car by horizontal mouse drag and ties car spawning to the game manager. Update
 * records the press position and a pressed flag, and the first press ever starts the spawners.
 * FixedUpdate reads that flag and, while held, drives at full throttle with steering from the drag
 * distance. The first collision with anything not tagged Road stops the spawners, and every such
 * collision goes to each Meshinator part; once hit, a released mouse gives a Move with only the
 * fourth argument set.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Vehicles.Car
{
    [RequireComponent(typeof(CarController))]
    public class UserControlScript : MonoBehaviour
    {
        private CarController m_Car; // the car controller we want to use

        private Transform carpartHolder;
        private Meshinator[] carparts;


        private float boosts;

        private bool firsthit;
        [System.NonSerialized]
        public float initialVolume;
        private GameManagerScriptOne gameManager;
        private int screenWidth;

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


        private void Start()
        {

            // Cached once here and used to turn drag distance into a fraction of the screen in
            // FixedUpdate.
            screenWidth = Screen.width;


            // get the car controller
            m_Car = GetComponent<CarController>();


            carpartHolder = transform.Find("SkyCar");
            gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScriptOne>();
            initialVolume = GetMeshVolume();
            for (int i = 0; i < carpartHolder.childCount; i++)
            {

                carparts = carpartHolder.GetComponentsInChildren<Meshinator>();


            }
        }

        public float GetMeshVolume()
        {
            Mesh mesh = carpartHolder.transform.Find("SkyCarBody").GetComponent<MeshFilter>().sharedMesh;
            return CalculateMeshVolume(mesh);
        }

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
            for (int i = 0; i < mesh.triangles.Length; i += 3)
            {
                Vector3 p1 = vertices[triangles[i + 0]];
                Vector3 p2 = vertices[triangles[i + 1]];
                Vector3 p3 = vertices[triangles[i + 2]];
                volume += SignedVolumeOfTriangle(p1, p2, p3);
            }

            Transform body = carpartHolder.transform.Find("SkyCarBody");
            Vector3 scale = body.localScale;
            volume = volume * scale.x * scale.y * scale.z;
            return Mathf.Abs(volume);
        }


        public void OnCollisionEnter(Collision collision)
        {
            // Road contacts are ignored entirely, neither stopping spawners nor reaching the
            // parts.
            if (collision.transform.tag != "Road")
            {
                // firsthit lets StopCarSpawners run once and also enables the released branch of
                // FixedUpdate.
                if (!firsthit)
                {
                    gameManager.StopCarSpawners();
                    firsthit = true;
                }
                foreach (Meshinator part in carparts)
                {
                    part.OnCollisionEnter(collision);
                }

            }

        }

        private bool firstPress;
        private float firstPressPos;
        private bool started;

        // Button-down and button-up last a single frame, so they are read every frame
        private void Update()
        {

            if (Input.GetMouseButtonDown(0))
            {
                firstPressPos = Input.mousePosition.x;           
                firstPress = true;
                // started limits StartCarSpawners to the first press; later presses only reset the
                // drag origin.
                if (!started)
                {
                    gameManager.StartCarSpawners();
                    started = true;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                firstPress = false;
            }
        }

        // Fixed update is called in sync with physics
        private void FixedUpdate()
        {
            if (firstPress)
            {
                // On a 1000-pixel screen, pressing at 400 and dragging to 650 gives 0.25, passed
                // on as steering 0.5; a full-width drag gives 2.
                float h = Input.mousePosition.x / screenWidth - firstPressPos / screenWidth;
                // pass the input to the car!
                m_Car.Move(h * 2f, 1f, 0f, 0f);
            }
            else 
            {
                // Before the first hit, a released mouse sends no Move call at all.
                if (firsthit)
                    m_Car.Move(0f, 0f, 0f, 1f);

            }
        }
    }
}
