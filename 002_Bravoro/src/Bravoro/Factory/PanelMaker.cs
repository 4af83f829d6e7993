using System;
using System.Drawing;
using Licensing;
using Microsoft.Office.Interop.Visio;
using SlimDX;
using ValviVan.Wise.Net;
using ValviVan.GaltaRa;
using M = Microsoft.Office.Interop.Visio;
using Bravoro.Attributes;

namespace Bravoro.Factory
{
    [ShapeClass(2, 21, 53)]
    sealed class PanelMaker : IMaker
    {
        /// <summary>
        /// Panel height in centimetres, converted to drawing units in Create.
        /// </summary>
        public const float Height = 180f;

        /// <summary>
        /// Создает новый объект класса <code>PanelMaker</code>.
        /// </summary>
        public PanelMaker() { }

        /// <summary>
        /// Создает объект по фигуре Visio.
        /// </summary>
        /// <param name="shape">Фигура Visio.</param>
        /// <returns>3D объект.</returns>
        public SceneObject Create(Shape shape)
        {
            // Unlicensed and failed shapes both return null.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature)) return null;

            try
            {
                // Path points are sampled with a 0.01 tolerance, then reversed so the wall is
                // built in the opposite winding order.
                var points = VisioExtensions.GetPathPoints(shape, 1, true, 0.01f);
                points.Reverse();
                var scale = VisioExtensions.GetDrawingScale(shape.ContainingPage);
                var relativeScale = VisioExtensions.GetRelativeScale(shape);
                // 180 cm to inches, then scaled by the page drawing scale and the shape's relative
                // scale.
                var height = VisioSession.VisioApplication.ConvertResult(Height, M::VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * scale * relativeScale;
                var result = new ValviVan.GaltaRa.Geometric.GapWall(VisioExtensions.GetShapeUniqueId(shape), points, (float)height)
                {
                    Location = VisioExtensions.GetShapeCenter(shape, true),
                    Angle = VisioExtensions.GetRotationVector(shape, false)
                };
                System.Drawing.Color originalColor = VisioExtensions.GetFillColor(shape, false);
                // The original fill colour is saved before GlassWalls may make the wall translucent
                // with alpha 100.
                result[StringTable.GetString2(3242)] = originalColor;
                result.Color = RegistrySettings.GlassWalls ? System.Drawing.Color.FromArgb(100, originalColor.R, originalColor.G, originalColor.B) : originalColor;
                // Stores the true height before SchematicWalls may replace it with the 20 cm value.
                result[StringTable.GetString2(3253)] = result.Height;
                var schematicHeight = (float)(VisioSession.VisioApplication.ConvertResult(20, M::VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * scale * relativeScale);
                if (RegistrySettings.SchematicWalls)
                    result.Height = schematicHeight;

                result[StringTable.GetString2(3266)] = schematicHeight;
                result.Tag = StringTable.GetString2(3285);
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Проверяет фигуру Visio на соответствие объекту.
        /// </summary>
        /// <param name="shape">Фигура Visio.</param>
        /// <returns>Значение <code>true</code> если фигура соответствует объекту, иначе <code>false</code>.</returns>
        public bool IsTypeOf(Shape shape)
        {
            // Must match the ShapeClass attribute on this class.
            return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(2, 21, 53));
        }
    }
}
