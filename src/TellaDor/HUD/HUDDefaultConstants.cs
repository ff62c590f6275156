/*
 * Two static read-only colours built from RGB components with the default alpha of 1, shared by
 * HUD code.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The HUD's colours.
    /// </summary>
    public static class HUDDefaultConstants
    {
        public static readonly Color SecurityColor = new Color(0.86f, 0.16f, 0.16f);
        public static readonly Color EfficiencyColor = new Color(0.98f, 0.66f, 0.1f);
    }
}
