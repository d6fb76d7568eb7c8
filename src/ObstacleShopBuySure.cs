/*
 * Shows a buy confirmation for one obstacle and passes the answer to
 * ObstacleShopDisplayedObstacle. askedObstacleID holds the pending obstacle; -1 means no question
 * is open.
 */
using UnityEngine;
using TMPro;

public class ObstacleShopBuySure : MonoBehaviour
{
	private int askedObstacleID = -1;

	[SerializeField]
	private ElvizoAnim anim;

	[SerializeField]
	private Transform posVisible;

	[SerializeField]
	private Transform posInvisible;

	[SerializeField]
	private TextMeshPro textMesh;

	[SerializeField]
	private ObstacleShopDisplayedObstacle obstacleShopDisplayedObstacle;

	private void Start()
	{
		// Setting both the transform and the animation target keeps the panel from sliding in from
		// its scene position.
		anim.transform.position = posInvisible.position;
		anim.Position = posInvisible.position;
	}

	private void Update()
	{
	}

	public void ShowAreYouSure(int obstacleID)
	{
		// A new question replaces any pending one.
		askedObstacleID = obstacleID;
		anim.Position = posVisible.position;
		textMesh.text = "Do you want to buy this obstacle for " + ObstaclesContainer.Inst.GetObstacleByID(obstacleID).moneyCost + "?";
	}

	public void ButtonYesClick()
	{
		// The ID is cleared after answering, so extra Yes clicks cannot buy the same obstacle
		// twice.
		if (askedObstacleID != -1)
		{
			anim.Position = posInvisible.position;
			obstacleShopDisplayedObstacle.BuyObstacle(askedObstacleID);
			askedObstacleID = -1;
		}
	}

	public void ButtonNoClick()
	{
		if (askedObstacleID != -1)
		{
			anim.Position = posInvisible.position;
			obstacleShopDisplayedObstacle.BuyNoClicked();
			askedObstacleID = -1;
		}
	}
}
