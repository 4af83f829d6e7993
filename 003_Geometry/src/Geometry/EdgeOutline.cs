/*
 * Draws the base outline, then one edge for each pair of point indices in EdgeIndex, and reports
 * medium quality.
 */
using System.Collections.Generic;

namespace Geometry
{
	public sealed class EdgeOutline : Outline
	{
		public EdgeOutline(List<IPoint> points,
						   int[] edgeIndex)
		:
			base(points)
		{
			EdgeIndex = edgeIndex;
		}

		private int[] edgeIndex;
		public int[] EdgeIndex
		{
			get { return edgeIndex; }
			private set { edgeIndex = value; }
		}

		public override QualityLevel Kind
		{
			get { return QualityLevel.Medium; }
		}

		public override void Draw(IChild target)
		{
			base.Draw(target);
			// Indices are read in pairs, so entries 0 and 1 join into the first edge and entries 2
			// and 3 into the second.
			for (int i = 0; i < EdgeIndex.Length; )
			{
				target.CreateEdge(Points[EdgeIndex[i]],
										  Points[EdgeIndex[i + 1]]);
				i += 2;
			}
		}
	}
}
