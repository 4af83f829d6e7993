/*
 * Turns a licensed working-surface shape into a thin GapWall slab along the shape's path, placed
 * at the shape's center and rotation and colored with its fill. Create checks the CabinetDepth
 * module, reads and usually reverses the path, and refreshes the shape's short dimension label. It
 * then scales the 2 cm slab depth by page and relative scale. Any exception returns null.
 */
using System;
using Microsoft.Office.Interop.Visio;
using Advanced_3D_Forms.Core;
using System.Drawing;
using SlimDX;
using System.Collections.Generic;
using ValviVan.GaltaRa.Geometric;
using Licensing;

namespace Bravoro.Factory
{
    [Attributes.ShapeClass(2, 21, 97)]
    sealed class WorkingSurfaceMaker : IMaker
    {
        /// <summary>
        /// Slab thickness in centimeters, converted to InchUnits and scaled in Create.
        /// </summary>
        public const float Height = 2;

        public const float BaseElevation = 71;

        /// <summary>
        /// Initializes a new instance of the WorkingSurfaceMaker class
        /// </summary>
        public WorkingSurfaceMaker() { }

        #region Implementation of Interfaces
        /// <summary>
        /// This method creates a model for the given shape
        /// </summary>
        /// <param name="shape">The sape to create from</param>
        /// <returns>The created model</returns>
        public ValviVan.GaltaRa.SceneObject Create(Shape shape)
        {
            #region derivation
            // Without the CabinetDepth module the shape gets no model and its label is left
            // untouched.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.CabinetDepth)) return null;
            #endregion derivation

            try
            {
                List<Vector3> controlPointList = VisioExtensions.GetPathPoints(shape, 1, true, 0.01f);
                // The path is reversed for every master except one whose NameU is BUZDOLABI.
                if (shape.Master.NameU != "BUZDOLABI") controlPointList.Reverse();
                // Runs before the model is built, so the label changes even if a later step
                // throws.
                VisioExtensions.SetShortDimensionLabel(shape, false);
                double PageScale = VisioExtensions.GetDrawingScale(shape.ContainingPage);
                double ScaleFactor = VisioExtensions.GetRelativeScale(shape);
                // With PageScale 2 and ScaleFactor 1, the converted 2 cm depth is doubled.
                double Depth = VisioSession.VisioApplication.ConvertResult(Height, Microsoft.Office.Interop.Visio.VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * PageScale * ScaleFactor;
                System.Drawing.Color color = VisioExtensions.GetFillColor(shape, false);
                GapWall model = new GapWall(VisioExtensions.GetShapeUniqueId(shape), controlPointList, (float)Depth);
                model.Location = VisioExtensions.GetShapeCenter(shape, true);
                model.Angle = VisioExtensions.GetRotationVector(shape, false);

                model.Color = color;
                return model;
            }
            catch { return null; }
        }

        public bool IsTypeOf(Shape shape)
        {
            ShapeClass shapeClass = VisioExtensions.GetShapeClass(shape);
            return shapeClass.Equals(new ShapeClass(2, 21, 97));
        }
        #endregion Implementation of Interfaces
    }
}
