/*
 * Builds a revolving door from the stock model named by ModelName, stretched so its footprint
 * matches the shape's width and its height matches GetHeight. The model is created at the shape
 * center lifted by half the height. Its own bounds then set the scale, and rotation and fill color
 * are copied from the shape. Any exception returns null.
 */
using System;
using Microsoft.Office.Interop.Visio;
using SlimDX;
using System.Drawing;
using Licensing;

namespace Bravoro.Factory
{
    [Attributes.ShapeClass(3, 10, 64)]
    sealed class RevolvingDoorMaker : DoorMaker
    {
        public RevolvingDoorMaker()
        {
            ModelName = "Fıldak Kapı";
        }

        #region Implementation of Interfaces
        /// <summary>
        /// This method creates a model for the given shape
        /// </summary>
        /// <param name="shape">The sape to create from</param>
        /// <returns>The created model</returns>
        public override ValviVan.GaltaRa.SceneObject Create(Shape shape)
        {
            try
            {
                string Name = VisioExtensions.GetShapeUniqueId(shape);
                float PageScale = (float)VisioExtensions.GetDrawingScale(shape.ContainingPage);
                float Height = GetHeight(shape);

                Vector3 Location = VisioExtensions.GetShapeCenter(shape, true);
                // Raises the center by half the door height; a height of 200 lifts Z by 100.
                Location.Z = Location.Z + Height / 2;
                ValviVan.GaltaRa.Geometric.Model model = new ValviVan.GaltaRa.Geometric.Model(Name, ModelName, Location);

                // Read before Scale is assigned, so the division below relates the desired size to
                // the bounds of the newly built model.
                BoundingBox Bounds = model.GetBoundingBox(false, true);

                float DimX = Math.Abs(Bounds.Maximum.X - Bounds.Minimum.X) * PageScale;
                float DimZ = Math.Abs(Bounds.Maximum.Z - Bounds.Minimum.Z) * PageScale;

                SizeF DesiredSize = VisioExtensions.GetShapeSize(shape, true);

                // X and Y both use the width, so the shape's depth is not used. PageScale cancels
                // because DimX carries it too: a width of 2 against a bounds span of 4 gives 0.5.
                model.Scale = new Vector3(PageScale * DesiredSize.Width / DimX, PageScale * DesiredSize.Width / DimX, PageScale * Height / DimZ);

                Vector3 Angle = VisioExtensions.GetRotationVector(shape, false);

                // Either cell turns the door half a turn about Z; both together still add Pi only
                // once.
                if (VisioExtensions.IsCellEnabled(shape, "Force2DRot") || VisioExtensions.IsCellEnabled(shape, "FlipX"))
                    Angle.Z += Constants.Pi;

                model.Angle = Angle;
                model.Color = VisioExtensions.GetFillColor(shape, false);
                return model;
            }
            catch { return null; }
        }

        /// <summary>
        /// This method checks whether a given shape complies with the type this factory supports
        /// </summary>
        /// <param name="shape">The shape to check</param>
        /// <returns>True if supported</returns>
        public override bool IsTypeOf(Shape shape)
        {
            ShapeClass shapeClass = VisioExtensions.GetShapeClass(shape);
            return shapeClass.Equals(new ShapeClass(3, 10, 64));
        }
        #endregion Implementation of Interfaces
    }
}
