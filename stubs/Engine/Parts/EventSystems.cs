// Plain stand-in for the engine's UI event system (UnityEngine.EventSystems: EventSystem,
// UIBehaviour, PointerEventData), written from the scripts' calls. No pointer or
// keyboard events are raised; the event system only holds the selected object.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentSystem;

        /// <summary>The scene's event system, or null when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null)
                {
                    currentSystem = FindObjectOfType<EventSystem>();
                }
                return currentSystem;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
