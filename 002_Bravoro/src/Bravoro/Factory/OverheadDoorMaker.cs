/*
 * A DoorMaker variant that sets its model name from the string table and matches shapes whose
 * class equals (3, 10, 65).
 */
using System;

using Licensing;
using Bravoro.Attributes;

namespace Bravoro.Factory
{
    [ShapeClass(3, 10, 65)]
    internal sealed class OverheadDoorMaker : DoorMaker
    {
        public OverheadDoorMaker() { ModelName = StringTable.GetString2(12551); }
        public override bool IsTypeOf(Microsoft.Office.Interop.Visio.Shape shape)
        {
            // Same triple as the ShapeClass attribute on the class.
            return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 10, 65));
        }
    }
}
