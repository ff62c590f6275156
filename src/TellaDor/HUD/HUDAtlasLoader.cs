using System;
using UnityEngine;
using UnityEngine.U2D;

namespace TellaDor.HUD
{
    /// <summary>
    /// Loads the HUD's sprite atlases from the resources; a missing atlas is a blank one.
    /// </summary>
    public class HUDAtlasLoader
    {
        public SpriteAtlas GetSpriteAtlas(string atlasName, Action<UnityEngine.Object> onReady)
        {
            var atlas = Resources.Load<SpriteAtlas>(atlasName) ?? new SpriteAtlas { name = atlasName };
            onReady(atlas);
            return atlas;
        }
    }
}
