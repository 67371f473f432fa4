/*
 * xUnit tests that play the game through Program.Run, each starting from an empty PlayerPrefs file
 * in the temp folder and a freshly built scene. Many set Security or EnemySpawner fields directly,
 * such as score, health or enemy positions, then check the text that Screen returns or the values
 * left behind.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    string prefs = Path.GetTempPath() + "game.prefs";

    public GameTests()
    {
        // With the file gone, Load starts from no keys and points later saves at this file.
        File.Delete(prefs);
        PlayerPrefs.Load(prefs);
        Program.Start();
    }

    /// <summary>
    /// Runs every command in order and returns only the last screen.
    /// </summary>
    static string Play(params string[] commands) => commands.Select(Program.Run).ToList().Last();
    static Security Sec => GameObject.Find("EventSystem").GetComponent<Security>();

    static void Shoot(string target, GameObject shooter, int times)
    {
        for (int i = 0; i < times; i++) { Object.Instantiate(shooter.GetComponent<ShootingScript>().Bullet, GameObject.Find(target).transform.position, Quaternion.identity); }
    }

    [Fact]
    public void TitleScreen()
    {
        PlayerPrefs.SetFloat("BestScore", 700);
        Program.Start();
        Assert.Contains("BEST SCORE: 700", Play("wait 1.2"));
        Assert.Null(GameObject.Find("StartPanel"));
    }

    [Fact]
    public void PlanetPick()
    {
        Assert.DoesNotContain("PointHelp", Play("click Ship1", "wait 2"));
        Assert.Contains("PointHelp", Play("click Earth"));
        Assert.Contains("Time: 20", Play("wait 1.5"));
    }

    [Fact]
    public void Countdown()
    {
        Assert.Contains("Time: 15", Play("click Earth", "wait 6.5"));
        Assert.Matches("Score: 0\nships.*\n.*\nenemies: 1", Play("wait 15"));
    }

    [Fact]
    public void EnemyWaves()
    {
        Assert.Contains("enemies: 3", Play("click Earth", "wait 27"));
        Assert.Equal("Red(Clone)", Sec.ES.EnemyList[2].name);
        // Destroy only queues each enemy; they leave at the end of the next frame.
        Sec.ES.EnemyList.ForEach(Object.Destroy);
        Assert.Contains("enemies: 1", Play("wait 0.5"));
    }

    [Fact]
    public void CombatAndRamming()
    {
        Play("click Earth", "wait 24");
        // Moving every enemy onto Ship2 makes their 0.6 spheres overlap it, which Triggers reports
        // as OnTriggerEnter on the next frame.
        Sec.ES.EnemyList.ForEach(e => e.transform.position = GameObject.Find("Ship2").transform.position);
        Shoot("Ship1", Sec.ES.Red, 7);
        Assert.Contains("ships: Ship2 0.", Play("wait 10"));
        Assert.Equal(200, Sec.Score);
    }

    [Fact]
    public void KillReward()
    {
        Play("click Earth", "wait 24");
        Shoot("Green(Clone)", GameObject.Find("Ship1"), 5);
        // At the origin Blue overlaps Earth (0.6 + 5 units), so PlanetPrefs takes 10 health, which
        // the 90 below checks.
        GameObject.Find("Blue(Clone)").transform.position = new();
        Play("wait 0.1");
        Assert.Single(Sec.ES.EnemyList);
        Assert.Equal(100, Sec.Score);
        Assert.Equal(90, Sec.PlanetPref.Health);
    }

    [Fact]
    public void PlanetLossStopsTheCountdown()
    {
        Play("click Earth", "wait 3");
        Sec.PlanetPref.Health = 0;
        Assert.Matches("Time: 19\n.*\n.*Lost\nenemies: 0", Play("wait 30"));
    }

    [Fact]
    public void ShipUpgrade()
    {
        Shoot("Ship1", Sec.ES.Red, 2);
        Sec.Score = 499;
        Assert.Contains("Ship1 0.7,", Play("click Ship1"));
        Sec.Score = 1000;
        Assert.Matches("Ship1 1,.*\nshown: \n", Play("wait 0.1", "click Ship1"));
        Assert.Equal(500, Sec.Score);
    }

    [Fact]
    public void UpgradeNoticeShowsOnce()
    {
        Sec.Score = 1000;
        Assert.Contains("UpgradeNotif", Play("wait 0.1"));
        Sec.UpgradeNotif.SetActive(false);
        Assert.DoesNotContain("UpgradeNotif", Play("wait 0.1"));
    }

    [Fact]
    public void WinStoresABeatenBestAndCountsVisits()
    {
        PlayerPrefs.SetInt("Counter", 3);
        Assert.Contains("Result: 1350\n", Play("click Earth", "wait 100"));
        Assert.Equal(1350, PlayerPrefs.GetFloat("BestScore"));
        Assert.Equal(4, PlayerPrefs.GetInt("Counter"));
    }

    [Fact]
    public void Replay()
    {
        PlayerPrefs.SetFloat("BestScore", 500);
        Sec.Score = 300;
        Sec.ES.Won.SetActive(true);
        Assert.Contains("SCORE: 500\nships", Play("wait 0.1", "replay"));
        Sec.PlanetPref.Health = 0;
        Assert.DoesNotContain("Lost", Play("wait 0.1", "replay"));
        // Reloading the file and rebuilding the scene shows the best of 500 came from disk, not
        // from memory.
        PlayerPrefs.Load(prefs);
        Program.Start();
        Assert.Contains("SCORE: 500", Program.Screen());
    }

    [Fact]
    public void CameraTurnsRoundThePlanet()
    {
        Transform camera = GameObject.Find("Main Camera").transform;
        Play("click Earth", "wait 5");
        Assert.DoesNotContain("PointHelp", Play("drag 45", "wait 5"));
        // The 45-unit drag turns the camera 2·45 = 90° about the up axis in its one held frame, so
        // forward becomes (1, 0, 0) and CameraMoves eases it toward 30 units behind its look
        // target; with Earth at the origin that gives x = −30.
        Assert.Equal(-30, camera.position.x, 0.1);
    }
}
