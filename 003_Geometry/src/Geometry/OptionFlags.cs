/*
 * Enum with a single member, None, whose value is zero.
 */
namespace Geometry
{
    public enum OptionFlags
    {
        None
    }
}
