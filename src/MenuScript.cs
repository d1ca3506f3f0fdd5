/*
 * Menu button handlers: they set the static menuAI flag that GameManager reads when the match
 * scene starts, open external pages, load the War scene or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    /// <summary>
    /// Static, so the choice survives loading the War scene, and it defaults to single player.
    /// </summary>
    public static bool menuAI = true;//If true the singelplayer, if false the multiplayer


    public static bool getAI()
    {
        return menuAI;
    }

    public void setAITrue()
    {
        menuAI = true;
    }

    public void setAIFalse()
    {
        menuAI = false;
    }

    public void info_norratra()
    {
        Application.OpenURL("http://www.author-one.example");
    }

    public void info_jalvevo()
    {
        Application.OpenURL("https://github.com/example-author-two");
    }

    public void info_ixmelix()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void PlayGame()
    {
        SceneManager.LoadScene("War");
    }
    public void QuitGame()
    {
        Debug.Log("Quit");
        // Application.Quit has no effect in the editor, so the log shows that the call happened
        // there.
        Application.Quit();
    }
}
