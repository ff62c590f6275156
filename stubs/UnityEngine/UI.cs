// Stand-in for the Unity engine (UnityEngine): sprites, canvases and UI elements as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public float planeDistance { get; set; }
        public bool pixelPerfect { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Component
    {
        [field: SerializeField]
        public float alpha { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        [field: SerializeField]
        public float fieldOfView { get; set; } = 60f;
    }
}

namespace UnityEngine.U2D
{
    /// <summary>
    /// A sprite atlas; missing art, so every sprite it gives is a blank one of the asked name.
    /// </summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!_sprites.TryGetValue(name, out var sprite))
                _sprites[name] = sprite = new Sprite { name = name };
            return sprite;
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        /// <summary>Whether a headset is connected; the host sets it.</summary>
        public static bool isPresent { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; }
    }

    public class Image : Graphic
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
    }
}
