using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    /// <summary>
    /// Static so it can be set before this scene loads; it defaults to the main menu.
    /// </summary>
    public static string SceneToLoad { get; set; } = "MainMenuArrangement";
    
    // Start is called before the first frame update
    void Start()
    {
        // Clears the current map so nothing treats the previous map as still loaded.
        ServerInfo.CurrentMap = -1;
        SceneManager.LoadSceneAsync(SceneToLoad);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
