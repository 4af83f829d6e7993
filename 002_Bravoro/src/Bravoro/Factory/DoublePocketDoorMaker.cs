/*
 * A DoorMaker subclass that takes its model name from a string-table entry and claims a Visio
 * shape only when that shape's class equals the triple 3, 10, 26.
 */
using System;
using System.Windows.Forms;
using Licensing;
using Bravoro.Attributes;
using Bravoro.Connectivity;
using Bravoro.Core;
using Bravoro.Graph;
using Bravoro.Models;
using Bravoro.Models.R13;
using Bravoro.Properties;
using Bravoro.Threading;
using Bravoro.Utils;
using Bravoro.Factory.Hydrates;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    [ShapeClass(3, 10, 26)]
    internal sealed class DoublePocketDoorMaker : DoorMaker
    {

        public DoublePocketDoorMaker()
        {
            ModelName = StringTable.GetString2(20300);
        }

        public override bool IsTypeOf(Visio.Shape shape)
        {
            // The test must keep using the same triple as the ShapeClass attribute above, or the
            // attribute and this check will disagree.
            return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 10, 26));
        }
    }
}
