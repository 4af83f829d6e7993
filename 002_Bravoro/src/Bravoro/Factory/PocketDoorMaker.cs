/*
 * A DoorMaker variant that sets its model name from the string table and matches shapes whose
 * class equals (3, 10, 72).
 */
using System;

using Licensing;
using Bravoro.Attributes;

namespace Bravoro.Factory
{
    [ShapeClass(3, 10, 72)]
    internal sealed class PocketDoorMaker : DoorMaker
    {
        public PocketDoorMaker() { ModelName = StringTable.GetString2(12490); }
        public override bool IsTypeOf(Microsoft.Office.Interop.Visio.Shape shape)
        {
            // Same triple as the ShapeClass attribute on the class.
            return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 10, 72));
        }
    }
}
