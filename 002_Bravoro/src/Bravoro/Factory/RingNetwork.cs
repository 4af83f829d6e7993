/*
 * Builds a flat, translucent cylinder for a ring shape and labels the shape with the height of the
 * other content on its page. After the license check, the page's scene object is measured while
 * objects tagged "Ring" are left out, so rings do not count themselves. The result becomes the
 * shape's dimension label. The cylinder then takes the shape's centre, rotation and larger plan
 * side, and any label object is attached as a satellite.
 */
using System;
using System.Linq;
using System.Drawing;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Licensing;
using Bravoro.Attributes;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    [ShapeClass(4, 21)]
    sealed class RingNetwork : IMaker
    {
        /// <summary>
        /// Serves both as the cylinder's height and, doubled, as the threshold for the height
        /// label.
        /// </summary>
        public const float RingHeight = 0.07f;
        #region IMaker Members
        /// <summary>
        /// Create a 3D RingNetwork from a Visio Shape.
        /// </summary>
        /// <param name="shape">Visio Shape.</param>
        /// <returns>RingNetwork 3D model.</returns>
        public SceneObject Create(Visio.Shape shape)
        {
            // An unlicensed network feature returns null before the shape is touched.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.NetworkFeature))
                return null;

            // Any failure in lookup, labelling or construction returns null.
            try
            {
                Visio.Page page = shape.ContainingPage;
                double drawingScale = page.GetDrawingScale();
                DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[shape.Document];
                shape.AddDefaultUserRow();

                SceneObject dataSource = synchronizer.GetPageSceneObject(page);
                if (dataSource != null)
                {
                    // Matches the "Ring" tag set on the cylinder below, so ring models are left
                    // out of the height measurement.
                    Func<LayoutShape, bool> pred = s => s.Tag != "Ring";
                    BoundingBox box = dataSource.GetBoundingBox(pred, true);
                    // Dividing by drawingScale turns the scene height back into drawing units.
                    double dataHeight = (box.Maximum.Z - box.Minimum.Z) / drawingScale;
                    // A height of at most 0.14, twice RingHeight, is shown as 1, so a height of
                    // 0.1 is labelled 1 while 2.5 stays 2.5.
                    string dataDepth = VisioSession.VisioApplication.FormatResult(dataHeight <= RingHeight * 2 ? 1 : dataHeight, VisioExtensions.InchUnits, Visio.VisUnitCodes.visPageUnits, Bravoro.Properties.Resources.CellWidth);
                    shape.ApplyDimensionLabel(dataDepth, false);
                }

                string modelName = shape.GetShapeUniqueId();
                SizeF size = shape.GetShapeSize(true);
                Color color = Color.FromArgb(165, shape.GetFillColor(false));
                Vector3 location = shape.GetShapeCenter(true);
                Vector3 angle = shape.GetRotationVector(false);
                // The larger side sets the cylinder size, so a 3 by 2 shape gives 3.
                float planeSize = Math.Max(size.Width, size.Height);

                Cylinder model = new Cylinder(modelName, RingHeight, planeSize, location, 32, color);
                model.Angle = angle;
                model.Tag = "Ring";

                // A label is attached only when the shape produces one.
                SceneObject label = shape.CreateSceneObject();
                if (label != null)
                    model.Satellites.Add(label);
                
                return model;
            }
            catch
            {
                return null;
            }
        }

        public bool IsTypeOf(Visio.Shape shape)
        {
            return shape.GetShapeClass().Equals(new ShapeClass(4, 21));
        }
        #endregion
    }
}
