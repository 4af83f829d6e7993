/*
 * Builds a 3D slab box from a Visio shape whose class matches the triple in the attribute and in
 * IsTypeOf. Create checks the license, then reads the shape's footprint, its thickness and its
 * elevation from cells, converts them to scaled inches, and places the box centre above the base.
 * It then applies the GlassWalls and SchematicWalls registry settings, storing the untouched
 * colour and height under string-table keys first. Without the license, or on any exception,
 * Create returns null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Licensing;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using SlimDX;
using ValviVan.Wise.Net;
using ValviVan.GaltaRa;
using Bravoro.Attributes;
using M = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory {
    /// <summary>
    /// This triple must match the one compared in IsTypeOf, or the attribute and the type check
    /// would select different shapes.
    /// </summary>
    [ShapeClass(3, 37, 43)]
    sealed class SlabMaker : IMaker {
        /// <summary>
        /// Инициализация новой фабрики плит перекрытия.
        /// </summary>
        public SlabMaker() { }

        /// <summary>
        /// Создает объект по фигуре Visio.
        /// </summary>
        /// <param name="shape">Фигура Visio.</param>
        /// <returns>3D-объект.</returns>
        public SceneObject Create(M::Shape shape) {
            // The license check runs before the shape is touched, so an unlicensed call returns
            // the same null that a failure gives.
            if(!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature)) return null;

            // Any exception from the COM calls or the cell lookups is caught and turned into null
            // at the return below.
            try {
                var size = VisioExtensions.GetShapeSize(shape, true);
                var page = shape.ContainingPage;
                var drawingScale = VisioExtensions.GetDrawingScale(page);
                // Thickness is the cell's value in inches, times the page drawing scale and the
                // shape's relative scale; z below is the base elevation, scaled the same way.
                var h = shape.Cells[StringTable.GetString2(16206)].Result[VisioExtensions.InchUnits] * drawingScale * VisioExtensions.GetRelativeScale(shape);
                var z = shape.Cells[StringTable.GetString2(16235)].Result[VisioExtensions.InchUnits] * drawingScale * VisioExtensions.GetRelativeScale(shape);
                Color color = VisioExtensions.GetFillColor(shape, false);
                Vector3 location = VisioExtensions.GetShapeCenter(shape, true);
                // The centre is raised by z plus half the thickness, plus the page offset, so the
                // box rests on its base. For example, z = 100 and h = 20 give a centre at 110, and
                // the box spans 100 to 120 before the offset.
                location += new Vector3(0, 0, (float)(z + h / 2.0d + VisioExtensions.GetHalfLimitedScale(page)));

                // The footprint comes from the shape's size, and the depth is the thickness h.
                var result = new ValviVan.GaltaRa.Geometric.Box(VisioExtensions.GetShapeUniqueId(shape), location, new Vector3(size.Width, size.Height, (float)h), color);
                // Keeps the unmodified fill, since Color may become translucent on the next line.
                result[StringTable.GetString2(3242)] = color;
                // With GlassWalls on, alpha 100 of 255 makes the slab partly transparent while
                // keeping its RGB.
                result.Color = RegistrySettings.GlassWalls ? Color.FromArgb(100, color.R, color.G, color.B) : color;
                // Stores the real height before SchematicWalls may overwrite Size.Z.
                result[StringTable.GetString2(3253)] = result.Size.Z;
                // Twenty centimetres in inches, scaled by drawingScale only; unlike h and z, the
                // relative scale is not applied.
                var schematicHeight = (float)(VisioSession.VisioApplication.ConvertResult(20, M::VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * drawingScale);
                if(RegistrySettings.SchematicWalls) {
                    // Vector3 is a struct, so Z is changed on a copy that is then assigned back to
                    // Size.
                    var schematicSize = result.Size;
                    schematicSize.Z = schematicHeight;
                    result.Size = schematicSize;
                }
                // Stored whether or not SchematicWalls is on, so that both heights stay on the
                // object.
                result[StringTable.GetString2(3266)] = schematicHeight;
                result.Angle = VisioExtensions.GetRotationVector(shape, false);
                result.Tag = StringTable.GetString2(3285);
                return result;
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Проверяет фигуру Visio на соответствие объекту.
        /// </summary>
        /// <param name="shape">Фигура Visio.</param>
        /// <returns>Значение <code>true</code> если фигура соответствует объекту, иначе <code>false</code>.</returns>
        public bool IsTypeOf(M::Shape shape) {
            // Matches only when all three parts of the shape's class equal the attribute's triple.
            return (VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 37, 43)));
        }
    }
}
