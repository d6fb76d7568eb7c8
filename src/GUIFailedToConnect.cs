using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIFailedToConnect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns to the main menu through the loading scene, which reads SceneToLoad.
    /// </summary>
    public void ButtonOkayClick()
    {
        LoadingScene.SceneToLoad = "MainMenuArrangement";
        
        SceneManager.LoadScene("Loading");
    }
}
