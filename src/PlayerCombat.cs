/*
 * Holds one player's health, energy and kills, applies damage, credits kills and respawns the
 * player. FakeStart resets everything at match start, and NewLife resets everything but kills on
 * respawn. Update regenerates energy, respawns the player at zero health and advances
 * damageCooldown, which hits from Explosion and Melee require to be at least 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCombat : MonoBehaviour
{
    [Header("UI")]
    public Slider healthBar;
    public Slider energyBar;
    public Sprite[] gunSprite;
    public Image gunHudImage;

    [Header("Spawn points")]
    public Transform[] spawnPoints;

    [Header("Combat stats")]
    public float damageCooldown;
    public int Kills;

    public GameObject[] Players;

    public bool onLB;

    public float Energy=100;
    [SerializeField]
    float Health = 100;

    public void FakeStart()
    {
        Health = 100;
        Energy = 100;
        healthBar.maxValue = Health;
        healthBar.value = Health;
        energyBar.maxValue = Energy;
        energyBar.value = Energy;
        // A value of -1.5 means hits are ignored for about 1.6 s, until the cooldown climbs to
        // 0.1.
        damageCooldown = -1.5f;
        Kills = 0;
    }

    public void NewLife()
    {
        Health = 100;
        Energy = 100;
        healthBar.maxValue = Health;
        healthBar.value = Health;
        energyBar.maxValue = Energy;
        energyBar.value = Energy;
        damageCooldown = -1.5f;
    }

    private void Update()
    {
        
        if (Energy < 100)
        {
            // Regains 10 energy per second; the last step can end slightly above 100.
            Energy += Time.deltaTime * 10;
        }
        
        if(Health <= 0)
        {
            Respawn();
        }


        damageCooldown += Time.deltaTime;
        HudGunImage();
        energyBar.value = Energy;
        

        

        
    }

    void OnCollisionEnter(Collision collision)
    {
        


    }

    public void TakeDamage(float damageMulti, int playerNum)
    {
        Health -= 20 * damageMulti;
        healthBar.value = Health;
        print(Health);
        print(healthBar.value);
        // Only the hit that takes Health to zero credits a kill; later hits before the respawn do not.
        if (Health <= 0 && Health + 20 * damageMulti > 0)
        {
            GiveKill(playerNum);

        }
        

    }

    public void HudGunImage()
    {
        Guns g = GetComponent<Guns>();
        gunHudImage.GetComponent<Image>().sprite = gunSprite[g.ActiveWpn];

    }

    void Respawn()
    {
        print("Respawning in 1 second");
        // Picks a random spawn point, then keeps the body kinematic for one second through Invoke
        // before physics resumes.
        Transform spawn = spawnPoints[Random.Range(0, spawnPoints.Length)];
        GetComponent<PlayerMovement>().transform.position = spawn.position;
        MovementStop();
        NewLife();


    }

    void MovementStop()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        Invoke("MovementEnable", 1f);
        
    }

    void MovementEnable()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        print("Invoke");
    }

    void GiveKill(int p_number)
    {
        print("Kill given");

        // p_number is the attacker's 1-based PlayerNum. A value of 0 gives no credit, and one
        // matching the victim's own number counts as a self-kill with no credit.
        if (p_number != 0)
        {
            
            int playerNum = int.Parse(GetComponent<PlayerMovement>().PlayerNum);
            if (p_number != playerNum)
            {
                // Converts the number to an index into Players, so player 2's kill goes to
                // Players[1]; Players must be ordered by number.
                p_number--;
                print("Who got kill " + p_number);
                Players[p_number].GetComponent<PlayerCombat>().Kills++;

            }
            else if (p_number == playerNum)
            {
                print("Selfkill");
            }
        }




    }


}
