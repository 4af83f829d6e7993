/*
 * Two string constants naming geometry kinds, "flat" and "mesh".
 */
namespace Geometry
{
    public static class GeometryKinds
    {
        public const string Flat = "flat";
        public const string Mesh = "mesh";
    }
}
