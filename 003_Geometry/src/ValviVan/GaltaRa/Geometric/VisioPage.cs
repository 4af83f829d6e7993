using System;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// A drawing page shown as a flat box; scene files may name it.
    /// </summary>
    [Serializable]
    public sealed class VisioPage : Box
    {
    }
}
