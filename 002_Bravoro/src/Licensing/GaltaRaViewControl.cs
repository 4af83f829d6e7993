using Geometry;
using ValviVan.GaltaRa;

namespace Licensing
{
    /// <summary>
    /// The engine's host control under the add-in's name; Scene and Engine are the scene it shows.
    /// </summary>
    public sealed class GaltaRaViewControl : RenderOptions
    {
        public Scene Scene
        {
            get { return DrawingStyle; }
        }

        public Scene Engine
        {
            get { return DrawingStyle; }
        }
    }
}
