// Stand-in for the Unity engine (UnityEngine): renderers, materials and colliders as plain state.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }

        [field: SerializeField]
        public Color color { get; set; } = Color.white;

        [field: SerializeField]
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        [field: SerializeField]
        public Bounds bounds { get; set; }

        [field: SerializeField]
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        [field: SerializeField]
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }

        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;
    }
}
