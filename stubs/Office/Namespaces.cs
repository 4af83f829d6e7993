// Plain stand-ins for the host's remaining names. stdole keeps only the picture interface that an unused
// extension method takes. The other namespaces are only imported (`using`) by the add-in's files and
// nothing in them is used; a namespace reaches another assembly only through a type, so each holds one
// internal placeholder that the add-in cannot see.

namespace stdole
{
    public interface IPictureDisp { }
}

namespace Advanced_3D_Forms.Core
{
    internal static class NamespacePlaceholder { }
}

namespace ValviVan.Wise.Net
{
    internal static class NamespacePlaceholder { }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    internal static class NamespacePlaceholder { }
}
