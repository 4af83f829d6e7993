/*
 * Point holding next and previous links so points can form a doubly linked chain; both links start
 * null until set.
 */
namespace Geometry
{
    public sealed class PointNode : IPoint
    {
        PointNode next;
        PointNode previous;
        public PointNode(double x,
            double y) : base(x,
            y)
        {
        }

        /// <summary>
        /// Setting Next leaves the other node's Previous unchanged, so callers link both directions
        /// themselves.
        /// </summary>
        public PointNode Next {
            set { next = value; }
            get { return next; }
        }

        public PointNode Previous {
            set { previous = value; }
            get { return previous; }
        }
    }
}
