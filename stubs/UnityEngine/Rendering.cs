// Stand-in for the Unity engine: renderers and render assets. Nothing is drawn; they hold what
// the scripts set and read.
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool isVisible => isEnabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => material; set => material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
    }

    public partial class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true, loop;
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] points) { positions = (Vector3[])points.Clone(); }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public void Clear() { }
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public partial class Texture : Object
    {
        public int width, height;
    }

    public partial class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class RenderTexture : Texture { }

    public partial class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
    }
}

namespace UnityEngine.Rendering
{
    public partial class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
