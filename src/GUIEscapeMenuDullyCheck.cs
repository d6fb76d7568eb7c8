/*
 * Confirmation dialog for leaving to the main menu. SetIsShown slides it in and disables the
 * parent menu while it is up. BackToMenu acts only while the dialog is shown: it disconnects all
 * local splitscreen players, then loads the main menu through the Loading scene.
 */
using UnityEngine;

public class GUIEscapeMenuDullyCheck : MonoBehaviour
{
    [Header("References")]
	[SerializeField] private ElvizoAnim selfAnim;
	[SerializeField] private Transform posVisible;
	[SerializeField] private Transform posInvisible;
    [SerializeField] private ElvizoMenuModality parentMenu;
    private Network network;
	private SplitscreenManager splitscreenManager;
	private bool isShown = false;

    void Start()
    {
        network = FindObjectOfType<Network>();
		splitscreenManager = FindObjectOfType<SplitscreenManager>();
		selfAnim.transform.localPosition = posInvisible.localPosition;
        selfAnim.LocalPosition = posInvisible.localPosition;
    }

    void Update()
    {
        
    }

    public void SetIsShown(bool visible)
    {
		isShown = visible;
        // Showing the dialog disables the parent menu and hiding it re-enables it, so the two
        // never take input together.
        parentMenu.SetDisabled(visible);
		this.selfAnim.LocalPosition = isShown ? posVisible.localPosition : posInvisible.localPosition;
    }

	public void BackToMenu()
    {
        if (isShown)
        {
			this.network.SendSelfDisconnect(splitscreenManager.SplitscreenIDs);
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
    }
}
