/*
 * Samples a point on a Rope's curve at a stored distance along it. TryGetHit reads the rope's
 * CurveLength, checks the distance against it, and asks the rope for the point there. The
 * Threshold, Node and Source values are held for callers to set and read.
 */
using System.Windows.Forms;
using SlimDX;
using ValviVan.Net.NetObjects;

namespace Geometry
{
    public sealed class DistanceProbe
    {
        private Rope source;

        private NetNode node;

        private float distance;

        private float threshold = 0.3f;

        public float Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                threshold = value;
            }
        }

        public float Distance
        {
            get
            {
                return distance;
            }
            set
            {
                distance = value;
            }
        }

        public Rope Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        public NetNode Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        /// <summary>
        /// Returns false when no source is set. In that case point keeps whatever the caller passed
        /// in.
        /// </summary>
        public bool TryGetHit(ref Vector3 point)
        {
            if (source == null)
            {
                return false;
            }
            float curveLength = source.CurveLength;
            // Both ends are included. With CurveLength 10, distances 0 and 10 are sampled, while
            // -0.1 or 10.5 return false.
            if (distance >= 0f && distance <= curveLength)
            {
                point = source.GetPointAt(distance);
                // A point at the exact origin counts as no hit, but point has already been
                // overwritten with it.
                if (point.X != 0f || point.Y != 0f || point.Z != 0f)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
