using ValviVan.GaltaRa;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    public interface IMaker
    {
        /// <summary>
        /// Builds the scene object for a shape this maker recognizes.
        /// </summary>
        SceneObject Create(Visio.Shape shape);

        /// <summary>
        /// Checked before Create to pick the maker for a shape.
        /// </summary>
        bool IsTypeOf(Visio.Shape shape);

    }
}
