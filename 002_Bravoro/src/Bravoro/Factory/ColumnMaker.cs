/*
 * Turns a licensed column shape into a GapWall extruded along the shape's path, using its
 * Prop.Height cell or a fixed 260 cm default scaled to the page. Create stores the fill color, the
 * height and a 20 cm wall thickness as named model values. It then applies the GlassWalls and
 * SchematicWalls registry settings to the visible color and height. Any exception while building
 * returns null, the same result as an unlicensed call.
 */
using System;
using Microsoft.Office.Interop.Visio;
using Advanced_3D_Forms.Core;
using SlimDX;
using System.Drawing;
using Color = System.Drawing.Color;
using Licensing;

namespace Bravoro.Factory
{
    [Attributes.ShapeClass(3, 6, 0)]
    sealed class ColumnMaker : IMaker
    {
        public const float Height = 260;

        public ColumnMaker()
        { }

        #region Implementation of Interfaces
        /// <summary>
        /// This method creates a model for the given shape
        /// </summary>
        /// <param name="shape">The sape to create from</param>
        /// <returns>The created model</returns>
        public ValviVan.GaltaRa.SceneObject Create(Shape shape)
        {
            #region derivation
            // Returns null before the shape is read when the license feature is off, so callers
            // must treat null as no model.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature)) return null;
            #endregion derivation

            try
            {
                System.Collections.Generic.List<SlimDX.Vector3> controlPointList = VisioExtensions.GetPathPoints(shape, 2, true, 0.01f);
                // Paths of more than four points are reversed; four or fewer keep the order
                // GetPathPoints gave.
                if (controlPointList.Count > 4)
                    controlPointList.Reverse();
                double PageScale = VisioExtensions.GetDrawingScale(shape.ContainingPage);

                double ScaleFactor = VisioExtensions.GetRelativeScale(shape);
                // Page scale and relative scale both multiply the converted default, so a
                // PageScale of 2 with ScaleFactor 1 doubles it.
                double calculatedHeight = VisioSession.VisioApplication.ConvertResult(Height, Microsoft.Office.Interop.Visio.VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * PageScale * ScaleFactor;

                double PropHeight = (shape.Cells["Prop.Height"].ResultIU * ScaleFactor * PageScale);
                // A Prop.Height of 0 falls back to the scaled 260 cm default; any nonzero value,
                // even a negative one, is used as it is.
                double Depth = PropHeight == 0 ? calculatedHeight : PropHeight;
                System.Drawing.Color color = VisioExtensions.GetFillColor(shape, false);

                ValviVan.GaltaRa.Geometric.GapWall model = new ValviVan.GaltaRa.Geometric.GapWall(VisioExtensions.GetShapeUniqueId(shape), controlPointList, (float)Depth);

                model.Location = VisioExtensions.GetShapeCenter(shape, true);
                model.Angle = VisioExtensions.GetRotationVector(shape, false);

                model["Color"] = color;
                // With GlassWalls on, alpha 100 of 255 leaves the column see-through.
                model.Color = RegistrySettings.GlassWalls ? Color.FromArgb(100, color.R, color.G, color.B) : color;
                // Points records the height before SchematicWalls may replace it with the wall
                // thickness.
                model["Points"] = model.Height;

                float WallThickness = (float)(VisioSession.VisioApplication.ConvertResult(20, Microsoft.Office.Interop.Visio.VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * PageScale * ScaleFactor);

                if (RegistrySettings.SchematicWalls)
                    model.Height = WallThickness;

                // Stored whether or not SchematicWalls is on, so the thickness stays on the model
                // in both modes.
                model["WallThickness"] = WallThickness;

                model.Tag = "strongly_grouped";
                return model;
            }
            catch { return null; }
        }

        public bool IsTypeOf(Shape shape)
        {
            ShapeClass shapeClass = VisioExtensions.GetShapeClass(shape);
            return shapeClass.Equals(new ShapeClass(3, 6, 0));
        }
        #endregion Implementation of Interfaces
    }
}
