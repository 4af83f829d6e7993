/*
 * Three fill choices, Solid, Hatched and Gradient, fixed as ints 0 to 2.
 */
namespace Geometry
{
    public enum FillMode2 : int
    {
        Solid = 0,
        Hatched = 1,
        Gradient = 2
    }
}
