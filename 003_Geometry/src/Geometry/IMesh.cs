/*
 * A contract for a triangle mesh that is built by adding triangles and emptied by Clear. The point
 * and triangle lists have no setters, so the list references can't be replaced through this
 * interface.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IMesh
    {
        IList<IPoint> Points { get; }

        IList<ITriangle> Triangles { get; }

        QualityLevel Quality { get; }

        void Attach(IChild child);

        void AddTriangle(ITriangle triangle);

        void AddTriangles(IEnumerable<ITriangle> triangles);

        void Clear();
    }
}
