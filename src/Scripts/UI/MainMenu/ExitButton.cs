/*
 * Button hook that quits the application; Application.Quit has no effect in the editor.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
    public void ExitGame()
    {
        Application.Quit();
    }
}
