/*
 * Two vertex structs share one 36-byte sequential layout: a position, a packed colour, a normal
 * and a texture coordinate. VertexElements gives Direct3D 9 the offset of each of these fields.
 * The shorter VertexPcnt constructors call the full one and fill in defaults for the missing
 * values. MeshVertex has the same fields but takes only a position and a normal.
 */
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace ValviVan.GaltaRa.Types
{
    /// <summary>
    /// A vertex with position, colour, normal and texture coordinate: 36 bytes, laid out as the
    /// PCNT vertex declaration reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPcnt
    {
        public Vector3 Position;
        /// <summary>
        /// Holds one packed ARGB int (4 bytes), the size that DeclarationType.Color reads at offset
        /// 12.
        /// </summary>
        public int Color;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPcnt(Vector3 position, int color) : this(position, color, Vector3.Zero, new Vector2(0, 0))
        {
        }

        /// <summary>
        /// Packs opaque white into the int with ToArgb, so a vertex that has only a normal is still
        /// drawn white.
        /// </summary>
        public VertexPcnt(Vector3 position, Vector3 normal) : this(position, System.Drawing.Color.White.ToArgb(), normal, new Vector2(0, 0))
        {
        }

        public VertexPcnt(Vector3 position, int color, Vector3 normal) : this(position, color, normal, new Vector2(0, 0))
        {
        }

        public VertexPcnt(Vector3 position, int color, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Color = color;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }

        /// <summary>
        /// Offsets follow the field sizes: 12 bytes of position, 4 of colour, then 12 of normal, so
        /// 0, 12, 16, 28. Reordering a field means changing these offsets.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 16, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
            new VertexElement(0, 28, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>
    /// The vertex of a triangle mesh: position and normal in the VertexPcnt layout, since meshes
    /// are drawn with the VertexPcnt stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MeshVertex
    {
        /// <summary>
        /// These fields keep the same order and types as VertexPcnt, so VertexElements reads
        /// MeshVertex data the same way.
        /// </summary>
        public Vector3 Position;
        public int Color;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public MeshVertex(Vector3 position, Vector3 normal)
        {
            Position = position;
            Color = System.Drawing.Color.White.ToArgb();
            Normal = normal;
            TextureCoordinate = new Vector2(0, 0);
        }
    }
}
