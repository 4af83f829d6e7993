using System.Drawing;
using Licensing;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// Makes the flat object of a drawing page: a thin white slab of the page's scaled size,
    /// centred on the origin like the shapes on it, shown as the stored page settings say.
    /// </summary>
    internal static class PageMaker
    {
        /// <summary>
        /// The alpha of a page when the pages are shown transparent.
        /// </summary>
        public const int PageTransparency = 100;

        public static SceneObject Create(Visio.Page page)
        {
            SizeF size = page.GetPageSize(true);
            float thickness = page.GetLimitedScale();
            var pageObject = new VisioPage();
            pageObject.Id = page.GetPageId();
            pageObject.Size = new Vector3(size.Width, size.Height, thickness);
            pageObject.Location = new Vector3(0, 0, -thickness / 2);
            pageObject.Color = Color.FromArgb(RegistrySettings.TransparentPages ? PageTransparency : 255, Color.White);
            pageObject.Tag = StringTable.GetString2(4107);
            pageObject.Label = page.Name;
            pageObject.WireFrame = RegistrySettings.WireframePages;
            pageObject.IsVisible = RegistrySettings.ShowPages;
            pageObject.IsSelectable = RegistrySettings.ShowPages && !RegistrySettings.WireframePages;
            return pageObject;
        }
    }
}
