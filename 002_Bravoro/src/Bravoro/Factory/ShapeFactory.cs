using System;
using System.Collections.Generic;
using System.Linq;
using Bravoro.Attributes;
using Licensing;
using ValviVan.GaltaRa;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// The makers of the add-in by the shape class in their [ShapeClass] attribute. A shape is
    /// made by the maker of its class (the three ShapeSheet cells that GetShapeClass reads), or by
    /// GenericMaker when no maker claims the class; a page is made by PageMaker.
    /// </summary>
    public static class ShapeFactory
    {
        public static readonly Dictionary<ShapeClass, IMaker> Makers = typeof(ShapeFactory).Assembly.GetTypes()
            .Where(type => typeof(IMaker).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            .SelectMany(type => type.GetCustomAttributes(typeof(ShapeClassAttribute), false).Cast<ShapeClassAttribute>(),
                        (type, attribute) => new { type, attribute.ShapeClass })
            .ToDictionary(maker => maker.ShapeClass, maker => (IMaker)Activator.CreateInstance(maker.type, true));

        /// <summary>
        /// The maker that claims the shape's class, or null.
        /// </summary>
        public static IMaker GetMaker(Visio.Shape shape)
        {
            IMaker maker;
            Makers.TryGetValue(shape.GetShapeClass(), out maker);
            return maker;
        }

        public static SceneObject CreateShape(Visio.Shape shape)
        {
            return (GetMaker(shape) ?? Makers[ShapeClass.Undefined]).Create(shape);
        }

        public static SceneObject CreatePage(Visio.Page page)
        {
            return PageMaker.Create(page);
        }
    }
}
