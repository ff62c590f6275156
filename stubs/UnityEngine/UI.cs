// Stand-in for the Unity engine (UnityEngine): sprites and UI elements as plain state.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
