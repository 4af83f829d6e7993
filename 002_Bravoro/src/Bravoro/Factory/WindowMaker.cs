/*
 * Builds 3D window models for Visio shapes of class (3, 45, 0), which is both the shape class in
 * the attribute and the class checked in IsTypeOf. Create picks one of two model names from the
 * shape's master name, then CreateModel loads that model. It stretches the model so its bounding
 * box matches the shape's width and its height cell, and places its base at GetBaseElevation.
 * GetHeight and GetBaseElevation read height cells in inches and convert them with the drawing
 * scale and the shape's relative scale.
 */
namespace Bravoro.Factory
{
    using System;
    using System.Drawing;
    using SlimDX;
    using Licensing;
    using ValviVan.GaltaRa;
    using ValviVan.GaltaRa.Geometric;
    using Visio = Microsoft.Office.Interop.Visio;
    using VAttributes = Bravoro.Attributes;

    /// <summary>
    /// Логика обработчика окон
    /// </summary>    
    [VAttributes.ShapeClass(3, 45, 0)]
    internal class WindowMaker : GapObject
    {
        /// <summary>
        /// конструктор
        /// </summary>
        public WindowMaker()
            : base()
        {
            // This default model name is used until Create replaces it for a particular shape.
            ModelName = Licensing.StringTable.GetString2(12247);
        }

        /// <summary>
        /// Создает окно
        /// </summary>
        /// <param name="shape">фигура visio</param>
        /// <returns>окно</returns>
        public override SceneObject Create(Visio.Shape shape)
        {
            #region Проверка дефолтного идентификатора
            if (!Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.LicenseFeature))
            {
                return null;
            }
                        
            #endregion

            try
            {
                Visio.Master master = shape.Master;

                // ModelName is instance state set here for each shape. A shape without a master,
                // or whose master name lacks the marker substring, gets the default model.
                this.ModelName = master == null || !master.NameU.Contains(Licensing.StringTable.GetString2(12234)) ?
                    Licensing.StringTable.GetString2(12247) : Licensing.StringTable.GetString2(12298);

                return CreateModel(shape);
            }
            catch
            {
                // Exceptions from reading the master or building the model surface as null, so the
                // caller simply gets no object.
                return null;
            }
        }

        /// <summary>
        /// Создает trueModel окно
        /// </summary>
        /// <param name="shape">фигура visio</param>
        /// <returns>SceneObject</returns>
        protected virtual SceneObject CreateModel(Visio.Shape shape)
        {
            string id = shape.GetShapeUniqueId();
            Visio.Page page = shape.ContainingPage;
            double scale = page.GetDrawingScale();

            float height = GetHeight(shape);

            Vector3 location = shape.GetShapeCenter(true);
            // The center supplies X and Y, but Z is replaced so the model stands at the window's
            // base elevation, not at the center of the plan.
            location.Z = GetBaseElevation(shape);

            Model model = new Model(id, ModelName, location);

            // The model's native extents drive the scale. The model's X extent is matched to the
            // shape width, and its Z extent is treated as the model's height.
            BoundingBox bbox = model.GetBoundingBox(false, true);
            double szX = Math.Abs(bbox.Maximum.X - bbox.Minimum.X) * scale;
            double szY = Math.Abs(bbox.Maximum.Z - bbox.Minimum.Z) * scale;

            SizeF size = shape.GetShapeSize(true);
            // Each axis divides the target size by the scaled native extent. Example: with drawing
            // scale 1, shape width 2 and a model 0.5 wide, X scale = 2/0.5 = 4. Y depth uses only
            // the drawing scale and the relative scale.
            model.Scale = new Vector3((float)(scale * size.Width / szX),
                 (float)(scale * shape.GetRelativeScale()), (float)(scale * height / szY));

            Vector3 angle = shape.GetRotationVector(false);
            // If either of the two flip cells is enabled, the model is turned by the flip angle
            // around Z, so a mirrored window faces the other way.
            if (shape.IsCellEnabled(Licensing.StringTable.GetString2(3431)) || shape.IsCellEnabled(Licensing.StringTable.GetString2(3442)))
            {
                angle.Z += Licensing.Constants.FlipAngle;
            }

            model.Angle = angle;
            model.Color = shape.GetFillColor(false);
            return model;
        }

        /// <summary>
        /// Проверяет принадлежность текущей фигуры к данному типу класса фигур.
        /// </summary>
        /// <param name="shape">фигура</param>
        /// <returns>true если текущая фигура - Window/Door</returns>
        public override bool IsTypeOf(Visio.Shape shape)
        {
            return shape.GetShapeClass().Equals(new ShapeClass(3, 45, 0));
        }

        /// <summary>
        /// Высота объекта
        /// </summary>
        /// <param name="shape">фигура</param>
        /// <returns>Высота объекта</returns>
        public override float GetHeight(Visio.Shape shape)
        {
            double scale = shape.ContainingPage.GetDrawingScale();
            // The height cell is read in inches and converted with the drawing scale and relative
            // scale, the same way GetBaseElevation reads it.
            float height = (float)(shape.Cells[Licensing.StringTable.GetString2(12363)][Licensing.VisioExtensions.InchUnits] * scale * shape.GetRelativeScale());
            return height;
        }

        /// <summary>
        /// Базовая высота фигуры
        /// </summary>
        /// <param name="shape">фигура</param>
        /// <returns>Базовая высота</returns>
        public override float GetBaseElevation(Visio.Shape shape)
        {
            Visio.Page page = shape.ContainingPage;
            double scaleZ = shape.GetRelativeScale();
            double scale = page.GetDrawingScale();
            float height = (float)(shape.Cells[Licensing.StringTable.GetString2(12363)][Licensing.VisioExtensions.InchUnits] * scale * scaleZ);
            float midHeight = (float)(shape.Cells[Licensing.StringTable.GetString2(12400)][Licensing.VisioExtensions.InchUnits] * scale * scaleZ);
            // The base is the middle height minus half the full height, plus the page's
            // half-limited scale. Example: height 40 and middle 50 give 50 - 20 = 30 before that
            // offset.
            float baseElevation = midHeight - height / 2 + page.GetHalfLimitedScale();
            return baseElevation;
        }
    }
}
