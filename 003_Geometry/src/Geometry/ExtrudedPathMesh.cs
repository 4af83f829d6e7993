/*
 * Builds an open tube between two rings of segmentCount points, one ring for the start value and
 * one for the end value, both from GeometryMath.CreateCirclePoints at radius diameter / 2.
 * Configure drops the old buffers and calls BuildGeometry, which fills up to two cap rings and a
 * side strip of start/end pairs closed by repeating pair 0. BuildGeometry also keeps a CPU copy of
 * the strip in sidePositions. TransformGeometry applies one offset, translation and scale to every
 * buffer and to that copy, so HitTest, which walks only the copy, stays in step with the buffers.
 * ReleaseResources frees every buffer and the label texture.
 */
using System;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using ValviVan.GaltaRa.Types;
using System.IO;

namespace Geometry
{
    sealed class ExtrudedPathMesh
    {
        /// <summary>
        /// Side-strip positions in the same order as the side buffer, 2 * segmentCount + 2 entries;
        /// null before BuildGeometry runs or after ReleaseResources, in which case HitTest reports
        /// no hit.
        /// </summary>
        Vector3[] sidePositions;
        Texture labelTexture;
        VertexStore secondCapBuffer;
        VertexStore sideBuffer;
        VertexStore firstCapBuffer;

        Color outlineColor = Color.Gray;
        bool showBase = true;
        bool showSecondSide = true;
        bool showFirstSide = true;
        /// <summary>
        /// Points per ring; every array size derives from it, e.g. 8 gives caps of 8 vertices and a
        /// side strip of 18.
        /// </summary>
        uint segmentCount = 8;

        public ExtrudedPathMesh() { }
        public bool ShowFirstSide {
            get { return showFirstSide; }
            set { showFirstSide = value; }
        }
        public bool ShowSecondSide {
            get { return showSecondSide; }
            set { showSecondSide = value; }
        }
        public bool ShowBase {
            get { return showBase; }
            set { showBase = value; }
        }
        public Texture LabelTexture { get { return labelTexture; } }
        public Color OutlineColor { set { } }
        public void SaveSnapshot(
            GraphicsDevice device, Image image)
        {
            if (image != null)
            {
                MemoryStream stream = new MemoryStream();
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                long position = stream.Seek(0L, SeekOrigin.Begin);
                stream.Close();
                stream.Dispose();
            }
        }
        /// <summary>
        /// Each resource is disposed once and its field nulled, so a second call finds only nulls
        /// and does nothing.
        /// </summary>
        public void ReleaseResources()
        {
            if (sidePositions != null)
            {
                sidePositions = null;
            }
            if (firstCapBuffer != null)
            {
                firstCapBuffer.Dispose();
                firstCapBuffer = null;
            }
            if (secondCapBuffer != null)
            {
                secondCapBuffer.Dispose();
                secondCapBuffer = null;
            }
            if (sideBuffer != null)
            {
                sideBuffer.Dispose();
                sideBuffer = null;
            }
            if (labelTexture != null)
            {
                labelTexture.Dispose();
                labelTexture = null;
            }
        }
        public void Configure(GraphicsDevice device,
            float start, float end, float diameter, bool firstSide, bool secondSide)
        {
            if (firstCapBuffer != null)
            {
                firstCapBuffer.Dispose();
                firstCapBuffer = null;
            }
            if (secondCapBuffer != null)
            {
                secondCapBuffer.Dispose();
                secondCapBuffer = null;
            }
            if (sideBuffer != null)
            {
                sideBuffer.Dispose();
            }
            // The flags must be set before BuildGeometry, which reads them to decide whether each
            // cap buffer is created.
            showFirstSide = firstSide;
            showSecondSide = secondSide;
            BuildGeometry(device, start, end, diameter);
        }
        /// <summary>
        /// Sums the gaps between neighbours and adds the gap from the last point back to the first,
        /// treating the points as a closed loop; a unit square's four corners give 3 + 1 = 4, and a
        /// single point gives 0.
        /// </summary>
        float GetPerimeter(Vector3[] points)
        {
            float length = 0f;
            for (int i = 0; i < points.Count() - 1; ++i)
            {
                Vector3 segment = points[i + 1] - points[i];
                length += segment.Length();
            }
            length += (points[points.Count() - 1] - points[0]).Length();
            return length;
        }
        void BuildGeometry(
            GraphicsDevice device, float start, float end, float diameter)
        {
            float radius = diameter / 2;

            Vector3[] startPoints = GeometryMath.CreateCirclePoints(radius, segmentCount, 0, start);
            Vector3[] endPoints = GeometryMath.CreateCirclePoints(radius, segmentCount, 0, end);

            // One array is filled with the start ring and handed on, then overwritten with the end
            // ring for the second cap.
            VertexPcnt[] vertices = new VertexPcnt[segmentCount];
            for (int i = 0; i < segmentCount; ++i)
            {
                vertices[i].Position = startPoints[i];
                vertices[i].Normal = Vector3.UnitY;
            }

            if (showFirstSide)
            {
                CreateBuffer(device, vertices, ref firstCapBuffer);
            }

            for (int i = 0; i < segmentCount; ++i)
            {
                vertices[i].Position = endPoints[i];
                vertices[i].Normal = Vector3.UnitY;
            }
            if (showSecondSide)
            {
                CreateBuffer(device, vertices, ref secondCapBuffer);
            }
            // Side strip: each ring index i contributes a start vertex at V = 0 and an end vertex
            // at V = 1, both at U = i / segmentCount; with 8 segments U steps by 0.125 and the
            // last real pair sits at U = 0.875.
            vertices = new VertexPcnt[segmentCount * 2 + 2];
            int index = 0;
            float texU = 0f;
            float step = 1f / segmentCount;
            for (int i = 0; i < segmentCount; i++)
            {
                SlimDX.Vector2 texCoord = new Vector2(texU, 0);
                // Color and Normal are read from the freshly allocated array, so they hold default
                // values here; normals are set afterwards by ComputeNormals.
                vertices[index] = new VertexPcnt(startPoints[i], vertices[index].Color, vertices[index].Normal, texCoord);
                ++index;
                texCoord = new Vector2(texU, 1);
                vertices[index] = new VertexPcnt(endPoints[i], vertices[index].Color, vertices[index].Normal, texCoord);
                ++index;
                texU += step;
            }
            // The closing pair repeats ring point 0 at U = 1, so the strip wraps round and the
            // texture spans it once instead of jumping from 0.875 back to 0.
            SlimDX.Vector2 closingCoord = new Vector2(texU, 0);
            vertices[index] = new VertexPcnt(startPoints[0], vertices[index].Color, vertices[index].Normal, closingCoord);
            ++index;
            closingCoord = new Vector2(texU, 1);
            vertices[index] = new VertexPcnt(endPoints[0], vertices[index].Color, vertices[index].Normal, closingCoord);
            ++index;

            int[] indices = new int[segmentCount * 2 + 2];
            for (int i = 0; i < segmentCount * 2 + 2; ++i)
            {
                indices[i] = i;
            }

            vertices = ComputeNormals(vertices, indices);
            // Positions stay on the CPU for HitTest, which does not read the side buffer.
            sidePositions = new Vector3[segmentCount * 2 + 2];
            for (int i = 0; i < sidePositions.Length; i++)
            {
                sidePositions[i] = vertices[i].Position;
            }
            CreateBuffer(device, vertices, ref sideBuffer);
        }

        void CreateBuffer(
            GraphicsDevice device, VertexPcnt[] vertices, ref VertexStore buffer)
        {
        }

        public void Prepare(GraphicsDevice device)
        {
        }

        /// <summary>
        /// Reads vertexCount vertices, maps each position p to (p - offset + translation) / scale
        /// and writes them back. Example: p = (10, 0, 0), offset (4, 0, 0), zero translation and
        /// scale 2 give (3, 0, 0). A null buffer, such as a cap that was not built, is skipped; a
        /// scale of zero yields infinite or NaN coordinates.
        /// </summary>
        void TransformGeometry(
            VertexStore buffer, uint vertexCount, GraphicsDevice device, float offsetX, float offsetY, float offsetZ, float scale, Vector3 translation)
        {
            if (buffer == null)
            {
                return;
            }
            VertexPcnt[] vertices = new VertexPcnt[vertexCount];
            buffer.ReadData(vertices);
            for (int i = 0; i < vertices.Count(); ++i)
            {
                Vector3 position = (vertices[i].Position - new Vector3(offsetX, offsetY, offsetZ) + translation) / scale;
                vertices[i] = new VertexPcnt(position, vertices[i].Color, vertices[i].Normal, vertices[i].TextureCoordinate);
            }
            buffer.WriteData(vertices);
        }
        /// <summary>
        /// Returns the first 2 * segmentCount side vertices, which leaves out the closing pair; the
        /// side buffer must exist.
        /// </summary>
        public VertexPcnt[] ReadVertices()
        {
            VertexPcnt[] vertices = new VertexPcnt[segmentCount * 2];
            sideBuffer.ReadData(vertices);
            return vertices;
        }
        /// <summary>
        /// Turns 2n strip vertices into a triangle list. With n = 8, limit is 28, so 14 triangles
        /// (i, i+1, i+2) are written, reversed on every odd i so they keep one facing as in a
        /// strip. Two more, (14, 15, 0) and (1, 0, 15), join the last pair back to the first, for
        /// 14 * 3 + 6 = 48 indices.
        /// </summary>
        public int[] BuildTriangleIndices()
        {
            VertexPcnt[] vertices = new VertexPcnt[segmentCount * 2];
            sideBuffer.ReadData(vertices);
            int position = 0;
            int i = 0;
            int limit = 2 * (vertices.Length - 2);
            int[] indices = new int[limit / 2 * 3 + 6];
            bool forward = true;
            for (; i < limit / 2; ++i)
            {
                if (forward)
                {
                    indices[position++] = i; indices[position++] = i + 1; indices[position++] = i + 2;
                }
                else
                {
                    indices[position++] = i + 2; indices[position++] = i + 1; indices[position++] = i;
                }
                forward = forward ? false : true;
            }
            indices[position++] = i; indices[position++] = i + 1; indices[position++] = 0;
            indices[position++] = 1; indices[position++] = 0; indices[position++] = i + 1;
            return indices;
        }
        /// <summary>
        /// Caps hold segmentCount vertices and the side strip 2 * segmentCount + 2, matching what
        /// BuildGeometry created. The loop below applies the same formula to sidePositions so hit
        /// tests match the transformed buffers.
        /// </summary>
        public void TransformGeometry(
            GraphicsDevice device, float offsetX, float offsetY, float offsetZ, float scale, Vector3 translation)
        {
            TransformGeometry(firstCapBuffer, segmentCount, device, offsetX, offsetY, offsetZ, scale, translation);
            TransformGeometry(secondCapBuffer, segmentCount, device, offsetX, offsetY, offsetZ, scale, translation);
            TransformGeometry(sideBuffer, segmentCount * 2 + 2, device, offsetX, offsetY, offsetZ, scale, translation);
            if (sidePositions != null)
            {
                for (int i = 0; i < sidePositions.Length; ++i)
                {
                    sidePositions[i].X -= offsetX;
                    sidePositions[i].Y -= offsetY; sidePositions[i].Z -= offsetZ;
                    sidePositions[i] += translation;
                    sidePositions[i].X = sidePositions[i].X / scale;
                    sidePositions[i].Y = sidePositions[i].Y / scale; sidePositions[i].Z = sidePositions[i].Z / scale;
                }
            }
        }
        /// <summary>
        /// Walks the strip one quad at a time: quad i is triangles (2i, 2i+1, 2i+2) and (2i+1,
        /// 2i+2, 2i+3), and length / 2 - 1 quads, 8 for 18 positions, include the closing quad. It
        /// returns at the first triangle hit in strip order, which need not be the nearest; the ray
        /// must be in the same space as sidePositions.
        /// </summary>
        public bool HitTest(Matrix world, Matrix view, Matrix projection, Ray ray, out float distance)
        {
            distance = 0f;
            if (sidePositions != null)
            {
                float? hit = null;
                for (int i = 0; i < sidePositions.Count() / 2 - 1; ++i)
                {
                    GeometryMath.IntersectRayTriangle(ray, sidePositions[i * 2 + 0], sidePositions[i * 2 + 1], sidePositions[i * 2 + 2], out hit);
                    if (hit != null)
                    {
                        distance = (float)hit;
                        return true;
                    }
                    GeometryMath.IntersectRayTriangle(ray, sidePositions[i * 2 + 1], sidePositions[i * 2 + 2], sidePositions[i * 2 + 3], out hit);
                    if (hit != null)
                    {
                        distance = (float)hit;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same quad walk as the public HitTest, over positions read from the given buffer;
        /// vertexCount must be at least 4 for any triangle to be tested.
        /// </summary>
        bool HitTest(
            VertexStore buffer, Ray ray, int vertexCount, out float distance)
        {
            distance = 0f;
            VertexPcnt[] vertices = new VertexPcnt[vertexCount];
            buffer.ReadData(vertices);
            float? hit = null;
            for (int i = 0; i < vertices.Count() / 2 - 1; ++i)
            {
                GeometryMath.IntersectRayTriangle(ray, vertices[i * 2 + 0].Position, vertices[i * 2 + 1].Position, vertices[i * 2 + 2].Position, out hit);
                if (hit != null)
                {
                    distance = (float)hit; return true;
                }
                GeometryMath.IntersectRayTriangle(ray, vertices[i * 2 + 1].Position, vertices[i * 2 + 2].Position, vertices[i * 2 + 3].Position, out hit);
                if (hit != null)
                {
                    distance = (float)hit; return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zeros every normal, then gives each pair from pair 1 up to the last real pair the normal
        /// of the plane through the previous pair's two vertices and the next pair's start vertex;
        /// with 18 vertices the loop covers i = 2 to 14.
        /// </summary>
        VertexPcnt[] ComputeNormals(VertexPcnt[] vertices, int[] indices)
        {
            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i].Normal = new SlimDX.Vector3(0, 0, 0);
            }
            int last = vertices.Length - 2;
            for (int i = 2; i < last; i += 2)
            {
                Vector3 first = vertices[i - 2].Position;
                Vector3 second = vertices[i - 1].Position;
                Vector3 third = vertices[i + 2].Position;
                Plane plane = new Plane(first, second, third);
                Vector3 normal = plane.Normal;
                vertices[i].Normal = normal;
                vertices[i + 1].Normal = normal;
            }
            // Pair 0 and the closing pair share ring point 0, so all four of their vertices take
            // one normal from the plane through the last real pair and pair 1's start; with 18
            // vertices that is vertices 14, 15 and 2, written to 0, 1, 16 and 17.
            last -= 2;
            Vector3 closeFirst = vertices[last].Position;
            Vector3 closeSecond = vertices[last + 1].Position;
            Vector3 closeThird = vertices[2].Position;
            Plane closePlane = new Plane(closeFirst, closeSecond, closeThird);
            Vector3 closeNormal = closePlane.Normal;
            vertices[0].Normal = closeNormal;
            vertices[1].Normal = closeNormal;
            vertices[last + 2].Normal = closeNormal;
            vertices[last + 3].Normal = closeNormal;
            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i].Normal.Normalize();
            }
            return vertices;
        }
    }
}
