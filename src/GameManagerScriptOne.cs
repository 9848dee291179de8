using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Runs one level: starts and stops spawners, records hit cars, then tallies bounties, stars and
/// saved progress.
/// </summary>
public class GameManagerScriptOne : MonoBehaviour
{

    private GameObject map;

    //The spawnpoints which should be shut off when game ends; each spawnpoint uses the CarSpawnerScript. Also selected from inspector
    public CarSpawnerScript[] spawnPoints;

    //the pop-up Object of the bounty gotten
    public GameObject bountyObject;

    private Camera mainCam;

    //Score in the level
    [NonSerialized]
    protected float score;
    public float Score { get => score; set => score = value; }

    //List of hit parked cars
    protected List<GameObject> hits;

    //The car, which the player is driving in (N.B Is only used as reference, to get the initial volume, current volume and value of the car)
    UserControlScript userCar;

    //Flag for checking if the counter which increases the score text should still be running
    bool scoreCounterIsRunning;

    GameObject mainUI;
    GameObject drivingPanelUI;
    GameObject viewPanelUI;

    //Stars in the finished panel
    Image firstStar;
    Image secondStar;
    Image thirdStar;

    //Buttons
    GameObject restartButton;

    //Panel which shows up when you finish the level
    GameObject finishedPanel;

    //Position of the camera which does the "view of the level"
    public Vector3 cameraOverviewPosition;


    //Add the GameObject which was struck into the "Hits" list
    public void addHits(GameObject hit)
    {
        // A car struck several times is stored once, so its bounty is counted once.
        if (!hits.Contains(hit))
        {
            hits.Add(hit);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        mainCam = Camera.main;
        map = GameObject.Find("Map");


        hits = new List<GameObject>();
        mainUI = GameObject.Find("MainUI");
        // These child names must match the scene exactly; a renamed child makes Start fail here.
        drivingPanelUI = mainUI.transform.Find("DrivingPanel").gameObject;
        viewPanelUI = mainUI.transform.Find("ViewingPanel").gameObject;
        finishedPanel = viewPanelUI.transform.Find("Finished").gameObject;
        restartButton = viewPanelUI.transform.Find("ReStartButton").gameObject;
        firstStar = finishedPanel.transform.Find("1").GetComponent<Image>();
        secondStar = finishedPanel.transform.Find("2").GetComponent<Image>();
        thirdStar = finishedPanel.transform.Find("3").GetComponent<Image>();


        // Needs an object tagged Player that carries UserControlScript.
        userCar = GameObject.FindGameObjectWithTag("Player").GetComponent<UserControlScript>();


    }


    //Stops all the spawners and enables the overview camera of the level
    public void StopCarSpawners()
    {
        //Set the camera to the overview position
        mainCam.transform.position = cameraOverviewPosition;

        //Stops following the player, so the camera circles over the level instead
        mainCam.GetComponent<FollowObject>().driving = false;

        drivingPanelUI.SetActive(false);
        viewPanelUI.SetActive(true);

        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("WaitForCrashes");
    }

    public void StartCarSpawners()
    {
        //Activates the Coroutine in every spawn-point in the current level
        foreach (CarSpawnerScript spawnPoint in spawnPoints)
        {
            // Started on the spawner itself, so its StopAllCoroutines in WaitForCrashes can end
            // it.
            spawnPoint.StartCoroutine("CarSpawner");
        }
    }


    public void ReStartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ReturnToMainMenu()
    {
        // Build index 0 is the main menu.
        SceneManager.LoadScene(0);
    }



    //Goes through the WaitForCrashes coroutine which stops the spawners and shows the camera view of the level, where the player can see the earned bounty
    IEnumerator WaitForCrashes()
    {
        //Wait 3 seconds, to wait until the cars which are still driving has collided
        yield return new WaitForSeconds(3);

        //Stops the car spawners
        foreach (CarSpawnerScript s in spawnPoints)
        {
            // Spawning runs 3 seconds past the stop, then 7 more seconds pass before scoring.
            s.StopAllCoroutines();
        }

        //Wait 7 seconds, until the crashes has ended
        yield return new WaitForSeconds(7);

        // Set before the counter starts so it keeps waiting while bounties arrive one second
        // apart.
        scoreCounterIsRunning = true;
        StartCoroutine("IncreaseScoreText");

        //Goes through the hit objects, counts the bounty and pops the TextBox with the bounty png.
        foreach (GameObject o in hits)
        {
            //Get the NPC-script in order to get the values of the mesh (car)
            NPCBehaviorScript c = o.GetComponent<NPCBehaviorScript>();

            //Get the current volume as well initial volume 
            float startVol = c.initialVolume;
            // Bounty is CarValue times the fraction of volume lost, e.g. volume 10 to 7.5 with
            // value 1000 gives 250. Assumes initialVolume is nonzero.
            float currVol = c.GetMeshVolume();

            //Calculate difference in volume
            float difVol = startVol - currVol;

            //Calculate the bounty of the car. Percentage of currently lost volume of a car multiplied by the respective car value
            float bounty = c.CarValue * (difVol / startVol);

            
            //Instantiates the bounty UI related to the car which was hit. Moves its objects up, and sets the right angle
            GameObject t = Instantiate(bountyObject, o.transform.position + 10 * Vector3.up, Camera.main.transform.rotation);

            //Writes down the bounty.
            t.GetComponent<TextMesh>().text = ((int)bounty) + " $";



            //Increase the score according to bounty of the crashed car.
            Score += bounty;

            //waits a second, so it looks nicer when the counter increases over time
            yield return new WaitForSeconds(1);

        }


        //Repeat the same as above, except it does for the user clar (player). Done as the player cannot be added to the list
        float startPlayerVolume = userCar.initialVolume;
        // The player's car is never in hits, so it is scored separately with the same formula.
        float currPlayerVolume = userCar.GetMeshVolume();


        float diffPlayerVol = startPlayerVolume - currPlayerVolume;


        float playerBounty = userCar.CarValue * (diffPlayerVol / startPlayerVolume);


        GameObject playerBountyText = Instantiate(bountyObject, userCar.gameObject.transform.position + 10 * Vector3.up, Camera.main.transform.rotation);

        // The cast drops the fraction for display only; Score keeps the unrounded bounty.
        playerBountyText.GetComponent<TextMesh>().text = ((int)playerBounty) + " $";


        Score += playerBounty;

        // Cleared after the last addition, so the counter stops once it reaches Score.
        scoreCounterIsRunning = false;


        //Set the stars completed in the panel, and sets the high score of the level if it is more than that of the previous
        SetStarsCompleted();
        finishedPanel.SetActive(true);
        restartButton.SetActive(false);
    }

    //Set the stars completed in the panel, and sets the high score of the level if it is more than that of the previous
    private void SetStarsCompleted()
    {
        // Level scenes start at build index 1, so the first level maps to Best1.
        Scene scene = SceneManager.GetActiveScene();

        //Gets the string to the respective level if its highscore should be updated
        string bestName = GetBestName(scene.buildIndex - 1);

        //This sets the level, which was completed (so that you can start that level). Does not allow you to go back level for level. You need to pass a the wanted level
        if (PlayerPrefs.GetInt("Completed") < scene.buildIndex)
        {
            // Completed stores the highest build index finished and never decreases.
            PlayerPrefs.SetInt("Completed", scene.buildIndex);
        }

        //Only set the highscore if the new score is higher than the old.
        if (PlayerPrefs.GetInt(bestName) < Score)
        {
            // A missing key reads as 0, so the first positive score is always saved, truncated to
            // an int.
            PlayerPrefs.SetInt(bestName, (int)Score);
        }


        //Check whether star should be active or not, and set the color appropriately
        if (firstStar.gameObject.GetComponent<ScoreRequired>().score < Score)
        {
            // Comparisons are strict: a score equal to ScoreRequired leaves that star uncoloured.
            // Each star is checked on its own.
            firstStar.color = Color.yellow;
        }
        if (secondStar.gameObject.GetComponent<ScoreRequired>().score < Score)
        {
            secondStar.color = Color.yellow;
        }
        if (thirdStar.gameObject.GetComponent<ScoreRequired>().score < Score)
        {
            thirdStar.color = Color.yellow;
        }
    }


    //Returns the bestname depending on the level
    private string GetBestName(int level)
    {
        if (level == 0)
            return "Best1";
        if (level == 1)
            return "Best2";
        if (level == 2)
            return "Best3";
        if (level == 3)
            return "Best4";

        // Any level outside 0-3 shares Best1.
        return "Best1";
    }


    IEnumerator IncreaseScoreText()
    {
        float amount = 0;

        var scoreText = viewPanelUI.transform.Find("ScoreText").GetComponent<Text>();
        // Keeps running after catching up while bounties may still be added.
        while (amount < Score || scoreCounterIsRunning)
        {
            //Check whether the amount is still below the actual score
            if (amount < Score)
            {
                int addition = 1;

                //Check whether the difference between amount and actual score is larger than 10, to set adition accordingly; makes it faster to count up, if the bounty is higher.
                if (Score - amount > 10)
                {
                    // Steps by a tenth of the remaining gap, e.g. from 0 to 1000: 100, 90, 81,
                    // then 1 per frame once within 10.
                    addition = ((int)Score - (int)amount) / 10;
                }

                //Increase the amount by the given adition
                amount += addition;

                //Set the text of the UI element
                scoreText.text = amount.ToString() + " $";
            }

            // One step per frame.
            yield return null;
        }

    }




}
