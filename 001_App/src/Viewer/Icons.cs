using System.Drawing;

namespace Viewer
{
    /// <summary>
    /// The Viewer's toolbar images and window icon. The art is not part of the source, so these are
    /// blank placeholders of the right sizes.
    /// </summary>
    internal static class Icons
    {
        internal static Bitmap Open { get { return Blank(16); } }
        internal static Bitmap Fit { get { return Blank(16); } }
        internal static Bitmap AnimateSelection { get { return Blank(16); } }
        internal static Bitmap ShowPages { get { return Blank(16); } }
        internal static Bitmap GlassWalls { get { return Blank(16); } }

        internal static Icon sovaBig1
        {
            get { return Icon.FromHandle(Blank(32).GetHicon()); }
        }

        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }
    }
}
