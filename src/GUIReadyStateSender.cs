/*
 * Every sendInterval seconds (0.4 by default), reports this client's UI state to the network as a
 * byte: 2 in the obstacle shop, 3 while building, otherwise 0. The shop wins if both are true.
 */
using UnityEngine;

public class GUIReadyStateSender : MonoBehaviour
{
	[Space]
	[Header("References")]
	[SerializeField] private GUIIngame guiIngame;
	
	[Header("Settings")]
	[SerializeField] private float sendInterval = 0.4f;

	private float sendCounter = 0f;
	private Network network;

	void Start ()
	{
		network = GameObject.FindObjectOfType<Network>();
	}

	void Update ()
	{
		this.sendCounter += Time.deltaTime;
		if(this.sendCounter >= sendInterval)
		{
			// Resetting to zero drops any overshoot, so each gap is the interval plus up to one
			// frame.
			this.sendCounter = 0f;

			byte readyState = 0; //RDY_STATE_NORMAL
			if (guiIngame.IsInObstacleShop)
				readyState = 2; //ITEMSHOP
			else if (guiIngame.IsInBuilding)
				readyState = 3; //BUILDING

			network.SendReadyState(readyState);
		}
	}
}
