/*
 * Plays the open and close animation of the play block using delayed Invoke calls. A static play
 * button is swapped for an animated one while the block is open. With the default settings,
 * closing sets IsOpen to false after 0.4 s and restores the static button 1 s later, 1.4 s after
 * the click.
 */
using UnityEngine;

public class MainMenuPlayBlock : MonoBehaviour
{
	[Header("References")]
	[SerializeField]
	private Animator animatorPlayBlock;

	[SerializeField]
	private GameObject objectPlayButton;

	[SerializeField]
	private GameObject objectPlayButtonAnimated;

	[Space]
	[Header("Settings")]
	[SerializeField]
	private float openDelay = 0.1f;

	[SerializeField]
	private float closeDelay = 0.4f;

	[SerializeField]
	private float replaceObjectDelay = 1f;

	private void Start()
	{
		animatorPlayBlock.SetBool("IsOpen", value: false);
		objectPlayButton.SetActive(value: true);
		objectPlayButtonAnimated.SetActive(value: false);
	}

	private void Update()
	{
	}

	public void ButtonPlayClick()
	{
		AudioManager.Play("PlayButton", looping: false, -1f, 0.05f);
		// Invoke finds the method by its name string, so renaming initOpenAnim silently breaks the
		// delayed call.
		Invoke("initOpenAnim", openDelay);
	}

	private void initOpenAnim()
	{
		objectPlayButton.SetActive(value: false);
		objectPlayButtonAnimated.SetActive(value: true);
		animatorPlayBlock.SetBool("IsOpen", value: true);
	}

	private void initCloseAnim()
	{
		animatorPlayBlock.SetBool("IsOpen", value: false);
		Invoke("swapGameobjects", replaceObjectDelay);
	}

	private void swapGameobjects()
	{
		objectPlayButton.SetActive(value: true);
		objectPlayButtonAnimated.SetActive(value: false);
	}

	public void ButtonBackPlayClick()
	{
		Invoke("initCloseAnim", closeDelay);
	}
}
