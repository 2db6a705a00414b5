// Stand-in for the Unity engine: renderers and render assets. Nothing is drawn; they hold what
// the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public int sortingOrder, sortingLayerID;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float widthMultiplier = 1f;
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public partial class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public partial class Texture : Object { }
    public partial class RenderTexture : Texture { }
    public partial class Sprite : Object { }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads copy nothing, whereas Unity renders the source into the destination
        /// texture, through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public partial class Camera
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
    }
}

namespace UnityEngine.Rendering
{
    public partial class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
