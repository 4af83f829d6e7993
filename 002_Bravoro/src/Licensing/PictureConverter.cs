/*
 * Wraps AxHost's protected static helpers so other code can convert between a System.Drawing.Image
 * and an OLE IPictureDisp object.
 */
namespace Licensing
{
    using System.Windows.Forms;
    using System.Drawing;

    internal sealed class PictureConverter : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated. AxHost requires a
        /// class-id string, so an empty one is passed.
        /// </summary>
        private PictureConverter()
            : base(string.Empty)
        {
        }
        
        public static object GetPictureDisp(System.Drawing.Image image)
        {
            return System.Windows.Forms.AxHost.GetIPictureDispFromPicture(image);
        }

        public static System.Drawing.Image GetPicture(object picture)
        {
            return System.Windows.Forms.AxHost.GetPictureFromIPicture(picture);
        }
    }
}
