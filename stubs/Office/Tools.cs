// Plain stand-in for the host: Office's add-in runtime (Microsoft.Office.Tools). It keeps only the factory
// that hands out the ribbon factory. The host creates a RuntimeFactory and gives it to the add-in (the
// add-in's Globals.OfficeFactory), as the VSTO runtime does.

namespace Microsoft.Office.Tools
{
    using Microsoft.Office.Tools.Ribbon;

    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
    }

    /// <summary>The host's Factory: one RibbonFactory for all the add-in's ribbons.</summary>
    public sealed class RuntimeFactory : Factory
    {
        readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }
}
