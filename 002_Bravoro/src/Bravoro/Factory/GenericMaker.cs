/*
 * Turns a Visio shape that has no specific shape class into a 3D scene object, or returns null
 * when the shape should not be rendered. Create is the entry point: it checks the license, filters
 * out one-dimensional shapes and nested shapes, and resolves the shape's model information through
 * the session shape cache. Shapes whose info has a model go to CreateFromModel, which places and
 * scales that model. Any other shape goes to CreateSimpleBox, a flat box textured with an image
 * exported from the shape. CreateFromModel also falls back to the box when it throws.
 */
namespace Bravoro.Factory
{
    using System;
    using System.IO;
    using SlimDX;
    using System.Drawing;
    using Licensing;
    using ValviVan.GaltaRa;
    using ValviVan.GaltaRa.Geometric;
    using Visio = Microsoft.Office.Interop.Visio;
    using VAttributes = Bravoro.Attributes;

    /// <summary>
    /// Создает генерик объекты
    /// </summary>
    [VAttributes.ShapeClass]
    internal sealed class GenericMaker : IMaker
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public GenericMaker()
            : base()
        {
        }

        /// <summary>
        /// Создает 3D объект по фигуре visio  
        /// </summary>
        /// <param name="shape">Фигура visio</param>
        /// <returns>3D объект</returns>
        public SceneObject Create(Visio.Shape shape)
        {
            try
            {
                #region Проверка идентификатора
                // The license check happens before anything touches the shape, so with the module
                // disabled no shape gets a user row added.
                if (!Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.Generic))
                {
                    return null;
                }
            
                #endregion

                // Connectors and lines have no footprint to extrude, so they yield no object.
                if (shape.IsOneDimensional())
                    return null;

                ShapeInfo shapeInfo;

                WorkingSurfaceMaker workingPlaceMaker = new WorkingSurfaceMaker();

                // A part of a working-surface shape is resolved with both flags set, even though
                // it is not a root shape. Every other shape must be its own root, so sub-shapes of
                // groups are skipped.
                if (shape.ContainingShape != null && workingPlaceMaker.IsTypeOf(shape.ContainingShape))
                {
                    // Если объект составляющая рабочего места
                    shapeInfo = Licensing.VisioSession.ShapeCache.ResolveShape(shape, true, true);
                }
                else
                {
                    Visio.Shape rShape = shape.RootShape;

                    if (rShape == null ||
                        shape != rShape)
                    {
                        // Если составной объект или объект родительская фигура не является текущей фигурой
                        return null;
                    }

                    shapeInfo = Licensing.VisioSession.ShapeCache.ResolveShape(shape, false, false);
                }

                // The default user row is added to every shape that passes the filters, including
                // shapes that end up as a simple box.
                shape.AddDefaultUserRow();

                // A missing cache entry and an entry without a model are handled the same way.
                if (shapeInfo == null ||
                    !shapeInfo.HasModel)
                {
                    return CreateSimpleBox(shape);
                }

                // Table-top items hide the short dimension label and wall-hung items hide the long
                // one. A shape with both flags set has both labels hidden.
                if (shapeInfo.PutOnTable)
                {
                    shape.SetShortDimensionLabel(false);
                }

                if (shapeInfo.HangOnWall)
                {
                    shape.SetLongDimensionLabel(false);
                }

                return CreateFromModel(shape, shapeInfo);
            }
            catch (Exception)
            {
                // Every failure, including a license or COM error, is reported to the caller as
                // null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// Определяет является ли данный тип фигуры visio - gеnеrik
        /// </summary>
        /// <param name="shape">Фигура</param>
        /// <returns>true, если приходящий тип фигуры visio - generik</returns>
        public bool IsTypeOf(Visio.Shape shape)
        {
            // Matches only shapes whose class is Undefined, so this maker catches shapes that no
            // class-specific maker claims.
            return shape.GetShapeClass().Equals(ShapeClass.Undefined);
        }

        /// <summary>
        /// Создание лоступной 3D модели - простого параллелпипеда
        /// </summary>
        /// <param name="shape">фигура visio</param>
        /// <returns>SceneObject</returns>
        private SceneObject CreateSimpleBox(Visio.Shape shape)
        {
            #region Проверка дефолтного идентификатора
            // This method is also reached from CreateFromModel's catch, so it repeats the license
            // check and does not rely on Create's check.
            if (!Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.Generic))
            {
                return null;
            }
                        
            #endregion

            string id = shape.GetShapeUniqueId();
            Visio.Page page = shape.ContainingPage;

            double scale = page.GetDrawingScale();
            Vector3 location = shape.GetShapeCenter(true);

            // The box center is raised by the page's half-limited scale, and the page's limited
            // scale is used as the box depth.
            location += new Vector3(0, 0, page.GetHalfLimitedScale());

            SizeF size = shape.GetShapeSize(true);
            Box shapeBox = new Box(id, location,
                new Vector3(size.Width, size.Height, page.GetLimitedScale()), Color.White);

            shapeBox.Angle = shape.GetRotationVector(false);

            // The box is tagged the same way as the model path, but its keyed property gets a
            // different value, so consumers can tell a fallback box from a model.
            shapeBox[Licensing.StringTable.GetString2(4010)] = Licensing.StringTable.GetString2(4019);
            shapeBox.Tag = Licensing.StringTable.GetString2(12219);
            // Сохраняем модель
            string modelFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Licensing.StringTable.GetString2(4001));
            // The shape's own rendering is exported to a randomly named temp file and loaded as
            // the box texture, so the box shows what the 2D shape looks like.
            shape.Export(modelFileName);
            shapeBox.LoadTexture(modelFileName, true);
            return shapeBox;
        }

        /// <summary>
        /// Создает 3D объект по фигуре
        /// </summary>
        /// <param name="shape">Фигура visio</param>
        /// <param name="shapeInfo">Информация о модели</param>
        /// <returns>3D объект</returns>
        private SceneObject CreateFromModel(Visio.Shape shape, ShapeInfo shapeInfo)
        {
            try
            {
                string id = shape.GetShapeUniqueId();
                float scale = (float)shape.ContainingPage.GetDrawingScale();

                // The model's offset and half its height are in model units and are multiplied by
                // the drawing scale. Only then are they added to the shape center, which is
                // already in scene units.
                Vector3 loc = shape.GetShapeCenter(true)
                              + (shapeInfo.ModelParams.Location + new Vector3(0, 0, shapeInfo.ModelParams.Height / 2)) * scale;

                Model model = new Model(id, shapeInfo.Model.FileName, loc);
                model.AllMaterialsChanging = shapeInfo.Model.IsCustom;

                SizeF baseSize = shape.GetMasterSize();
                SizeF shapeSize = shape.GetShapeSize(true);

                // The X and Y factors are the ratio of the current shape size to its master size.
                // They are swapped when FlipXY is set. Example: master 2×1 and shape 4×1 give sX=2
                // and sY=1. With FlipXY they give sX=1/1=1 and sY=4/2=2.
                float sX = shapeInfo.ModelParams.FlipXY ? shapeSize.Height / baseSize.Height : shapeSize.Width / baseSize.Width;
                float sY = shapeInfo.ModelParams.FlipXY ? shapeSize.Width / baseSize.Width : shapeSize.Height / baseSize.Height;

                double sZ = shape.GetRelativeScale();
                // With ScaleHeight, the height follows the average footprint stretch (1.5 in the
                // example above). Otherwise it is the drawing scale times the shape's relative
                // scale.
                double scaleZ = shapeInfo.ModelParams.ScaleHeight ? (sX + sY) / 2 : scale * sZ;

                // The per-model Scale and Angle from the model parameters are applied on top of
                // the values taken from the shape.
                model.Scale = Licensing.VectorMath.Multiply(new Vector3(sX, sY, (float)scaleZ), shapeInfo.ModelParams.Scale);
                model.Angle = shape.GetRotationVector(false) + shapeInfo.ModelParams.Angle;
                model.Color = shape.GetFillColor(false);

                model.Tag = Licensing.StringTable.GetString2(12219);

                model[Licensing.StringTable.GetString2(4010)] = Licensing.StringTable.GetString2(4028);
                return model;

            }
            catch
            {
                // Any failure while building the model, for example when the model file cannot be
                // loaded, degrades to a textured box instead of dropping the shape.
                return CreateSimpleBox(shape);
            }
        }
    }
}
