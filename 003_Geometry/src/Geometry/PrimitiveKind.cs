/*
 * Kinds of drawing primitive, where None is the zero default.
 */
using System.Drawing;

namespace Geometry
{
	public enum PrimitiveKind
	{
		None,
		Point,
		Line,
		Triangle,
		Quad
	}
}
