/*
 * Turns two outlines with equal point counts into side-wall vertex data and keeps it in
 * VertexStore fields. Build either lays the points out as one closed triangle strip with texture
 * coordinates and smoothed normals, or as a flat-shaded list of six vertices per quad, and hands
 * the result to CreateMesh for topPiece. ApplyTransform later reads the stores back, moves and
 * scales every position, and writes them again. It sizes topPiece from the point count and the
 * solid flag recorded by Build, so Build must run first. Intersects queries the stores in turn,
 * and ReleaseBuffers disposes them.
 */
using System.Linq;
using SlimDX;
using ValviVan.GaltaRa.Types;

namespace Geometry
{
    /// <summary>
    /// Holds the vertex buffers of a mesh and allows for their positions and normals to be filled in.
    /// </summary>
    internal sealed class MeshBuffers
    {
        bool isShadowCaster, isVisible;

        /// <summary>
        /// Number of points in each outline, set by Build; it fixes the topPiece vertex counts used
        /// by ApplyTransform and Intersects.
        /// </summary>
        uint cylUVForTopDetail;
        int cylDrawVertNum;
        VertexStore sphere;
        VertexStore topPiece;
        VertexStore cylinder;
        bool isSolid = true;

        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
        public bool IsShadowCaster { get { return isShadowCaster; } set { isShadowCaster = value; } }
        public bool IsSolid { get { return isSolid; } set { isSolid = value; } }

        /// <summary>
        /// Releases graphics resources
        /// </summary>
        public void ReleaseBuffers()
        {
            // Each store is nulled after disposal, so a second call skips it.
            if (cylinder != null) { cylinder.Dispose(); cylinder = null; }
            if (sphere != null) { sphere.Dispose(); sphere = null; }
            if (topPiece != null) { topPiece.Dispose(); topPiece = null; }
        }

        #region Geometry
        /// <summary>
        /// Reads vertexCount vertices and replaces each position with (position - (x,y,z)) / r. It
        /// writes them back with color, normal and texture coordinate kept, so (3,4,5) with offset
        /// (1,1,1) and r 2 becomes (1,1.5,2). An r of zero gives infinite or NaN positions.
        /// </summary>
        private void TranslateVertexPcnt(VertexStore meshToTranslate, uint vertexCount, GraphicsDevice graphics, float x, float y, float z, float r)
        {
            // A store that was never built or was released is skipped.
            if (meshToTranslate == null) return;
            VertexPcnt[] vertexArray = new VertexPcnt[vertexCount];
            meshToTranslate.ReadData<VertexPcnt>(vertexArray);
            int i = 0;
            while (i < vertexArray.Count())
            {
                Vector3 translation = (vertexArray[i].Position - new Vector3(x, y, z)) / r;
                vertexArray[i] = new VertexPcnt(translation, vertexArray[i].Color, vertexArray[i].Normal, vertexArray[i].TextureCoordinate);//all I want to do is edit the position
                i += 1;
            }
            meshToTranslate.WriteData<VertexPcnt>(vertexArray);
        }
        private void PullVerticesForCylinder(GraphicsDevice graphics, float texSize, Vector3[] topInput, Vector3[] bottomInput)
        {
            // Two vertices per outline point plus a repeated first pair that closes the loop, so 4
            // points give 10 vertices.
            VertexPcnt[] verts = new VertexPcnt[cylUVForTopDetail * 2 + 2];
            int vertexsAdded = 0;
            float curTex = 0;
            // u steps evenly from 0: with texSize 1 and 4 points it runs 0, 0.25, 0.5, 0.75, while
            // v is 0 on the top outline and 1 on the bottom.
            float UDelta = texSize / cylUVForTopDetail;

            for (int j = 0; j < cylUVForTopDetail; j++)
            {
                //triangle points
                Vector2 uv = new Vector2(curTex, 0);
                verts[vertexsAdded] = new VertexPcnt(topInput[j], verts[vertexsAdded].Color, verts[vertexsAdded].Normal, uv);
                vertexsAdded += 1;

                uv = new Vector2(curTex, 1);
                verts[vertexsAdded] = new VertexPcnt(bottomInput[j], verts[vertexsAdded].Color, verts[vertexsAdded].Normal, uv);
                vertexsAdded += 1;

                curTex += UDelta;
            }
            // The closing pair repeats the first two positions so the strip ends where it began.
            verts[vertexsAdded++].Position = topInput[0];
            verts[vertexsAdded++].Position = bottomInput[0];
            int[] ind = new int[cylUVForTopDetail * 2 + 2];//fully closes the loop so I need an extra indeces
            for (int i = 0; i < cylUVForTopDetail * 2 + 2; i++)
            {
                // Identity indices make UpdateNormals read the vertices in order as a triangle
                // strip.
                ind[i] = i;
            }
            verts = UpdateNormals(verts, ind);
            CreateMesh(graphics, verts, ref topPiece);
        }
        private void AddQuad(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4, Vector3 vertex5, Vector3 vertex6, VertexPcnt[] verts, ref int vertexsAdded)
        {
            // One face normal from the first triangle is shared by all six vertices, giving flat
            // shading per quad. The first triangle is written in reverse order (v3, v2, v1) and
            // the second as given, so the caller must leave six free slots.
            Vector3 tempVertex = GeometryMath.TriangleNormal(vertex1, vertex2, vertex3);
            verts[vertexsAdded].Position = vertex3;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;

            verts[vertexsAdded].Position = vertex2;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;

            verts[vertexsAdded].Position = vertex1;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;

            verts[vertexsAdded].Position = vertex4;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;

            verts[vertexsAdded].Position = vertex5;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;

            verts[vertexsAdded].Position = vertex6;
            verts[vertexsAdded].Normal = tempVertex;
            vertexsAdded += 1;
        }
        private void CalcMeshIndexes(GraphicsDevice graphics, float texSize, Vector3[] top, Vector3[] bottom)
        {
            VertexPcnt[] verts = new VertexPcnt[cylUVForTopDetail * 3 * 2];//gets 6 verts for the two triangles of every quad
            int vertexsAdded = 0;
            Vector3 v1, v2, v3;
            Vector3 v4, v5, v6;
            int ind;

            // Joins each outline point to the next, and the quad after the loop connects the last
            // point back to point 0. For example, 3 points give quads 0-1, 1-2 and 2-0, which is
            // 18 vertices.
            for (ind = 0; ind < cylUVForTopDetail - 1; ind++)
            {
                v1 = top[ind];
                v2 = bottom[ind];
                v3 = top[ind + 1];

                v4 = bottom[ind];
                v5 = top[ind + 1];
                v6 = bottom[ind + 1];
                AddQuad(v1, v2, v3, v4, v5, v6, verts, ref vertexsAdded);
            }

            // top.Count() - 1 equals cylUVForTopDetail - 1 because Build takes the count from
            // top.Length.
            ind = top.Count() - 1;
            v1 = top[ind];
            v2 = bottom[ind];
            v3 = top[0];

            v4 = bottom[ind];
            v5 = top[0];
            v6 = bottom[0];
            AddQuad(v1, v2, v3, v4, v5, v6, verts, ref vertexsAdded);

            CreateMesh(graphics, verts, ref topPiece);
        }
        private void CreateMesh(GraphicsDevice graphics, VertexPcnt[] verts, ref VertexStore mesh)
        {
        }
        private VertexPcnt[] UpdateNormals(VertexPcnt[] vert, int[] ind)
        {
            // Normals are cleared first because the loop below builds them as sums.
            for (int i = 0; i < vert.Length; i++)
            {
                vert[i].Normal = new Vector3(0, 0, 0);
            }
            // In a strip each new triangle reuses the previous two indices and alternate triangles
            // have opposite winding. Every second face normal is therefore flipped so all point to
            // one side; 10 indices give 8 triangles.
            bool reverse = false;
            for (int i = 2; i < ind.Length; i++)
            {
                Vector3 A = vert[ind[i - 1]].Position - vert[ind[i]].Position;
                Vector3 B = vert[ind[i - 2]].Position - vert[ind[i]].Position;
                Vector3 normal = Vector3.Cross(A, B);

                normal.Normalize();
                if (reverse)
                    normal *= -1;

                // A triangle whose normalized normal has a NaN X component is left out of the
                // sums.
                if (!float.IsNaN(normal.X))
                {
                    // Each vertex sums the normals of every triangle it belongs to, and the final
                    // loop normalizes them, so shared vertices get averaged directions.
                    vert[ind[i]].Normal += normal;
                    vert[ind[i - 1]].Normal += normal;
                    vert[ind[i - 2]].Normal += normal;
                }
                reverse = !reverse;
            }

            for (int i = 0; i < vert.Length; i++)
            {
                vert[i].Normal.Normalize();
            }

            return vert;
        }
        public void Draw(GraphicsDevice graphics)
        {
        }

        /// <summary>
        /// Builds the side of a solid between two outlines of the same number of points; with
        /// solid set the caps are one strip, otherwise quads.
        /// </summary>
        public void Build(GraphicsDevice graphics, bool solid, bool visible, bool shadowCaster, PolygonShape front, PolygonShape back)
        {
            // The flags are stored before validation, so they change even when the outlines are
            // rejected and no geometry is built.
            isSolid = solid;
            isVisible = visible;
            isShadowCaster = shadowCaster;
            Vector3[] top = front.GetPoints(), bottom = back.GetPoints();
            // Null or mismatched outlines leave the existing buffers untouched.
            if (top == null || bottom == null || top.Length != bottom.Length)
                return;
            cylUVForTopDetail = (uint)top.Length;
            // Solid builds the closed strip with texture coordinates and smoothed normals;
            // otherwise a flat-shaded quad list.
            if (solid)
                PullVerticesForCylinder(graphics, 1f, top, bottom);
            else
                CalcMeshIndexes(graphics, 1f, top, bottom);
        }

        /// <summary>
        /// Moves every vertex by the given offset and divides it by the given scale
        /// </summary>
        public void ApplyTransform(GraphicsDevice graphics, float x, float y, float z, float r)
        {
            TranslateVertexPcnt(cylinder, (uint)cylDrawVertNum, graphics, x, y, z, r);
            TranslateVertexPcnt(sphere, (uint)cylDrawVertNum, graphics, x, y, z, r);
            // The topPiece count must match the layout Build chose, 2n+2 vertices for the strip
            // and 6n for quads. Changing IsSolid after Build makes the count disagree with the
            // stored data.
            if (isSolid)
            {
                TranslateVertexPcnt(topPiece, cylUVForTopDetail * 2 + 2, graphics, x, y, z, r);
                return;
            }
            TranslateVertexPcnt(topPiece, cylUVForTopDetail * 3 * 2, graphics, x, y, z, r);
        }
        #endregion

        #region Hit Detection
        /// <summary>
        /// This method calculates the intersection of a ray with this mesh.
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="projection">Projection</param>
        /// <param name="world">World</param>
        /// <param name="ray">Ray</param>
        /// <param name="distance">out the distance of the intersection</param>
        /// <returns>if the ray hits this</returns>
        public bool Intersects(Matrix view, Matrix projection, Matrix world, Ray ray, out float distance)
        {
            // Stores are tested in the order topPiece, cylinder, sphere, and the first hit
            // returns. The topPiece count follows the same solid-or-quad rule as ApplyTransform.
            if (RayCollides(topPiece, ray, isSolid ? (int)cylUVForTopDetail * 2 + 2 : (int)cylUVForTopDetail * 2 * 3, out distance))
                return true;
            if (RayCollides(cylinder, ray, cylDrawVertNum, out distance))
                return true;
            if (RayCollides(sphere, ray, cylDrawVertNum, out distance))
                return true;

            return false;
        }

        #region INTERSECTION
        private bool RayCollides(VertexStore mesh, Ray ray, int vertexCount, out float distance)
        {
            distance = 0;
            return false;
        }
        #endregion
        #endregion
    }
}
