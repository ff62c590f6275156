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
