/*
 * An alignment choice with explicit values, so None is the zero default.
 */
namespace Geometry
{
	public enum AlignMode2
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2
	}
}
