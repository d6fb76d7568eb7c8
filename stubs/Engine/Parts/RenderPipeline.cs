// Plain stand-in for the engine's render pipeline API (UnityEngine.Rendering: RenderPipelineManager,
// ScriptableRenderContext, ShadowCastingMode, Volume, VolumeProfile, VolumeComponent, and
// UnityEngine.Rendering.Universal's post-processing effects), written from the scripts' calls.
// Nothing is rendered, so the camera rendering events are never raised.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext
    {
    }

    public enum ShadowCastingMode
    {
        On = 1
    }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        public static event Action<ScriptableRenderContext, Camera> endCameraRendering;
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        private VolumeProfile instancedProfile;

        /// <summary>The volume's own profile, as the engine hands it out: the shared one until set.</summary>
        public VolumeProfile profile
        {
            get
            {
                if (instancedProfile == null)
                {
                    if (sharedProfile == null)
                    {
                        sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                    }
                    instancedProfile = sharedProfile;
                }
                return instancedProfile;
            }
            set { instancedProfile = value; }
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class DepthOfField : VolumeComponent
    {
    }

    public sealed class LensDistortion : VolumeComponent
    {
    }
}
