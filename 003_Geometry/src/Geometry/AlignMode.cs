/*
 * Three alignment choices, Left, Center and Right, fixed as ints 0 to 2.
 */
namespace Geometry
{
    public enum AlignMode : int
    {
        Left = 0,
        Center = 1,
        Right = 2
    }
}
