using System;
using System.Windows.Forms;
using Licensing;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using SlimDX;
using ValviVan.Wise.Net;
using ValviVan.GaltaRa;
using Bravoro.Attributes;
using M = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// The class triple in this attribute and in IsTypeOf must stay identical. All creation logic
    /// comes from WindowMaker.
    /// </summary>
    [ShapeClass(3, 45, 79)]
    sealed class CasementWindowMaker : WindowMaker
    {
        /// <summary>
        /// Инициализация новой фабрики створчатых окон.
        /// </summary>
        public CasementWindowMaker() { }

        /// <summary>
        /// Проверяет фигуру Visio на соответствие объекту.
        /// </summary>
        /// <param name="shape">Фигура Visio.</param>
        /// <returns>Значение <code>true</code> если фигура соответствует объекту, иначе <code>false</code>.</returns>
        public override bool IsTypeOf(Microsoft.Office.Interop.Visio.Shape shape)
        {
            // Only the shape class is compared, so any shape of class (3, 45, 79) is treated as a
            // casement window.
            return (VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 45, 79)));
        }
    }
}
