/*
 * Builds a window model for shapes of class (3, 45, 76) by reusing WindowMaker's CreateModel, with
 * ModelName set to "Usturma" in the constructor. Any exception during creation yields null instead
 * of reaching the caller.
 */
using System;
using Microsoft.Office.Interop.Visio;
using Advanced_3D_Forms.Core;
using SlimDX;
using Licensing;

namespace Bravoro.Factory
{
    [Attributes.ShapeClass(3, 45, 76)]
    sealed class GliderWindowMaker : WindowMaker
    {
        public GliderWindowMaker()
        {
            this.ModelName = "Usturma";
        }

        #region Implementation of Interfaces
        public override ValviVan.GaltaRa.SceneObject Create(Shape shape)
        {
            try
            {
                return CreateModel(shape);
            }
            catch { return null; }
        }

        public override bool IsTypeOf(Shape shape)
        {
            ShapeClass shapeClass = VisioExtensions.GetShapeClass(shape);
            return shapeClass.Equals(new ShapeClass(3, 45, 76));
        }
        #endregion Implementation of Interfaces
    }
}
