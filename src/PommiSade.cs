/*
 * Runs a recurring bomb shower: after pommiSadeCooldown seconds it drops one Bomb every quarter
 * second at a random x between min_X and max_X, at the spawner's height and depth. Each wave holds
 * bombAmount bombs, and each finished wave adds five to the next and restarts the cooldown, so
 * waves go 10, 15, 20 and so on.
 */
using UnityEngine;

public class PommiSade : MonoBehaviour
{
   public GameObject Bomb;
  [SerializeField] private float pommiSadeCooldown = 20;
  [SerializeField] private float bombAmount = 10;
  [SerializeField] private float pommiSadeTimer;
  private Vector3 bombPosition;
  private int bombsSpawned;
  public float min_X;
  public float max_X;
  
  float timer;

        private void Awake()
        {
            // Overrides any inspector value, so the first wave always has ten bombs.
            bombAmount = 10;
            pommiSadeTimer = 0;
            bombPosition = transform.position;
        }   

        private void Update()
        {
            pommiSadeTimer = pommiSadeTimer + Time.deltaTime;
            if(pommiSadeTimer > pommiSadeCooldown)
            {
                Spawn();
            }
        }
        private void Spawn()
        {
            timer += Time.deltaTime;
            if(timer >= .25)
            {
                bombPosition = transform.position;
                timer = 0;

                bombPosition = new Vector3(Random.Range(min_X, max_X), bombPosition.y, bombPosition.z);
                var bombi = Instantiate(Bomb, bombPosition, Quaternion.Euler(90,0,0));
                bombi.GetComponent<Explosion>().playerNum = 0;
                bombsSpawned ++;
                if(bombAmount <= bombsSpawned)
                {
                    bombAmount+=5;
                    bombsSpawned = 0;
                    pommiSadeTimer = 0;
                }
            }
        }
}
