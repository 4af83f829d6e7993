/*
 * Shared string keys. Because they are const, their values are copied into callers at compile
 * time, so changing one needs the dependent code rebuilt.
 */
namespace Geometry
{
    public static class PropertyNames
    {
        public const string LowHeight = "lowHeight";
        public const string Height = "height";
        public const string Color = "color";
        public const string DepthBias = "depthBias";
        public const string Type = "type";
        public const string PageScale = "pageScale";

        public const string Location = "location";

        public const string FromKey = "from";
        public const string ToKey = "to";

        public const string Page = "page";
    }
}
