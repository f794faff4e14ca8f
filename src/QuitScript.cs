/*
 * Exits the built application through Application.Quit; the Unity editor ignores the call.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
