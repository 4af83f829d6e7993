/*
 * Base class for makers of wall openings. GetGap builds a hidden box placed in the wall's local
 * frame, adds the opening's plan profile and wraps both in a Gap. Subclasses provide GetHeight,
 * and GetGap calls it together with the overridable GetBaseElevation and GetProfile. The box is
 * lengthened through the wall by the wall's thickness plus the opening's scaled height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Licensing;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    abstract class GapObject : IMaker, IGapMaker
    {
        /// <summary>
        /// Set by subclass constructors and read by DoorMaker.CreateModel.
        /// </summary>
        protected string ModelName;

        abstract public SceneObject Create(Visio.Shape shape);
        abstract public bool IsTypeOf(Visio.Shape shape);
        abstract public float GetHeight(Visio.Shape shape);
        #region IGapMaker Members
        /// <summary>
        /// By default the opening starts at the shape's stroke offset; DoorMaker overrides this to
        /// return its centre height.
        /// </summary>
        public virtual float GetBaseElevation(Visio.Shape shape)
        {
            return shape.GetStrokeOffset(true);
        }

        public virtual Gap GetGap(Visio.Shape shape, Visio.Shape wall)
        {
            float drawingScale = (float)shape.ContainingPage.GetDrawingScale();
            Visio.Cell widthCell = shape.CellsU[Bravoro.Properties.Resources.CellWidth];
            Visio.Cell heightCell = shape.CellsU[Bravoro.Properties.Resources.CellHeight];
            // These are raw inch values from the shape's own cells, and the drawing scale is
            // applied only when the box is built.
            float width = (float)widthCell[VisioExtensions.InchUnits];
            float height = (float)heightCell[VisioExtensions.InchUnits];
            SizeF size = wall.GetShapeSize(true);
            
            double x, y;
            // Maps the shape's local centre point into the wall's local coordinates.
            shape.TransformXYTo(wall, width / 2, height / 2, out x, out y);

            Color gapColor = Color.FromArgb(100, Color.Blue);
            // Subtracting half the wall size moves the origin from the wall's corner to its
            // centre: a scaled x of 3 in a wall of width 4 gives 1. Z is the opening's elevation
            // above the wall's own stroke offset.
            Vector3 gapLocation = new Vector3((float)(x * drawingScale - size.Width / 2), (float)(y * drawingScale - size.Height / 2), GetBaseElevation(shape) - wall.GetStrokeOffset(true));
            Vector3 gapSize = new Vector3(width * drawingScale, 
                                          height * drawingScale, 
                                          GetHeight(shape));
            Box gap = new Box(shape.GetShapeUniqueId() + "_gap", gapLocation, gapSize, gapColor);
            // The rotation is taken relative to the wall so that the box lines up inside the
            // wall's frame.
            Vector3 gapAngle = shape.GetAccumulatedRotation() - wall.GetAccumulatedRotation();
            gap.Angle = gapAngle;
            // The box is only a cutting volume, so it is neither drawn nor pickable.
            gap.IsVisible = gap.IsSelectable = false;
            gap.Tag = "Gap";

            List<Vector3> gapInPlan = new List<Vector3>();
            
            //Get Gap profile (2D)
            List<Vector3> profile = GetProfile(shape);
            // Profile points go into wall coordinates with X and Y as TransformXYTo returns them,
            // without drawingScale, and Z passed through unchanged.
            foreach (Vector3 point in profile)
            {
                shape.TransformXYTo(wall, point.X, point.Y, out x, out y);
                gapInPlan.Add(new Vector3((float)x, (float)y, point.Z));
            }

            Gap gapObj = new Gap(gap, gapInPlan);
            float extendableHeight = 0;
            // A wall without a Para.DefThickness cell contributes no thickness to the extension.
            if (wall.get_CellExistsU("Para.DefThickness", 0) != 0)
                extendableHeight = (float)Math.Abs(wall.CellsU["Para.DefThickness"][VisioExtensions.InchUnits] * drawingScale);
            
            // With a thickness of 0.2 and a scaled height of 0.9, the extension is 1.1, and a box
            // Y size of 0.9 grows to 2.0.
            float extension = extendableHeight + height * drawingScale;
            gapObj.Box.Size += new Vector3(0, extension, 0);
            gapObj.Extension = extension;
            Vector3 correctionAngle = SlimDX.Vector3.Zero;
            // Same flip-cell test as DoorMaker.CreateModel, recorded here as a correction angle
            // rather than applied to the box.
            if (shape.IsCellEnabled(Bravoro.Properties.Resources.CellX) || shape.IsCellEnabled(Bravoro.Properties.Resources.CellYinch))
                correctionAngle.Z += Constants.FlipAngle;

            gapObj.CorrectionAngle = correctionAngle;

            return gapObj;
        }

        /// <summary>
        /// Gets the Gap's Profile (2D plan polyline).
        /// </summary>
        /// <param name="shape">Gap Visio Shape object.</param>
        /// <returns>List of points that define a 2D polyline.</returns>
        public virtual List<Vector3> GetProfile(Visio.Shape shape)
        {
            // Takes the path of the first subshape that has a PinX cell, with a tolerance of 0.01;
            // when no subshape qualifies, the list stays empty and the gap gets no plan points.
            List<Vector3> points = new List<Vector3>();
            Visio.Shapes shapes = shape.Shapes;
            foreach (Visio.Shape vShape in shapes)
            {
                short checkCell = vShape.CellExistsU["PinX", 0];
                if (checkCell != 0)
                {
                    points = vShape.GetPathPoints(1, true, 0.01f);
                    break;
                }
            }
            return points;
        }
        #endregion
    }
}
