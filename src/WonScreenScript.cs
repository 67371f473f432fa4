/*
 * When the win screen starts, it raises a "Counter" pref unless "Rate" exists, starting it at 0
 * the first time. It then shows the final score and stores it as the best score if none is stored
 * or it is higher. RePlay starts a fade that reloads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WonScreenScript : MonoBehaviour
{
    public GameObject RateApp;
    public Image Fader;
    public Text Result;

    Security Sec;

    void Start()
    {
        Sec = GameObject.Find("EventSystem").GetComponent<Security>();
        if (!PlayerPrefs.HasKey("Rate"))
        {
            if (PlayerPrefs.HasKey("Counter"))
            {
                PlayerPrefs.SetInt("Counter", PlayerPrefs.GetInt("Counter") + 1);
            }
            else
            {
                PlayerPrefs.SetInt("Counter", 0);
            }
        }
        PlayerPrefs.Save();
        Result.text = Sec.Score.ToString();
        if (!PlayerPrefs.HasKey("BestScore") || Sec.Score > PlayerPrefs.GetFloat("BestScore"))
        {
            PlayerPrefs.SetFloat("BestScore", Sec.Score);
        }
        PlayerPrefs.Save();
    }
    public void RePlay()
    {
        StartCoroutine(FadeScreen());
    }
    IEnumerator FadeScreen()
    {
        for (float i = 0; i <= 100; i++)
        {
            Fader.color = new Color(Fader.color.r, Fader.color.g, Fader.color.b, i/100);
            // Alpha rises 0.01 per step, so the scene reloads at alpha 0.09, about 0.1s into the
            // fade.
            if (i == 9)
            {
                SceneManager.LoadScene(0);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
