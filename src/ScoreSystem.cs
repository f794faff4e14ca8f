/*
 * Rebuilds a four-row kill leaderboard every frame from each player's PlayerCombat.Kills, with the
 * highest count in leaderboardTexts[0].
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ScoreSystem : MonoBehaviour
{    
    public Text[] leaderboardTexts;
    public GameObject[] players;
    public List<string> playerScores;
    public List<int> killsList;

    void Update()
    {
        int i = 0;
        foreach (GameObject obj in players)
        {
            PlayerCombat objH = obj.GetComponent<PlayerCombat>();
            killsList[i] = objH.Kills;
            i++;
        }

        // Ascending sort, so walking the index from 3 down visits the highest count first.
        killsList.Sort();

        i = 3;
        foreach (var score in killsList)
        {
            foreach (GameObject obj in players)
            {
                PlayerCombat objH = obj.GetComponent<PlayerCombat>();
                // onLB keeps tied players from being picked twice: kills 5, 2, 5, 0 sort to 0, 2,
                // 5, 5 and fill the two top rows with the first and third players.
                if (killsList[i] == objH.Kills && !objH.onLB)
                {
                    playerScores[i] = obj.name + "            " + objH.Kills;
                    objH.onLB = true;
                    break;
                }
            }
            i--;
        }

        foreach (GameObject obj in players)
        {
            PlayerCombat objH = obj.GetComponent<PlayerCombat>();
            objH.onLB = false;
        }

        // playerScores[0], the lowest, lands in leaderboardTexts[3], reversing the order for
        // display.
        i = 3;
        foreach (var score in playerScores)
        {
            leaderboardTexts[i].text = score;
            i--;
        }
    }
}
