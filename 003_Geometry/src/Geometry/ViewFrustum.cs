/*
 * Computes the six clipping planes of a view-projection matrix and exposes each one by name. Each
 * plane comes from a sum or difference of the matrix's columns. Extraction happens once, in the
 * constructor, so a frustum never changes and a new one has to be built whenever the matrix
 * changes.
 */
using SlimDX;

namespace Geometry
{
    internal sealed class ViewFrustum
    {
        private readonly Plane[] planes;

        internal ViewFrustum(Matrix viewProjection)
        {
            this.planes = new Plane[6];
            for (int i = 0; i < 6; i++)
            {
                this.planes[i] = new Plane();
            }
            this.ExtractPlanes(viewProjection);
        }

        /// <summary>
        /// Each plane is the negation of the usual inward-facing column combination, so its normal
        /// points out of the frustum. For example, Left is -(column4 + column1) instead of column4
        /// + column1. A point inside the frustum therefore has a negative signed distance to all
        /// six planes. Near uses only the third column, which fits a depth range of 0 to w.
        /// </summary>
        private void ExtractPlanes(Matrix viewProjection)
        {
            this.planes[2].Normal.X = ((-viewProjection.M14 - viewProjection.M11));
            this.planes[2].Normal.Y = ((-viewProjection.M24 - viewProjection.M21));
            this.planes[2].Normal.Z = ((-viewProjection.M34 - viewProjection.M31));
            this.planes[2].D = ((-viewProjection.M44 - viewProjection.M41));
            this.planes[3].Normal.X = ((-viewProjection.M14 + viewProjection.M11));
            this.planes[3].Normal.Y = ((-viewProjection.M24 + viewProjection.M21));
            this.planes[3].Normal.Z = ((-viewProjection.M34 + viewProjection.M31));
            this.planes[3].D = ((-viewProjection.M44 + viewProjection.M41));
            this.planes[4].Normal.X = ((-viewProjection.M14 + viewProjection.M12));
            this.planes[4].Normal.Y = ((-viewProjection.M24 + viewProjection.M22));
            this.planes[4].Normal.Z = ((-viewProjection.M34 + viewProjection.M32));
            this.planes[4].D = ((-viewProjection.M44 + viewProjection.M42));
            this.planes[5].Normal.X = ((-viewProjection.M14 - viewProjection.M12));
            this.planes[5].Normal.Y = ((-viewProjection.M24 - viewProjection.M22));
            this.planes[5].Normal.Z = ((-viewProjection.M34 - viewProjection.M32));
            this.planes[5].D = ((-viewProjection.M44 - viewProjection.M42));
            this.planes[0].Normal.X = ((-viewProjection.M13));
            this.planes[0].Normal.Y = ((-viewProjection.M23));
            this.planes[0].Normal.Z = ((-viewProjection.M33));
            this.planes[0].D = ((-viewProjection.M43));
            this.planes[1].Normal.X = ((-viewProjection.M14 + viewProjection.M13));
            this.planes[1].Normal.Y = ((-viewProjection.M24 + viewProjection.M23));
            this.planes[1].Normal.Z = ((-viewProjection.M34 + viewProjection.M33));
            this.planes[1].D = ((-viewProjection.M44 + viewProjection.M43));
            // Dividing the normal and D by the same length leaves the plane where it is but makes
            // distances come out in world units. For example, normal (0,0,2) with D 4 becomes
            // (0,0,1) with D 2.
            for (int i = 0; i < 6; i++)
            {
                float length = this.planes[i].Normal.Length();
                this.planes[i].Normal = (this.planes[i].Normal / length);
                // The ref local makes the division of D act on the stored array element and not on
                // a copy.
                ref Plane plane = ref this.planes[i];
                plane.D = (plane.D / length);
            }
        }

        /// <summary>
        /// Slot order is Near 0, Far 1, Left 2, Right 3, Top 4, Bottom 5, matching the extraction
        /// above.
        /// </summary>
        internal Plane Top
        {
            get
            {
                return this.planes[4];
            }
        }

        /// <summary>
        /// Plane is a struct, so each getter returns a copy, and changing that copy leaves the
        /// frustum as it is.
        /// </summary>
        internal Plane Far
        {
            get
            {
                return this.planes[1];
            }
        }

        internal Plane Left
        {
            get
            {
                return this.planes[2];
            }
        }

        internal Plane Near
        {
            get
            {
                return this.planes[0];
            }
        }

        internal Plane Right
        {
            get
            {
                return this.planes[3];
            }
        }

        internal Plane Bottom
        {
            get
            {
                return this.planes[5];
            }
        }
    }
}
