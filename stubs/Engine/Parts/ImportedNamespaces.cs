// Plain stand-in for engine namespaces that the scripts import but take nothing from
// (Unity, UnityEngine.UIElements, UnityEngine.U2D, UnityEngine.Pool, UnityEngine.ParticleSystemJobs,
// UnityEngine.Serialization): each only has to exist, so each holds one internal marker type.
namespace Unity
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Pool
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.ParticleSystemJobs
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
