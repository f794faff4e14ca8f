/*
 * Launches a projectile on spawn and, on any collision, damages a hit Player on behalf of the
 * shooter number, then destroys itself.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{    
    [Header("Bullet stats")]
    [SerializeField] float speed = 8f;
    [SerializeField] float damageMultiplier = 0.25f;

    // 0 = no player, 1 = player 1, 2 = player 2...
    public int playerNum;

    void Start()
    {
        // Pushes along forward plus a quarter of up, giving a slight upward arc, scaled by speed.
        GetComponent<Rigidbody>().AddForce((transform.forward + transform.up/4) * speed);
    }

    void OnCollisionEnter(Collision other)
    {
        print(other);
        if (other.transform.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerCombat>().TakeDamage(damageMultiplier, playerNum);
        }

        Destroy(gameObject);
    }
}
