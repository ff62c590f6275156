using UnityEngine;

/// <summary>
/// Transform hierarchy helpers.
/// </summary>
public static class TransformUtils
{
    /// <summary>
    /// Puts the child under the parent, keeping its local values.
    /// </summary>
    public static void AddChild(Transform parent, Transform child)
    {
        child.SetParent(parent, false);
    }
}
