// Stand-in for the TransformControl library's in-scene move/rotate/scale gizmo
// (mattatz.TransformControl.TransformControl), which drags the object it sits on with the mouse.
// There is no mouse dragging here: the stand-in holds its mode, and Control moves nothing.
using UnityEngine;

namespace mattatz.TransformControl
{
    public class TransformControl : MonoBehaviour
    {
        /// <summary>
        /// What dragging the gizmo does: nothing, move or rotate.
        /// </summary>
        public enum TransformMode
        {
            None,
            Translate,
            Rotate,
        }

        public TransformMode mode = TransformMode.Translate;

        /// <summary>
        /// Applies one frame of mouse dragging to the object; with no dragging here, nothing.
        /// </summary>
        public void Control()
        {
        }
    }
}
