/*
 * Builds a closed, tapered tube as one triangle mesh. Each step around a circle adds a top and a
 * bottom side vertex and two side triangles. AddSide then appends a fan-filled cap for each end,
 * and SetContext is called once every vertex and index exists.
 */
using System;
using SlimDX;

namespace Geometry
{
    public sealed class CylinderMesh : TriangleMesh
    {
        public CylinderMesh(GraphicsDevice graphics):this(graphics, 3, 0.9f, 32)
        {
        }

        public CylinderMesh(GraphicsDevice graphics, float radius, float thickness, int detail)
        {
            if (detail < 3) throw new ArgumentOutOfRangeException("detail");

            // The halved radius sets the Y offset of the two rings, and height scales their
            // distance from the axis: with the defaults the rings sit at Y 1.5 and -1.5, the top
            // one 0.045 from the axis and the bottom one 0.45.
            radius /= 2;
            float height = thickness / 2;

            for (int psi = 0; psi < detail; psi++)
            {
                Vector3 normal = Get3dPoint(psi, detail);

                // first side
                AddVertex(normal * 0.1f * height + Vector3.UnitY * radius, normal);
                AddVertex(normal * height +  
                    -Vector3.UnitY * radius, normal);

                // Vertex 2*psi is on the top ring and 2*psi+1 on the bottom; the modulo wraps the
                // last quad back to vertices 0 and 1.
                AddIndex(psi * 2);
                AddIndex(psi * 2 + 1);
                AddIndex((psi * 2 + 2) % (detail * 2));
                AddIndex(psi * 2 + 1);
                AddIndex((psi * 2 + 3) % (detail * 2));
                AddIndex((psi * 2 + 2) % (detail * 2));
            }

            //faces
            AddSide(detail, radius, height * 0.1f, Vector3.UnitY);
            AddSide(detail, radius, height, -Vector3.UnitY);

            SetContext(graphics);
        }

        private void AddSide(int detail, float radius, float height, Vector3 normal)
        {
            for (int psi = 0; psi < detail - 2; psi++)
            {
                if (normal.Y > 0)
                {
                    // Indices are added before the ring's vertices, so VertexCount is the index
                    // the first cap vertex will get. The fan of detail-2 triangles shares that
                    // vertex, and the downward cap reverses the winding.
                    AddIndex(VertexCount);
                    AddIndex(VertexCount + (psi + 1) % detail);
                    AddIndex(VertexCount + (psi + 2) % detail);
                }
                else
                {
                    AddIndex(VertexCount);
                    AddIndex(VertexCount + (psi + 2) % detail);
                    AddIndex(VertexCount + (psi + 1) % detail);
                }
            }
            for (int psi = 0; psi < detail; psi++)
            {
                Vector3 p = Get3dPoint(psi, detail) * height + normal * radius;
                AddVertex(p, normal);
            }
        }

        /// <summary>
        /// Returns a unit direction in the XZ plane; i=0 gives (1,0,0), and the angle grows with i
        /// by GeometryUtils.TwoPi / detail.
        /// </summary>
        private static Vector3 Get3dPoint(int i, int detail)
        {
            float alpha = i * GeometryUtils.TwoPi / detail;
            float cosa = (float)Math.Cos(alpha);
            float sina = (float)Math.Sin(alpha);

            return new Vector3(cosa, 0, sina);
        }
    }
}
