// Stand-in for the Standard Assets car controller (UnityStandardAssets.Vehicles.Car), written from
// what the game's car scripts call: it turns the car and drives its Rigidbody along its facing.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        const float topSpeed = 50, acceleration = 10, braking = 30, turnRate = 60;

        public float CurrentSpeed => GetComponent<Rigidbody>().velocity.magnitude;

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            float speed = CurrentSpeed;
            // Turns about its up axis only while it moves, fully from 10 units a second.
            float turn = Mathf.Clamp(steering, -1, 1) * turnRate * Time.deltaTime * Mathf.Clamp(speed / 10, 0, 1);
            transform.rotation = transform.rotation * Quaternion.Euler(0, turn, 0);
            speed += Mathf.Clamp(accel, 0, 1) * acceleration * Time.deltaTime;
            speed += (Mathf.Clamp(footbrake, -1, 0) - Mathf.Clamp(handbrake, 0, 1)) * braking * Time.deltaTime;
            GetComponent<Rigidbody>().velocity = transform.forward * Mathf.Clamp(speed, 0, topSpeed);
        }
    }
}
