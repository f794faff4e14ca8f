/*
 * Manages one player's four weapons, indexed 0 to 3. In Shoot, 0 is a melee swing through Melee, 1
 * fires an Explosion projectile and 2 and 3 fire bullet projectiles. Update counts down the swap
 * and per-weapon cooldowns and keeps the weapon object wpn beside the player. While the inventory
 * axis is held, SwapGuns cycles weapons with the D-pad and shows an icon above the player. Shoot
 * checks the weapon's cooldown and energy cost in PlayerCombat and passes the owner's number to
 * each projectile. Facing is read throughout from the sign of the rotation quaternion's y
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Guns : MonoBehaviour
{
    public GameObject Image;
    /// <summary>
    /// Inventory icon instance, created on demand by InvIcon and destroyed in every frame the
    /// inventory axis is released.
    /// </summary>
    GameObject Img;
    public Sprite[] Sprite;
    public GameObject[] Prefabs;
    public int ActiveWpn;
    /// <summary>
    /// CD debounces D-pad swaps; the other four are per-weapon fire cooldowns, and Update counts
    /// all five down.
    /// </summary>
    float CD;
    float KatanaCD;
    float BazookaCD;
    float RifleCD;
    float PistolCD;

    public GameObject wpn;
    public GameObject Ammo1;
    public GameObject Ammo2;

    /// <summary>
    /// Moves the existing icon above the player. When Img is null or destroyed the access throws,
    /// and the catch spawns a new icon there.
    /// </summary>
    void InvIcon()
    {
        try
        {
            Img.transform.position = transform.position + new Vector3(-0.1f, 2.5f, 0);
            Img.GetComponent<SpriteRenderer>().sprite = Sprite[ActiveWpn];
        }

        catch
        {
            Img = Instantiate(Image, transform.position + new Vector3(-0.1f, 2.5f, 0), Quaternion.identity);
            Img.GetComponent<SpriteRenderer>().sprite = Sprite[ActiveWpn];
        }
    }

    public void SwapGuns()
    {
        // D-pad left and right cycle with wrap-around, so 0 going left becomes 3 and 3 going right
        // becomes 0. Each swap replaces the weapon object and blocks further swaps for 0.5 s.
        if (Input.GetAxis("D-Pad X P" + GetComponent<PlayerMovement>().PlayerNum) < -0.5f && CD < 0)
        {
            CD = 0.5f;
            if (ActiveWpn > 0)
            {
                ActiveWpn--;
            }
            else if (ActiveWpn == 0)
            {
                ActiveWpn = 3;
            }
            Destroy(wpn);
            wpn = Instantiate(Prefabs[ActiveWpn], transform.position + Offsetting(), Quaternion.identity);

        }

        if (Input.GetAxis("D-Pad X P" + GetComponent<PlayerMovement>().PlayerNum) > 0.5f && CD < 0)
        {
            CD = 0.5f;
            if (ActiveWpn < 3)
            {
                ActiveWpn++;
            }
            else if (ActiveWpn == 3)
            {
                ActiveWpn = 0;
            }
            Destroy(wpn);
            wpn = Instantiate(Prefabs[ActiveWpn], transform.position + Offsetting(), Quaternion.identity);

        }

        InvIcon();
    }
    
    /// <summary>
    /// Per-weapon position of the held weapon, mirrored in x for the side with positive quaternion
    /// y; any other index gets no offset.
    /// </summary>
    Vector3 Offsetting()
    {
        Vector3 offs;
        switch (ActiveWpn)
        {
            case 0:
                if (transform.rotation.y > 0)
                {
                    offs = new Vector3(-0.4f, 0.8f, 0.12f);
                }
                else
                {
                    offs = new Vector3(0.4f, 0.8f, -0.12f);
                }
                break;
            case 1:
                if (transform.rotation.y > 0)
                {
                    offs = new Vector3(-0.2f, 1.1f, 0.12f);
                }
                else
                {
                    offs = new Vector3(0.2f, 1.1f, 0.24f);
                }
                break;
            case 2:
                if (transform.rotation.y > 0)
                {
                    offs = new Vector3(-0.45f, 0.6f, 0.12f);
                }
                else
                {
                    offs = new Vector3(0.45f, 0.6f, 0.24f);
                }
                break;
            case 3:
                if (transform.rotation.y > 0)
                {
                    offs = new Vector3(-0.5f, 1f, 0.12f);
                }
                else
                {
                    offs = new Vector3(0.5f, 1f, 0.24f);
                }
                break;
            default:
                offs = new Vector3(0, 0, 0);
                break;
        }
        
        return offs;
    }

    private void Update()
    {
        if (CD >= 0)
        {
            CD -= Time.deltaTime;
        }
        if (KatanaCD >= 0)
        {
            KatanaCD -= Time.deltaTime;
        }
        if (BazookaCD >= 0)
        {
            BazookaCD -= Time.deltaTime;
        }
        if (RifleCD >= 0)
        {
            RifleCD -= Time.deltaTime;
        }
        if (PistolCD >= 0)
        {
            PistolCD -= Time.deltaTime;
        }
        // The PlayerNum string is appended to the axis names, so each player needs its own Inv and
        // D-Pad X axes.
        if (Input.GetAxis("Inv P" + GetComponent<PlayerMovement>().PlayerNum) > 0.25f)
        {
            SwapGuns();
            
        }

        else
        {
            try
            {
                Destroy(Img);
            }
            catch { }
        }

        // If wpn is missing, for instance after game over destroyed it, the access throws and a
        // new weapon is built from the active prefab.
        try
        {
            wpn.transform.position = transform.position + Offsetting();
        }

        catch
        {
            wpn = Instantiate(Prefabs[ActiveWpn], transform.position + Offsetting(), Quaternion.identity);
        }
        try
        {
            // The Animator's Left flag is true whenever quaternion y is not negative; a weapon
            // without an Animator is skipped by the empty catch.
            if(transform.rotation.y < 0)
            {
                wpn.GetComponent<Animator>().SetBool("Left", false);
            }

            else
            {
                wpn.GetComponent<Animator>().SetBool("Left", true);
            }

        }
        catch { }

    }

    public void Shoot()
    {
        switch (ActiveWpn)
        {
            case 0:
                // Energy must stay above zero after the cost, so exactly 20 is not enough. With
                // 100 energy the rifle fires four shots (80, 60, 40, 20) and then waits on
                // regeneration.
                if (KatanaCD < 0 && GetComponent<PlayerCombat>().Energy-20>0)
                {
                    KatanaCD = 0.5f;
                    GetComponent<PlayerCombat>().Energy -= 20f;
                    StartCoroutine(Katana());

                    try
                    {
                        GetComponent<Melee>().meleeHit(transform.position);
                    }
                    catch
                    {
                        print("Melee Script puuttuu pelaajast");
                    }
                }
                break;
            case 1:
                // Costs 30 energy with a two-second cooldown, and reuses the same Attack animation
                // as the other weapons.
                if (BazookaCD < 0 && GetComponent<PlayerCombat>().Energy-30>0)
                {
                    BazookaCD = 2;
                    GetComponent<PlayerCombat>().Energy -= 30f;
                    Bazooka();
                    StartCoroutine(Katana());
                }
                break;
            case 2:
                if (RifleCD < 0 && GetComponent<PlayerCombat>().Energy-20 > 0)
                {
                    RifleCD = 0.1f;
                    GetComponent<PlayerCombat>().Energy -= 20f;
                    Rifle();
                    StartCoroutine(Katana());
                }
                break;
            case 3:
                if (PistolCD < 0 && GetComponent<PlayerCombat>().Energy-20 >0)
                {
                    PistolCD = 0.3f;
                    GetComponent<PlayerCombat>().Energy -= 20f;
                    Pistol();
                    StartCoroutine(Katana());
                }
                break;
            default:
                print("Error: Weapon out of bounds.");
                break;

        }
    }

    /// <summary>
    /// Raises the weapon Animator's Attack flag for 0.3 s; every weapon's shot uses it.
    /// </summary>
    IEnumerator Katana()
    {
        wpn.GetComponent<Animator>().SetBool("Attack", true);
        yield return new WaitForSeconds(0.3f);
        wpn.GetComponent<Animator>().SetBool("Attack", false);
    }

    /// <summary>
    /// Returns a yaw of -90 or 90 degrees, so a projectile's forward points along -x or +x to match
    /// the facing side.
    /// </summary>
    Quaternion rot()
    {
        Quaternion rot = Quaternion.Euler(0,0, 0);
        if (transform.rotation.y > 0)
        {
            rot = Quaternion.Euler(0, -90, 0); 
        }
        else
        {
            rot = Quaternion.Euler(0, 90, 0);
        }
        return rot;

    }

    /// <summary>
    /// Flips a forward offset to -x for the side with positive quaternion y.
    /// </summary>
    float MinusOrPlus(float value)
    {
        float ret = value;

        if (transform.rotation.y > 0)
        {
            ret = -ret;
        }

        return ret;
    }

    private void Bazooka()
    {
        // Spawns one unit ahead of the held weapon and 0.1 up; PlayerNum must parse as an integer.
        GameObject i = Instantiate(Ammo1, transform.position + Offsetting()+new Vector3(MinusOrPlus(1),0.1f,0), rot());
        Explosion e = i.GetComponent<Explosion>();
        e.playerNum = int.Parse(GetComponent<PlayerMovement>().PlayerNum);
        

    }
    private void Rifle()
    {
        // Rifle and pistol share Ammo2 and differ only in spawn distance (0.2 against 0.1) and in
        // cooldown.
        GameObject i = Instantiate(Ammo2, transform.position + Offsetting() + new Vector3(MinusOrPlus(0.2f), 0.1f, 0), rot());
        bullet e = i.GetComponent<bullet>();
        e.playerNum = int.Parse(GetComponent<PlayerMovement>().PlayerNum);
    }
    private void Pistol()
    {
        GameObject i = Instantiate(Ammo2, transform.position + Offsetting() + new Vector3(MinusOrPlus(0.1f), 0.1f, 0), rot());
        bullet e = i.GetComponent<bullet>();
        e.playerNum = int.Parse(GetComponent<PlayerMovement>().PlayerNum);
    }
}
