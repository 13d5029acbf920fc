using UnityEngine;
using UnityEngine.SceneManagement;

public class Reload : MonoBehaviour
{

    /// <summary>
    /// reloads the current scene on an UI-Button press
    /// </summary>
    public void ReloadCurrentScene()
    {
        // Reloading by build index needs the active scene to be in the build settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

}
