using Geometry;
using ValviVan.GaltaRa;

namespace Licensing
{
    /// <summary>
    /// The engine's host control under the add-in's name; Engine is the scene it shows, as Scene is.
    /// </summary>
    public sealed class GaltaRaViewControl : RenderOptions
    {
        public Scene Engine
        {
            get { return Scene; }
        }
    }
}
