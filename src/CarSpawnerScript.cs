using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class CarSpawnerScript : MonoBehaviour
{
    //Start waypoint
    public GameObject[] path;
    //Prefabs of the cars
    public GameObject[] cars;

    //List of waypoints
    List<Vector3> pathList;

    // Start is called before the first frame update
    void Start()
    {

    }


    //Randomly chooses the car when spawning the car
    int GetRandomNumber()
    {

        //Create a random float from 0 to 1
        float rand = Random.value;

        // Weights: 50% indices 0-3, 20% indices 4-5, 14% index 6, 10% index 7, 6% index 8, so cars
        // needs at least nine prefabs.
        if (rand <= .5f)
        {
            return Random.Range(0, 4);
        }
        else if (rand <= .7f)
        {
            return Random.Range(4, 6);
        }
        else if (rand <= .84f)
        {
            return 6;
        }
        else if (rand <= .94f)
        {
            return 7;
        }
        else return 8;

    }



    /// <summary>
    /// Never ends by itself; runs until the spawner's coroutines are stopped.
    /// </summary>
    IEnumerator CarSpawner()
    {

        //Load all the waypoints to the pathlist 
        pathList = new List<Vector3>();

        foreach (GameObject p in path)
        {
            pathList.Add(p.transform.position);
        }


        //Spawn object one and set the path
        while (true)
        {
            GameObject spawnedCar = Instantiate(cars[GetRandomNumber()], this.transform.position, this.transform.rotation);
            // Every car spawned here gets the same list instance.
            spawnedCar.GetComponent<NPCBehaviorScript>().path = pathList;

            // A new car every 0.7 to 2.5 seconds.
            yield return new WaitForSeconds(Random.Range(.7f, 2.5f));

        }

    }
}
