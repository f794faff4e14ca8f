/*
 * Calls PlayerCombat.FakeStart on Players[0] to Players[3] once at scene start.
 */
using UnityEngine.UI;
using UnityEngine;

public class StartHud : MonoBehaviour
{
  public GameObject[] Players;
  void Start()
  {
    for(int i = 0; i <= 3; i++)
    {
      Players[i].GetComponent<PlayerCombat>().FakeStart();
    }
  }
}
