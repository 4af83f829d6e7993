/*
 * A value key names a shape kind by three integers, and Equals compares them field by field.
 * int.MinValue marks a missing part, both in Undefined and as the sub type set by the two-argument
 * constructor.
 */
using System;

namespace Bravoro.Factory
{
	// -------------------------------------------------------------
	public struct ShapeClass: IEquatable<ShapeClass>
	{
		public static ShapeClass Undefined = new ShapeClass(int.MinValue, int.MinValue, int.MinValue);

		public int Class;
		public int SubShapeType;//DO NOT RE-ORDER. Visible from other .dlls.
		public int Type;

		public ShapeClass(int cls, int type)
		{
			Class = cls;
			Type = type;
			// With the sub type unset, this key equals only keys whose sub type is also
			// int.MinValue.
			SubShapeType = int.MinValue;
		}

		public ShapeClass(int cls, int type, int subShapeType)
		{
			Class = cls;
			Type = type;
			SubShapeType = subShapeType;
		}

		public override string ToString() { return string.Format("{0}; {1}; {2}", Class, Type, SubShapeType); }

		//-------------------------------------------------------------
		public bool Equals(ShapeClass other)
		{
			if (Class != other.Class) return false;
			if (Type != other.Type) return false;
			return SubShapeType == other.SubShapeType;
		}
	}
}
