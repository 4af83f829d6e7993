/*
 * Reuses all of DoorMaker's geometry and gap logic for a different shape class and model name.
 */
using System;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Licensing;
using Bravoro.Attributes;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// Class for making Double Door Gaps.
    /// </summary>
    [ShapeClass(3, 10, 28)]
    sealed class DoubleDoorMaker : DoorMaker
    {
        public DoubleDoorMaker() :base()
        {
            // Only the model name differs, so the inherited CreateModel loads the double-door
            // model.
            ModelName = "DoubleDoor";
        }

        /// <summary>
        /// Must stay in step with the class attribute above.
        /// </summary>
        public override bool IsTypeOf(Visio.Shape shape)
        {
            return shape.GetShapeClass().Equals(new ShapeClass(3, 10, 28));
        }
    }
}
