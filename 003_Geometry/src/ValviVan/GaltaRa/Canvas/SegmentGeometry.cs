using SlimDX;

namespace ValviVan.GaltaRa.Canvas
{
    /// <summary>
    /// Plane geometry of segments.
    /// </summary>
    public static class SegmentGeometry
    {
        /// <summary>
        /// True when segment a1-a2 crosses segment b1-b2; the crossing point is written to point.
        /// Parallel segments never cross.
        /// </summary>
        public static bool SegmentsIntersect(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref Vector2 point)
        {
            float denominator = (b2.Y - b1.Y) * (a2.X - a1.X) - (b2.X - b1.X) * (a2.Y - a1.Y);
            if (denominator == 0f)
                return false;
            float ua = ((b2.X - b1.X) * (a1.Y - b1.Y) - (b2.Y - b1.Y) * (a1.X - b1.X)) / denominator;
            float ub = ((a2.X - a1.X) * (a1.Y - b1.Y) - (a2.Y - a1.Y) * (a1.X - b1.X)) / denominator;
            if (ua < 0f || ua > 1f || ub < 0f || ub > 1f)
                return false;
            point = new Vector2(a1.X + ua * (a2.X - a1.X), a1.Y + ua * (a2.Y - a1.Y));
            return true;
        }
    }
}
