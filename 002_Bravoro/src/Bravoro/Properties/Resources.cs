namespace Bravoro.Properties
{
    /// <summary>
    /// Names of the ShapeSheet cells that the door and window makers read.
    /// </summary>
    internal static class Resources
    {
        internal static string CellWidth { get { return "Width"; } }
        internal static string CellHeight { get { return "Height"; } }
        internal static string CellDepth { get { return "Depth"; } }
        internal static string CellX { get { return "FlipX"; } }
        internal static string CellYinch { get { return "FlipY"; } }
    }
}
