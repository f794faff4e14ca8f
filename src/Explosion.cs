/*
 * Moves a projectile forward at a fixed speed. On its first collision it damages every
 * PlayerCombat in range whose damageCooldown is at least 0.1, then destroys itself; a projectile
 * that hits nothing is removed after 20 seconds.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    
    [SerializeField]

    [Header("Bomb stats")]
    private float explosionRange = 4f;
    [SerializeField]
    private float speed = 4f;
    [SerializeField]
    private float damageMultiplier = 2f;

    public int playerNum;

    private void Start()
    {
        Destroy(gameObject, 20f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;

    }

    private void OnCollisionEnter(Collision collision)
    {

        foreach (Collider thing in Physics.OverlapSphere(transform.position, explosionRange))
        {
            PlayerCombat playerCombat = thing.GetComponent<PlayerCombat>();
            if (playerCombat != null && playerCombat.damageCooldown >= 0.1f)
            {
                float distance = Vector3.Distance(thing.ClosestPoint(transform.position), transform.position);
                // Damage falls off linearly. At distance 1 with range 4, InverseLerp gives 0.75;
                // times the multiplier 2 that is 1.5, which TakeDamage turns into 30 health.
                float damagePerc = Mathf.InverseLerp(explosionRange, 0, distance);
                playerCombat.TakeDamage(damagePerc * damageMultiplier, playerNum);
                playerCombat.damageCooldown = 0;
            }
        }


        Destroy(gameObject);
    }

    
}
