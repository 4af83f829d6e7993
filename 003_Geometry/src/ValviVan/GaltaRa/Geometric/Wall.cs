using System;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// A wall drawn as a box; scene files may name it.
    /// </summary>
    [Serializable]
    public sealed class Wall : Box
    {
    }
}
