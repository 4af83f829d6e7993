using System;
using System.Collections.Generic;

using Licensing;
using Bravoro.Attributes;

namespace Bravoro.Factory
{
    /// <summary>
    /// تولید نمودار مدلهای سه بعدی در داخل یک دیوار
    /// </summary>
    [ShapeClass(3, 44, 0)]
    internal sealed class WallMaker : IMaker
    {
        public const float Smoothness = 0.01f;

        public WallMaker() { }

        /// <summary>
        /// تولید مدل سه بعدی
        /// </summary>
        /// <param name="shape">شکلی که مشخصات شکل مورد نظر را نشان می دهد</param>
        public ValviVan.GaltaRa.SceneObject Create(Microsoft.Office.Interop.Visio.Shape shape)
        {
            // Returns null without a licence, so callers must handle a null scene object.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature)) return null;

            // Any failure, including no inner shape with the cell and so an empty curve, ends in
            // null.
            try
            {
                double scale = VisioExtensions.GetRelativeScale(shape);

                List<SlimDX.Vector3> curve = new List<SlimDX.Vector3>();

                var name = VisioExtensions.GetShapeUniqueId(shape);

                // دستیابی به شکل درونی
                var innerShapes = shape.Shapes;

                // Only the first inner shape that has the cell supplies the path.
                foreach (Microsoft.Office.Interop.Visio.Shape innerShape in innerShapes)
                {
                    short cellExists = innerShape.get_CellExistsU(StringTable.GetString2(12616), 0);

                    if (cellExists.Equals(0)) continue;

                    // The smoothing step grows with the relative scale, e.g. scale 2 gives 0.02.
                    float bump = Smoothness * (float)scale;

                    //نقاط یال
                    curve = VisioExtensions.GetPathPoints(innerShape, 1, true, bump);

                    break;
                }

                //اطمینان از مشخص بودن یک جهت ثابت سیر نقاط
                var center = curve[curve.Count / 2];
                // Puts the points in a fixed left-to-right order by comparing the middle point
                // with the first.
                if (center.X < curve[0].X) curve.Reverse();

                double drawingScale = VisioExtensions.GetDrawingScale(shape.ContainingPage);

                float wallThickness = (float)(shape.get_CellsU(StringTable.GetString2(12643))[VisioExtensions.InchUnits] * drawingScale * scale);
                float modelThickness = wallThickness;

                string formatted = VisioSession.VisioApplication.FormatResult(20, VisioExtensions.InchUnits, Microsoft.Office.Interop.Visio.VisUnitCodes.visPageUnits, StringTable.GetString2(3338));
                // A thickness derived without the shape's own cell; it replaces that cell's value
                // when the walls are schematic.
                float defaultThickness = (float)(VisioSession.VisioApplication.ConvertResult(formatted, Microsoft.Office.Interop.Visio.VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * drawingScale * scale);

                if (RegistrySettings.SchematicWalls) modelThickness = defaultThickness;

                var wall = new ValviVan.GaltaRa.Geometric.GapWall(
                    name,
                    curve,
                    modelThickness);

                wall.Location = VisioExtensions.GetShapeCenter(shape, true);
                // اندازه زاویه چرخش در راستای محور قائم
                wall.Angle = VisioExtensions.GetRotationVector(shape, false);
                //رنگ در نظر گرفته شده برای دیوار در مدل سه بعدی
                var clr = VisioExtensions.GetFillColor(shape, false);
                wall[StringTable.GetString2(3242)] = clr;
                // With the grid shown, alpha 100 of 255 makes the wall see-through; the unmodified
                // colour is kept above.
                wall.Color = (RegistrySettings.GlassWalls ? System.Drawing.Color.FromArgb(100, clr.R, clr.G, clr.B) : clr);

                // Both thicknesses are stored, whichever one the model uses.
                wall[StringTable.GetString2(3253)] = wallThickness;
                wall[StringTable.GetString2(3266)] = defaultThickness;
                //برچسب مدل سه بعدی
                wall.Tag = StringTable.GetString2(3285);

                // ایجاد حفره های موجود در دیوار در مدل سه بعدی
                MakeGaps(shape, wall);

                //باز گرداندن مدل سه بعدی
                return wall;
            }
            catch
            {
                return null;
            }
        }

        public bool IsTypeOf(Microsoft.Office.Interop.Visio.Shape shape)
        {

            return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 44, 0));
        }

        /// <summary>
        /// اعمال حفره های موجود در دیوار به مدل سه بعدی
        /// </summary>
        /// <param name="shape">شکلی که دیوار مورد لحظ را مشخص می نماید</param>
        /// <param name="wall">مدل دیواری که حفره ها به آن اضافه خواهند شد</param>
        public static void MakeGaps(Microsoft.Office.Interop.Visio.Shape shape, ValviVan.GaltaRa.Geometric.GapWall wall)
        {
            //فقط مواردی که به عنوان حفره های دیوار مشخص شده اند سه بعدی سازی می شوند
            foreach (Microsoft.Office.Interop.Visio.Connect connect in shape.FromConnects)
            {
                Microsoft.Office.Interop.Visio.Shape connector = connect.FromSheet;

                if (connector == null) continue;

                // A connector matching several gap makers adds one gap for each of them.
                foreach (var maker in ShapeFactory.Makers)
                {
                    //جستجو در میان سازنده هایی که حفره ایجاد می نمایند
                    if (!maker.Value.IsTypeOf(connector)) continue;

                    IGapMaker makerTyped = maker.Value as IGapMaker;
                    if (makerTyped != null) wall.AddGap(makerTyped.GetGap(connector, shape), false);
                }
            }

            // The wall is built again with its gaps, also when nothing is connected.
            wall.Refresh();
        }
    }
}
