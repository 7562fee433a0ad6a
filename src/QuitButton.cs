/*
 * Quits the application when OnClick is called; in the Unity editor the call has no effect.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void OnClick()
    {
        Application.Quit();
    }
}
