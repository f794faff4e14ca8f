/*
 * Runs the match clock and the end-of-match sequence, and must sit on the same GameObject as
 * CameraScript. StartTimer arms a 120-second countdown and turns on the bomb rain object. Update
 * counts it down, and at zero StopTimer hides the players, removes their weapon objects, shows the
 * game-over image for one second and then the leaderboard. restart hands control back to
 * CameraScript.ReStart for a new lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Ajastin : MonoBehaviour
{
    public bool Timer;
    public float time;
    public Text TimerUI;
    public Image GameOver;
    public GameObject Leaderboard;
    public GameObject Pommisade;
    public void StartTimer()
    {
        Timer = true;
        time = 120f;
        Pommisade.SetActive(true);
        Leaderboard.SetActive(false);
    }

    public void StopTimer()
    {
        Timer = false;
        TimerUI.text = "0:0:0";
        StartCoroutine(Gameover123());
    }

    IEnumerator Gameover123()
    {
        CameraScript cam = GetComponent<CameraScript>();
        Pommisade.SetActive(false);
        foreach (var item in cam.Players)
        {
            item.SetActive(false);
            Destroy(item.GetComponent<Guns>().wpn);
            
        }
        GameOver.enabled = true;
        yield return new WaitForSeconds(1f);
        GameOver.enabled = false;
        Leaderboard.SetActive(true);
        
        
    }

    public void restart()
    {
        Leaderboard.SetActive(false);
        CameraScript cam = GetComponent<CameraScript>();
        cam.ReStart();

    }

    // Start is called before the first frame update
    void Start()
    {
        GameOver.enabled = false;
        Leaderboard.SetActive(false);
        TimerUI.text = "0:0:0";
    }

    // Update is called once per frame
    void Update()
    {
        if (Timer == true)
        {
            time -= Time.deltaTime;
            // Shows minutes:seconds:hundredths without zero padding, so a time of 75.5 reads
            // 1:15:50.
            TimerUI.text = Mathf.Floor(time / 60).ToString("0")+":"+ Mathf.Floor(time%60).ToString("0")+":"+Mathf.Floor((time - (int)time)*100).ToString("0");
            if (time <= 0)
            {
                // StopTimer clears Timer, so this fires only once per countdown.
                StopTimer();
            }
        }   
    }
}
