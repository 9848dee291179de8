using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public Transform target_object;
    public float behind = 6;
    public float above = 2;

    public bool driving = true;

    // Start is called before the first frame update
    void Start()
    {
        if (target_object == null)
            target_object = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Decides if the camera should follow the player, or spin around the car in the overview screen
        if (driving)
        {
            // Uses the target's own axes, so the camera stays behind and above as the car turns.
            transform.position = target_object.position - behind * target_object.forward + above * target_object.up;
            transform.rotation = target_object.rotation;
        }
        else
        {
            transform.LookAt(target_object);
            // Moving sideways while facing the target each frame orbits it at one unit per second.
            transform.Translate(Vector3.right * Time.deltaTime);
        }


    }
}
