/*
 * Menu actions load the Park or Samantha scene, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public void StartGame()
    {
        SceneManager.LoadScene("Park");
    }

    public void QuitGame()
    {
        Application.Quit();

        // The log shows the quit action ran in the editor.
        Debug.Log("Quit");
    }

    public void GoMenu()
    {
        SceneManager.LoadScene("Samantha");
    }

}
