/*
 * Holds one ResourceContext in a public mutable static field that every caller shares.
 */
using SlimDX;
using SlimDX.Direct3D9;
using ValviVan.GaltaRa.Types;

namespace Geometry
{
    public static class AppServices
    {
        public static ResourceContext Current;
    }
}
