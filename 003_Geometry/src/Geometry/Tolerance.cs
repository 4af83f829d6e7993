/*
 * Internal double constants grouped in a struct that carries no instance data.
 */
namespace Geometry
{
    public struct Tolerance
    {
        internal const double Epsilon = 0.00001;
        internal const double LargeValue = 99999;
    }
}
