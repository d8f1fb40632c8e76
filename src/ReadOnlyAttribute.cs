using UnityEngine;

/// <summary>
/// Marks an inspector field as shown but not editable.
/// </summary>
public sealed class ReadOnlyAttribute : PropertyAttribute
{
}
