using UnityEngine;

/// <summary>
/// Spins about its up axis at angular_velocity degrees per second.
/// </summary>
public class RotateObject : MonoBehaviour
{
    // Angular velocity
    public float angular_velocity = 4000;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //This rotates the spawn point
        transform.localEulerAngles += transform.up * angular_velocity * Time.deltaTime;
    }

}
