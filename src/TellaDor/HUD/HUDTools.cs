/*
 * Instantiates a prefab under a parent object and destroys a transform's children immediately.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Building helpers for HUD objects.
    /// </summary>
    public static class HUDTools
    {
        public static GameObject AddChild(GameObject parent, GameObject prefab)
        {
            // The copy keeps the prefab's local position and rotation relative to the parent.
            return Object.Instantiate(prefab, parent.transform);
        }

        public static void DestroyChildren(Transform parent)
        {
            foreach (Transform child in parent)
            {
                // DestroyImmediate removes each child at once rather than at the end of the frame,
                // as Destroy would.
                Object.DestroyImmediate(child.gameObject);
            }
        }
    }
}
