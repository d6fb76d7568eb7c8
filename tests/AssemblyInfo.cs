// The engine stand-in and the in-process server keep global state, as the engine and the game do:
// the tests run one at a time, and all on one data folder (FileManager keeps the first it reads).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Tests
{
    static class DataFolder
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Set()
        {
            UnityEngine.StandInHost.PersistentDataPath = TestGame.DataPath;
        }
    }
}
