/*
 * Builds a Group scene object at the grouped shape's center and rotation, with one satellite model
 * for each sub-shape that ShapeFactory can build.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.Visio;

using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Specific;
using Advanced_3D_Forms.Core;
using ValviVan.GaltaRa.Geometric;
using Licensing;

namespace Bravoro.Factory
{
    [Attributes.ShapeClass(-1, -3)]
    sealed class GroupMaker : IMaker
    {
        #region Implementation Of Interface IMaker
        public ValviVan.GaltaRa.SceneObject Create(Shape shape)
        {
            string Name = VisioExtensions.GetShapeUniqueId(shape);
            Vector3 Location = VisioExtensions.GetShapeCenter(shape, true);
            Vector3 Angle = VisioExtensions.GetRotationVector(shape, false);

            Group model = new Group(Name, Location, Angle);

            // The document's synchronizer owns the scene that existing sub-shape models are
            // removed from below.
            DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[shape.Document];

            foreach (Shape subShape in shape.Shapes)
            {
                SceneObject existing = synchronizer.GetSceneObject(subShape);

                // A sub-shape that already has its own scene object is taken out of the scene
                // first, so it is not shown both alone and inside the group.
                if (existing != null) synchronizer.Scene.Remove(existing);

                SceneObject subModel = ShapeFactory.CreateShape(subShape);

                // Sub-shapes with no maker or a failed build yield null and are skipped, so a
                // group may hold fewer satellites than sub-shapes.
                if (subModel == null) continue;
                model.Satellites.Add(subModel);
            }

            model.Tag = "strongly_grouped";
            return model;
        }

        public bool IsTypeOf(Shape shape)
        {
            ShapeClass shapeClass = VisioExtensions.GetShapeClass(shape);
            return shapeClass.Equals(new ShapeClass(-1, -3));
        }
        #endregion Implmentation Of Interface IMaker
    }
}
