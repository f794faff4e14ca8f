/*
 * Drives the lobby, the pre-match countdown, camera framing and pausing for four player slots. In
 * the lobby, button toggles slots and counts them, and shows the start button once two or more
 * have joined. Any other button index starts the match: joined players appear with their control
 * scripts off, and Start1 frames each one, counts down, starts the Ajastin clock on the same
 * GameObject and enables control. While Active, Update gathers player positions and Compare moves
 * the camera to frame them. pause toggles play, and ReStart puts everything back into the lobby
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;


public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Players, ActivePlayers, Bars, Pos, xPositions and yPositions are indexed by slot and need at
    /// least as many entries as Players. btn[0] is shown once two slots join, and btn[1] to btn[4]
    /// carry the join labels of slots 0 to 3.
    /// </summary>
    [Header("Pelaajat")]
    public GameObject[] Players;
    [Header("Debug, Aktiiviset pelaajat")]
    public bool[] ActivePlayers;
    [Header("UI Napit")]
    public GameObject[] btn;
    [Header("Kameran Sijoittaminen")]
    public Vector3 Offset;
    [Header("Kameran Sijoittaminen")]
    public Vector3 Center;
    [Header("Debug, 3. 2. 1. GO")]
    public bool Active;
    [Header("Debug, Pelaajien sijainnit")]
    public List<Vector3> Pos;
    [Header("Minimit ja Maximit + etäisyys toisiin")]
    public float maxY;
    [Header("Minimit ja Maximit + etäisyys toisiin")]
    public float maxX;
    [Header("Minimit ja Maximit + etäisyys toisiin")]
    public float minY;
    [Header("Minimit ja Maximit + etäisyys toisiin")]
    public float minX;
    [Header("Minimit ja Maximit + etäisyys toisiin")]
    public float Distance;
    [Header("X Ja Y sijainnit")]
    public float[] xPositions;
    [Header("X Ja Y sijainnit")]
    public float[] yPositions;
    /// <summary>
    /// Number of slots joined in the current lobby; each toggle in button raises or lowers it, and
    /// it is zeroed when the match starts.
    /// </summary>
    private int count;
    [Header("[1. 2. 3. GO] Spritet")]
    public Sprite[] Go;
    [Header("321 Go Objecti")]
    public GameObject Img;
    [Header("Hp ja Energy UI")]
    public GameObject[] Bars;
    [Header("3...2...1... piippuup")]
    public AudioSource piipuup;
    public AudioClip ended;
    public bool paused;
    /// <summary>
    /// Shared debounce for pause presses and lobby joins: each accepted press sets it to 0.3 s and
    /// Update counts it down.
    /// </summary>
    public float pauseCD;
    public GameObject pauseUI;
    /// <summary>
    /// Blocks the pause input from load, and again after ReStart, until Start1 finishes its
    /// countdown.
    /// </summary>
    bool waitPause;
    public GameObject Pommisade;

    private void Start()
    {   
        waitPause = true;
        Active = false;
        paused = false;
        count = 0;
        // Players and bars stay hidden until a match starts, and the start button stays hidden
        // until two slots join.
        btn[0].SetActive(false);
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].SetActive(false);
     
        }
        for (int i = 0; i < Bars.Length; i++)
        {
            Bars[i].SetActive(false);
        }
        
    }

    IEnumerator Start1()
    {
        
        // Moves the camera to each joined player in slot order, one second apiece, before the
        // countdown.
        for (int i = 0; i < ActivePlayers.Length; i++)
        {
            if (ActivePlayers[i] == true)
            {
                transform.position = Players[i].transform.position + Offset;
                yield return new WaitForSeconds(1);
            }
        }
        // Setting Active here ends lobby polling in Update and starts camera framing while the
        // countdown sprites play.
        Active = true;
        piipuup.PlayOneShot(ended);
        Img.SetActive(true);

        // Go[2], Go[1], Go[0] and then Go[3] are shown one second apart, so Go needs at least four
        // sprites.
        Img.GetComponent<Image>().sprite = Go[2];
        yield return new WaitForSeconds(1f);
        Img.GetComponent<Image>().sprite = Go[1];
        yield return new WaitForSeconds(1f);
        Img.GetComponent<Image>().sprite = Go[0];
        yield return new WaitForSeconds(1f);
        Img.GetComponent<Image>().sprite = Go[3];
        // Clock and controls start together after the countdown; FakeStart resets health, energy
        // and kills for each joined player.
        GetComponent<Ajastin>().StartTimer();
        for (int i = 0; i < Players.Length; i++)
        {
            if (ActivePlayers[i] == true)
            {
                Players[i].GetComponent<PlayerMovement>().enabled = true;
                Players[i].GetComponent<PlayerCombat>().enabled = true;
                Players[i].GetComponent<PlayerCombat>().FakeStart();
                Players[i].GetComponentInChildren<NinjaHookv2>().enabled = true;
                Players[i].GetComponent<Melee>().enabled = true;
                Bars[i].SetActive(true);
                Pommisade.SetActive(true);
            }
                
        }
        yield return new WaitForSeconds(0.5f);
        Img.SetActive(false);
        waitPause = false;

    }

    // Update is called once per frame
    void Update()
    {
        
        
        if (Active == true)
        {
            for (int i = 0; i < Players.Length; i++)
            {
                if (ActivePlayers[i] == true) { 
                    Pos[i] = Players[i].transform.position;
                }
                else
                {
                    // Empty slots take the camera position minus the offsets Compare adds, which
                    // is last frame's framing centre in x and y, rather than a fixed point.
                    Pos[i] = transform.position - new Vector3(0, 1+Distance/3, 0) - Offset;
                }
                
            }
            Compare();
        }
        else if (btn[1].activeSelf)
        {
            // In the lobby, while its join buttons show, the Jump button of pad i toggles slot i.
            // Pads are numbered from 1, so the loop runs from 1 to the number of connected joysticks.
            for (int i = 1; i < Input.GetJoystickNames().Length + 1; i++)
            {

                if (Input.GetAxis("Jump P" + i.ToString()) > 0f && pauseCD <= 0f)
                {
                    pauseCD = 0.3f;
                    button(i);
                }
            }
        }

        // paused records which way the next press goes, and the early returns skip this frame's
        // cooldown decrement.
        if (Input.GetAxis("pause") > 0.5f && pauseCD <= 0f && waitPause == false)
        {
            pauseCD = 0.3f;
            if (paused == true)
            {
                pause(true);
                paused = false;
                return;
            }
            else
            {
                pause(false);
                paused = true;
                return;
            }

        }
        if (pauseCD > 0f)
        {
            pauseCD -= Time.deltaTime;
        }

    }

    /// <summary>
    /// resume = true resumes play, false pauses. Freezing all position axes on pause keeps airborne
    /// players from falling while their scripts are off. After time-out a resume brings back no
    /// bars, clock or bomb rain.
    /// </summary>
    public void pause(bool resume)
    {
        bool live = resume && GetComponent<Ajastin>().time > 0;
        pauseUI.SetActive(!resume);
        Pommisade.SetActive(live);
        for (int i = 0; i < Players.Length; i++)
        {
            if (ActivePlayers[i] == true)
            {
                Players[i].GetComponent<PlayerMovement>().enabled = resume;
                Players[i].GetComponent<PlayerCombat>().enabled = resume;
                Players[i].GetComponentInChildren<NinjaHookv2>().enabled = resume;
                Players[i].GetComponent<Melee>().enabled = resume;
                Bars[i].SetActive(live);
                // This is written inside the loop, so with no joined slot the clock's Timer is
                // left as it was.
                GetComponent<Ajastin>().Timer = live;
                if (resume == true)
                {
                    // Resuming keeps z position and all rotation locked, holding players to the
                    // play plane.
                    Players[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                }
                else
                {
                    Players[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
                }
            }

        }
    }

    /// <summary>
    /// Takes the xy box around all slot positions and centres the camera over it. The camera pulls
    /// back along -z and rises by 1 + Distance/3, then Offset is added. For example, points (0,0)
    /// and (6,8) give Distance 10, which puts the camera at (3, 8.33, -4.33) + Offset.
    /// </summary>
    void Compare()
    {
        // xPositions and yPositions need at least Pos.Count entries; Max and Min read the whole
        // arrays.
        for (int i = 0; i < Pos.Count; i++)
        {
            xPositions[i] = Pos[i].x;
            yPositions[i] = Pos[i].y;
        }
        maxX = xPositions.Max();
        maxY = yPositions.Max();
        minX = xPositions.Min();
        minY = yPositions.Min();

        

        // Distance is the diagonal of the box in the xy plane, and Update also uses it next frame
        // to place empty slots.
        Distance = Vector3.Distance(new Vector3(minX, minY, 0), new Vector3(maxX, maxY, 0));
        Center = new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, -(1 + Distance / 3)) + Offset + new Vector3(0,1+Distance/3,0);
        transform.position = Center;
    }

    /// <summary>
    /// Cases 1 to 4 toggle slot i-1 and its join label, adjust count and show btn[0] only when more
    /// than one slot has joined; joining slots 0 and 2, for example, gives count 2 and shows it.
    /// Any other value starts the match. The lobby loop passes pad numbers here, so a fifth
    /// connected pad's Jump also reaches the default branch.
    /// </summary>
    public void button(int i)
    {
        switch (i)
        {

            case 1:
                if (ActivePlayers[0] == true)
                {
                    ActivePlayers[0] = false;
                    count--;
                    btn[1].GetComponentInChildren<Text>().text = "Press (A)";
                    
                }
                else
                {
                    ActivePlayers[0] = true;
                    count++;
                    btn[1].GetComponentInChildren<Text>().text = "OK";
                    
                }

                if (count > 1)
                {
                    btn[0].SetActive(true);
                }
                else
                {
                    btn[0].SetActive(false);
                }
                break;

            case 2:
                if (ActivePlayers[1] == true)
                {
                    ActivePlayers[1] = false;
                    count--;
                    btn[2].GetComponentInChildren<Text>().text = "Press (A)";
                    
                }
                else
                {
                    ActivePlayers[1] = true;
                    count++;
                    btn[2].GetComponentInChildren<Text>().text = "OK";
                
                }

                if (count > 1)
                {
                    btn[0].SetActive(true);
                }
                else
                {
                    btn[0].SetActive(false);
                }
                break;

            case 3:
                if (ActivePlayers[2] == true)
                {
                    ActivePlayers[2] = false;
                    count--;
                    btn[3].GetComponentInChildren<Text>().text = "Press (A)";
                 
                }
                else
                {
                    ActivePlayers[2] = true;
                    count++;
                    btn[3].GetComponentInChildren<Text>().text = "OK";
                    
                }

                if (count > 1)
                {
                    btn[0].SetActive(true);
                }
                else
                {
                    btn[0].SetActive(false);
                }
                break;

            case 4:
                if (ActivePlayers[3] == true)
                {
                    ActivePlayers[3] = false;
                    count--;
                    btn[4].GetComponentInChildren<Text>().text = "Press (A)";
                    
                }
                else
                {
                    ActivePlayers[3] = true;
                    count++;
                    btn[4].GetComponentInChildren<Text>().text = "OK";
                    
                }

                if (count > 1)
                {
                    btn[0].SetActive(true);
                }
                else
                {
                    btn[0].SetActive(false);
                }
                break;

            default:
                // Hiding every button, btn[1] included, also stops the lobby polling in Update.
                for (int i2 = 0; i2 < btn.Length; i2++)
                {
                    btn[i2].SetActive(false);
                }

                for (int i2 = 0; i2 < Players.Length; i2++)
                {
                    if (ActivePlayers[i2] == true)
                    {
                        Players[i2].SetActive(true);
                        Players[i2].GetComponent<PlayerMovement>().enabled = false;
                        Players[i2].GetComponent<PlayerCombat>().enabled = false;
                        Players[i2].GetComponentInChildren<NinjaHookv2>().enabled = false;
                        Players[i2].GetComponent<Melee>().enabled = false;
                        Bars[i2].SetActive(true);
                    }

                }
                // count restarts at zero for the next lobby, while ActivePlayers keeps the joined
                // slots until ReStart clears them.
                count = 0;
                StartCoroutine(Start1());
                break;

        }
        
    }

    /// <summary>
    /// Returns to the lobby. It clears the slots, resets the join labels, shows every button except
    /// btn[0], moves players to spawn and hides players and bars. Clearing Active turns lobby
    /// polling back on, and waitPause blocks pausing until the next countdown.
    /// </summary>
    public void ReStart()
    {
        waitPause = true;
        Pommisade.SetActive(false);
        Active = false;
        btn[1].GetComponentInChildren<Text>().text = "Press (A)";
        btn[2].GetComponentInChildren<Text>().text = "Press (A)";
        btn[3].GetComponentInChildren<Text>().text = "Press (A)";
        btn[4].GetComponentInChildren<Text>().text = "Press (A)";
        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].SetActive(true);
        }
        btn[0].SetActive(false);
        for (int i = 0; i < Players.Length; i++)
        {
            // Player i uses entry i of its own PlayerCombat.spawnPoints, so each player's list
            // needs more than i entries.
            Players[i].transform.position = Players[i].GetComponent<PlayerCombat>().spawnPoints[i].position;
            ActivePlayers[i] = false;
            Players[i].SetActive(false);

        }
        for (int i = 0; i < Bars.Length; i++)
        {
            Bars[i].SetActive(false);
        }
    }
        

    

}
