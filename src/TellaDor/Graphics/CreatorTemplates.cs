/*
 * Gives a GameObject's renderer its own copy of a MaterialDescriptor's material, then applies any
 * OffsetTextureDescriptor's texture offset to that renderer's material.
 */
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// Applies an object's graphic descriptors to its renderer.
    /// </summary>
    public static class CreatorTemplates
    {
        public static void Instantiate(GameObject gameObject, Mode mode)
        {
            var renderer = gameObject.GetComponent<Renderer>();
            // Objects without a Renderer are left unchanged.
            if (renderer == null)
            {
                return;
            }
            var materialDescriptor = gameObject.GetComponent<MaterialDescriptor>();
            if (materialDescriptor != null)
            {
                // The copy keeps the offset set below from altering the descriptor's shared
                // material asset.
                renderer.material = new Material(materialDescriptor.Material);
            }
            var offsetDescriptor = gameObject.GetComponent<OffsetTextureDescriptor>();
            if (offsetDescriptor != null)
            {
                // Without a MaterialDescriptor, reading renderer.material makes Unity create a
                // per-renderer material instance on first access.
                renderer.material.mainTextureOffset = offsetDescriptor.Offset;
            }
        }
    }
}
