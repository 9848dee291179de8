/*
 * Fills in a level-select menu from saved PlayerPrefs and loads a chosen scene; Start finds the
 * level list under MainUI, seeds default keys, then shows each unlocked level's best score and
 * lights its stars.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartGameScript : MonoBehaviour
{
    private GameObject mainUI;
    private GameObject levelsHolder;
    // Use this for initialization
    void Start()
    {
        mainUI = GameObject.Find("MainUI");
        levelsHolder = mainUI.transform.Find("Levels").transform.Find("ScrollPanel").transform.Find("LevelsHolder").gameObject;

        // Defaults must exist before InitLevelsImages reads them, and seeding Completed to 1 means
        // the first level entry is filled in on a fresh install.
        CheckPlayerPrefs();
        InitLevelsImages();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void CheckPlayerPrefs()
    {
        if (!PlayerPrefs.HasKey("Completed"))
        {
            PlayerPrefs.SetInt("Completed", 1);
        }

        if (!PlayerPrefs.HasKey("Best1"))
        {
            PlayerPrefs.SetInt("Best1", 0);
        }

        if (!PlayerPrefs.HasKey("Best2"))
        {
            PlayerPrefs.SetInt("Best2", 0);
        }

    }

    private int GetBest(int level)
    {
        // Maps a zero-based index to its Best key (0 to Best1, up to 3 to Best4); any other index
        // gives 0, as does PlayerPrefs.GetInt for a key never set.
        if (level == 0)
        {
            return PlayerPrefs.GetInt("Best1");
        }
        if (level == 1)
        {
            return PlayerPrefs.GetInt("Best2");
        }
        if (level == 2)
        {
            return PlayerPrefs.GetInt("Best3");
        }
        if (level == 3)
        {
            return PlayerPrefs.GetInt("Best4");
        }
        return 0;
    }

    private void InitLevelsImages()
    {
        // Child i of LevelsHolder is taken as level i, so the holder needs at least Completed
        // children.
        for(int i = 0; i < PlayerPrefs.GetInt("Completed"); i++)
        {
            Transform level = levelsHolder.transform.GetChild(i);
            Text bestText = level.Find("Record").GetComponent<Text>();
            GameObject star1 = level.Find("Stars").GetChild(0).gameObject;
            GameObject star2 = level.Find("Stars").GetChild(1).gameObject;
            GameObject star3 = level.Find("Stars").GetChild(2).gameObject;

            int best = GetBest(i);
            // The test is strict: with a best of 120 and required scores 100, 150 and 200, only
            // the first star turns yellow, and a best of exactly 100 lights none.
            if(best > star1.GetComponent<ScoreRequired>().score)
            {
                star1.GetComponent<Image>().color = Color.yellow;
            }
            if (best > star2.GetComponent<ScoreRequired>().score)
            {
                star2.GetComponent<Image>().color = Color.yellow;
            }
            if (best > star3.GetComponent<ScoreRequired>().score)
            {
                star3.GetComponent<Image>().color = Color.yellow;
            }
            bestText.text = best.ToString();

        }
    }

    public void StartLevel(int level)
    {
        SceneManager.LoadScene(level);
    }
}
