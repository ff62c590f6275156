// Stand-in for the Unity engine (UnityEngine): renderers, materials and colliders as plain state.
using System.Collections.Generic;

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

        /// <summary>
        /// The getter gives the stored material itself, whereas Unity's Renderer.material makes and
        /// keeps a private copy of the shared material on first read.
        /// </summary>
        [field: SerializeField]
        public Material material { get; set; }

        private Dictionary<string, float> _properties = new Dictionary<string, float>();

        public void GetPropertyBlock(MaterialPropertyBlock block) => block.values = new Dictionary<string, float>(_properties);

        public void SetPropertyBlock(MaterialPropertyBlock block) => _properties = new Dictionary<string, float>(block.values);
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => values[name] = value;

        public float GetFloat(string name) => values.TryGetValue(name, out var value) ? value : 0f;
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

    public class Shader : Object
    {
    }
}
