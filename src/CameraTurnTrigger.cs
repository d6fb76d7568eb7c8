/*
 * When a collider tagged Player that carries a PlayerMovement enters this trigger, the player's
 * current strategy receives this trigger's serialized camera turn target index.
 */
using UnityEngine;

public class CameraTurnTrigger : MonoBehaviour
{

    [SerializeField]
    private int cameraTurnTargetIndex;



    void Start()
    {

    }

    void Update()
    {

    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerMovement playerMovement = other.GetComponent<PlayerMovement>();
            if (playerMovement)
            {
                playerMovement.CurrentStrategy.CameraTurnTrigger(cameraTurnTargetIndex);
            }
        }
    }
}
