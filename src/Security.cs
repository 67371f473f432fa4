/*
 * Keeps the score and the countdown, writes both to the UI every physics step, shows the loss
 * panel once planet health drops below 1, and shows the upgrade notice the first time the score
 * reaches 1000. Timer counts from 20 down to 0, one step per second, then starts the enemy
 * spawner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Security : MonoBehaviour
{
    float BestScore;
    public Text BestValue;
    public float Score;
    public Text text;
    public Text Showtime;
    public int Time;
    public EnemySpawner ES;
    public GameObject UpgradeNotif;
    /// <summary>
    /// Goes from 0 to 1 once, so the upgrade notice is shown at most once per scene load.
    /// </summary>
    int Notif;
    public PlanetPrefs PlanetPref;
    public GameObject Lost;
    void Start()
    {
        // WonScreenScript writes this key, so a new best appears when the scene reloads.
        BestScore = PlayerPrefs.HasKey("BestScore") ? PlayerPrefs.GetFloat("BestScore") : 0;
        BestValue.text = "BEST SCORE: " + BestScore.ToString();
    }
    void FixedUpdate()
    {
        if (PlanetPref.Health < 1)
        {
            StopAllCoroutines();
            Lost.SetActive(true);
        }
        if (Score >= 1000 && Notif == 0)
        {
            Notif = 1;
            UpgradeNotif.SetActive(true);
        }
        Showtime.text = Time.ToString();
        text.text = Score.ToString();
    }
    public void RePlay()
    {
        SceneManager.LoadScene(0);
    }
    public IEnumerator Timer()
    {
        for(int i = 20; i > -1; i--)
        {
            Time = i;
            if(i == 0)
            {
                Showtime.gameObject.SetActive(false);
                ES.StartCoroutine(ES.Spawns());
                // The spawner runs Spawns on its own component, so this ends only Timer and other
                // coroutines on this object, before Timer yields again.
                StopAllCoroutines();
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
