/*
 * Builds a 3D door model from a Visio shape and supplies the height and elevation that the
 * inherited GetGap uses to cut the door's opening into a wall. Create checks the license and then
 * hands off to the overridable CreateModel, turning any exception into null. CreateModel scales a
 * named model so that its bounding box matches the shape's plan width and its depth-cell height.
 * GetHeight is the single height source shared by CreateModel, GetBaseElevation and GetGap.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Xml.Linq;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Licensing;
using Bravoro.Attributes;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// IsTypeOf compares against the same class values that this attribute carries.
    /// </summary>
    [ShapeClass(3, 10, 74)]
    class DoorMaker : GapObject
    {
        public DoorMaker()
            :base()
        {
            // CreateModel passes this name to new Model, and subclasses replace it in their own
            // constructors to load a different model.
            ModelName = "Door";
        }

        /// <summary>
        /// Create a 3D Door object from a Visio Shape.
        /// </summary>
        /// <param name="shape">Visio Shape.</param>
        /// <returns>DoorMaker 3D model.</returns>
        public override SceneObject Create(Visio.Shape shape)
        {
            // An unlicensed feature returns null before the shape is touched.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature))
                return null;
            
            // Any exception from CreateModel becomes null, so callers see the same result for a
            // failure as for a missing license.
            try
            {
                return CreateModel(shape);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Create a 3D model from a Visio Shape.
        /// </summary>
        /// <param name="shape">Visio Shape.</param>
        /// <returns>3D Model.</returns>
        virtual protected SceneObject CreateModel(Visio.Shape shape)
        {
            string label = shape.GetShapeUniqueId();
            double drawingScale = shape.ContainingPage.GetDrawingScale();
            float height = GetHeight(shape);
            Vector3 location = shape.GetShapeCenter(true);
            // Lifts the centre by half the door height, the same half-height offset that
            // GetBaseElevation adds.
            location.Z += height / 2;
            Model model = new Model(label, ModelName, location);
            BoundingBox boundingBox = model.GetBoundingBox(false, true);
            // Width is measured along the model's X axis and depth along its Z axis, both
            // multiplied by the drawing scale.
            double modelWidth = Math.Abs(boundingBox.Maximum.X - boundingBox.Minimum.X) * drawingScale;
            double modelDepth = Math.Abs(boundingBox.Maximum.Z - boundingBox.Minimum.Z) * drawingScale;
            SizeF size = shape.GetShapeSize(true);
            // Because modelWidth already includes drawingScale, the X factor reduces to shape
            // width over raw model width: with a raw width of 2, a scale of 0.5 and a shape width
            // of 3, the factor is 0.5*3/(2*0.5) = 1.5. Z works the same way with height.
            model.Scale = new Vector3((float)(drawingScale * size.Width / modelWidth),
                                      (float)(drawingScale * shape.GetRelativeScale()),
                                      (float)(drawingScale * height / modelDepth));
            Vector3 angle = shape.GetRotationVector(false);
            
            // If either flip cell is enabled, the door turns by FlipAngle about Z; GetGap applies
            // the same test to the gap's CorrectionAngle.
            if (shape.IsCellEnabled(Bravoro.Properties.Resources.CellX) || shape.IsCellEnabled(Bravoro.Properties.Resources.CellYinch))
                angle.Z += Constants.FlipAngle;
            
            model.Angle = angle;
            model.Color = shape.GetFillColor(false);
            return model;
        }

        /// <summary>
        /// Gets the Gap height.
        /// </summary>
        public override float GetHeight(Visio.Shape shape)
        {
            double drawingScale = shape.ContainingPage.GetDrawingScale();
            // The depth cell is read in inches and scaled by both the drawing scale and the
            // shape's relative scale.
            float gapHeight = (float)(shape[Bravoro.Properties.Resources.CellDepth][VisioExtensions.InchUnits] * drawingScale * shape.GetRelativeScale());
            return gapHeight;
        }

        /// <summary>
        /// Gets the Gap elevation from floor.
        /// </summary>
        /// <param name="shape">Visio Gap shape.</param>
        /// <returns>Elevation in meters.</returns>
        public override float GetBaseElevation(Visio.Shape shape)
        {
            // Returns the height of the door's centre, the stroke offset plus half the height,
            // which GetGap then makes relative to the wall.
            return shape.GetStrokeOffset(true) + GetHeight(shape) / 2;
        }

        public override bool IsTypeOf(Visio.Shape shape)
        {
            return shape.GetShapeClass().Equals(new ShapeClass(3, 10, 74));
        }
    }
}
