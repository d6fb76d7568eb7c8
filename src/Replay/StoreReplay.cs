using UnityEngine;
using TMPro;

namespace Replay
{
    /// <summary>
    /// Start, Update and StoreCurrentRoundClick all have empty bodies.
    /// </summary>
    public class StoreReplay : MonoBehaviour
    {
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        // StoreReplay Button is clicked
        public void StoreCurrentRoundClick()
        {
            
        }
    }
}
