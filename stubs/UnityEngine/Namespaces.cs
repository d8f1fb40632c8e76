// Stand-in for the Unity engine: UnityEngine.Events delegates and the UI / EventSystems namespaces (imported, nothing used).
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.UI
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.EventSystems
{
    internal static class Placeholder
    {
    }
}
