/*
 * Damages the PlayerCombat of every other player within meleeRange of a given point, once per
 * damage cooldown window; the attacker's own number, cached in Awake, is excluded.
 */
using UnityEngine;

public class Melee : MonoBehaviour
{
    [Header("Melee stats")]
    public float meleeRange = 1f;

    int playerNum;

    private void Awake()
    {
        playerNum = int.Parse(GetComponent<PlayerMovement>().PlayerNum);
    }

    public void meleeHit(Vector3 MeleeTransform)
    {
        foreach (Collider thing in Physics.OverlapSphere(MeleeTransform, meleeRange))
        {
            PlayerCombat playerCombat = thing.GetComponent<PlayerCombat>();
            if (playerCombat != null && playerCombat.damageCooldown >= 0.1f && int.Parse(playerCombat.GetComponent<PlayerMovement>().PlayerNum) != playerNum)
            {
                // A multiplier of 1 costs the target 20 health.
                playerCombat.TakeDamage(1, playerNum);
                playerCombat.damageCooldown = 0;
            }

        }
    }
}
