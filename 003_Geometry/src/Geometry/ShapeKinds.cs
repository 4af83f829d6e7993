/*
 * String constants naming shape kinds; being const, their values are compiled into every caller,
 * so changing one requires rebuilding those callers.
 */
namespace Geometry
{
    public static class ShapeKinds
    {
        public const string ConnectionPointKind = "connectionPoint";
        public const string PageKind = "page";
        public const string SpaceKind = "space";
        public const string WallKind = "wall";
        public const string GroupKind = "group";
        public const string NetShapeKind = "netShape";
        public const string DynamicConnectorKind = "dynamicConnector";
        public const string GenericKind = "generic";
    }
}
