using ValviVan.GaltaRa;
using Microsoft.Office.Interop.Visio;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// This interface must be implemented by any class that is willing to produce 3D models that correspond to shape classes.
    /// </summary>
    public interface IMaker
    {
        /// <summary>
        /// Method that should create a 3D model from the given shape
        /// Builds the scene object for a shape this maker recognizes.
        /// </summary>
        /// <param name="shape">The shape to create a model for</param>
        /// <returns>The produced model</returns>
        SceneObject Create(Visio.Shape shape);

        /// <summary>
        /// Method that decides if a shape satisfies the factory
        /// Checked before Create to pick the maker for a shape.
        /// </summary>
        /// <param name="shape">The shape to check</param>
        /// <returns>True if satisfied</returns>
        bool IsTypeOf(Visio.Shape shape);

    }
}
