// Stand-in for the Unity engine: UnityEngine.Tilemaps. A Tilemap holds one tile a cell; cells are
// 1 unit, cell (0,0) starting at the tilemap's transform position. Tiles are known by name.
//
// Asset format (a Tilemap component in a prefab's JSON), read on first use:
//   { "type": "Tilemap", "originX": -4, "originY": -3,
//     "rows": [ "..##", "SS.." ],
//     "legend": [ "#=Hill", "S=Spawner", ".=Ground" ] }
// The first row is the top one; its first character is cell (originX, originY + rows - 1).
// A character that the legend lacks (e.g. a space) is an empty cell.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct BoundsInt
    {
        public Vector3Int position, size;
        public BoundsInt(Vector3Int position, Vector3Int size) { this.position = position; this.size = size; }
        public int xMin => position.x;
        public int yMin => position.y;
        public int xMax => position.x + size.x;
        public int yMax => position.y + size.y;
        public Vector3Int min => position;
        public Vector3Int max => position + size;
    }
}

namespace UnityEngine.Tilemaps
{
    public partial class TileBase : ScriptableObject
    {
        static readonly Dictionary<string, TileBase> named = new Dictionary<string, TileBase>();
        /// <summary>The one tile of this name.</summary>
        internal static TileBase Named(string name)
        {
            if (!named.TryGetValue(name, out TileBase tile))
            {
                tile = CreateInstance<Tile>();
                tile.name = name;
                named[name] = tile;
            }
            return tile;
        }
    }

    public partial class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class Tilemap : Behaviour
    {
        [SerializeField] string[] rows = new string[0];
        [SerializeField] string[] legend = new string[0];
        [SerializeField] int originX, originY;
        readonly Dictionary<Vector3Int, TileBase> cells = new Dictionary<Vector3Int, TileBase>();
        [NonSerialized] bool read;
        public Color color = Color.white;

        /// <summary>Fills the cells from the rows and legend of the asset.</summary>
        Dictionary<Vector3Int, TileBase> Cells
        {
            get
            {
                if (read) return cells;
                read = true;
                var names = legend.Where(l => l.Length > 2 && l[1] == '=').ToDictionary(l => l[0], l => l.Substring(2));
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (names.TryGetValue(rows[r][c], out string tile))
                            cells[new Vector3Int(originX + c, originY + rows.Length - 1 - r, 0)] = TileBase.Named(tile);
                return cells;
            }
        }

        public TileBase GetTile(Vector3Int position) => Cells.TryGetValue(position, out TileBase t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) Cells.Remove(position);
            else Cells[position] = tile;
        }
        public void CompressBounds() { }

        /// <summary>The box around the cells that hold a tile.</summary>
        public BoundsInt cellBounds
        {
            get
            {
                if (Cells.Count == 0) return new BoundsInt();
                int x0 = cells.Keys.Min(p => p.x), y0 = cells.Keys.Min(p => p.y);
                int x1 = cells.Keys.Max(p => p.x), y1 = cells.Keys.Max(p => p.y);
                return new BoundsInt(new Vector3Int(x0, y0, 0), new Vector3Int(x1 - x0 + 1, y1 - y0 + 1, 1));
            }
        }

    }

    public partial class TilemapRenderer : Renderer { }
}
