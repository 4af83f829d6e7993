using SlimDX;

using ValviVan.GaltaRa.Types;
using SlimDX.Direct3D9;

namespace Geometry
{
    /// <summary>
    /// Пара точек
    /// </summary>
    public class PointPair
    {
        public IPoint First;
        public IPoint Second;

        public PointPair()
        {

        }

    } // class PointPair

    /// <summary>
    /// Пара точек, упорядоченная по долготе, а при равной долготе - по широте
    /// </summary>
    public sealed class OrderedPointPair : PointPair
    {
        #region Public

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="gp1"></param>
        /// <param name="gp2"></param>
        public OrderedPointPair(
            IPoint gp1,
            IPoint gp2)
        {
            First = gp1;
            Second = gp2;

            // First gets the smaller longitude; for equal longitudes it gets the smaller latitude.
            // If both are equal, the given order is kept.
            if (gp1.Longitude > gp2.Longitude)
            {
                Second = gp1;
                First = gp2;
            }
            else if (gp1.Longitude == gp2.Longitude)
            {
                if (gp1.Latitude > gp2.Latitude)
                {
                    Second = gp1;
                    First = gp2;
                }
            }

            // Only Second registers this pair; First is not told about it.
            Second.AddPair(this);
        }

        #endregion Public
    }
} // namespace Geometry
