using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// The object's component of type T, added first if it has none.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }
}
