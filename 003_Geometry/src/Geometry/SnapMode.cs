/*
 * Snap choices, Off plus Grid, Guides and Points, fixed as 0 to 3.
 */
namespace Geometry
{
    public enum SnapMode : int
    {
        Off = 0,
        Grid = 1,
        Guides = 2,
        Points = 3
    }
}
