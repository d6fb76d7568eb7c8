/*
 * Passes back-button clicks to the assigned GUIIngame; a click with none assigned does nothing.
 */
using UnityEngine;

public class ObstacleShopBackButton : MonoBehaviour
{
	public GUIIngame GUIIngame { get; set; }

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void BackButtonClicked()
	{
		if (GUIIngame != null)
		{
			GUIIngame.ButtonCloseObstacleShopClick();
		}
	}
}
