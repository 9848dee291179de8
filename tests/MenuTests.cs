/*
 * Opens the menu over prepared PlayerPrefs and checks level entries, records, stars, level
 * loading, list scroll position, the show-car camera and the console command host. Entry finds a
 * level's row by the name "Level" plus its number, and Record and Stars read that row's text and
 * star images.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static Transform Entry(int level) => GameObject.Find("Level" + level).transform;
    static string Record(int level) => Entry(level).Find("Record").GetComponent<Text>().text;
    static bool[] Stars(int level) => Enumerable.Range(0, 3).Select(i => Play.Lit(Entry(level).Find("Stars").GetChild(i).gameObject)).ToArray();

    [Fact]
    public void FreshSaveUnlocksTheFirstLevel()
    {
        PlayerPrefs.DeleteAll();
        Program.Start();
        // A fresh save makes the menu write Completed as 1 and both best keys; level 1 shows
        // record "0", and the locked level 2 leaves its text unset.
        Assert.Equal(1, PlayerPrefs.GetInt("Completed"));
        Assert.True(PlayerPrefs.HasKey("Best1") && PlayerPrefs.HasKey("Best2"));
        Assert.Equal("0", Record(1));
        Assert.Null(Record(2));
    }

    [Fact]
    public void UnlockedLevelsShowBestAndStarsStrictlyAboveTheirScore()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Completed", 4);
        PlayerPrefs.SetInt("Best1", 1000);
        PlayerPrefs.SetInt("Best2", 2500);
        PlayerPrefs.SetInt("Best3", 5000);
        PlayerPrefs.SetInt("Best4", 5001);
        Program.Start();
        Assert.Equal(new[] { "1000", "2500", "5000", "5001" }, Enumerable.Range(1, 4).Select(Record));
        // Thresholds compare strictly, so a best of 5000 lights two stars and 5001 lights all
        // three.
        Assert.Equal(new[] { false, false, false }, Stars(1));
        Assert.Equal(new[] { true, false, false }, Stars(2));
        Assert.Equal(new[] { true, true, false }, Stars(3));
        Assert.Equal(new[] { true, true, true }, Stars(4));
    }

    [Fact]
    public void StartLevelLoadsThatBuildIndex()
    {
        Program.Start();
        Program.Click("StartLevel", 3);
        Program.Wait(Program.FrameTime);
        Assert.Equal(new Scene("Level3", 3), SceneManager.GetActiveScene());
    }

    [Fact]
    public void LevelListOpensAtItsTop()
    {
        Program.Start();
        Assert.Equal(1, GameObject.Find("ScrollPanel").GetComponent<ScrollRect>().verticalNormalizedPosition);
    }

    [Fact]
    public void CameraFacesTheSpinningCar()
    {
        Program.Start();
        Transform car = GameObject.Find("ShowCar").transform, camera = Play.Camera.transform;
        float turned = car.localEulerAngles.y;
        // After one second the camera must face the moved car within half a degree; adding 360
        // before the modulo keeps wrapped angles positive, and about 45 degrees of turn is
        // expected.
        car.position = new Vector3(5, 2, 10);
        Program.Wait(1);
        Assert.InRange(Vector3.Angle(camera.forward, car.position - camera.position), 0, 0.5f);
        Assert.InRange((car.localEulerAngles.y - turned + 360) % 360, 44, 46);
    }

    [Fact]
    public void HostReadsCommandsAndGoesOnAfterBadOnes()
    {
        StringWriter output = new StringWriter();
        // A line with an unknown verb and one with a bad argument each print an error, and the
        // next command still runs.
        Console.SetIn(new StringReader("fly\nwait soon\nshow\n"));
        Console.SetOut(output);
        Program.Main();
        // Standard output is restored so later tests do not write into the captured writer.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal(new[] { "unknown command: fly", "bad command: wait soon", "scene Menu" }, output.ToString().Split('\n').Take(3));
    }
}
