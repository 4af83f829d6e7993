/*
 * Builds a GapWall scene object from a Visio shape of the shape class given in the attribute.
 * IsTypeOf checks that class, and Create uses the shape's outline, scaled height, fill colour,
 * centre and rotation. Create returns null when the licence feature is off, when the outline is
 * too short, or when any step throws.
 */
using Licensing;
using Microsoft.Office.Interop.Visio;
using Color = System.Drawing.Color;
using System;
using System.Collections.Generic;
using System.Drawing;
using Bravoro.Attributes;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;

namespace Bravoro.Factory
{
	[ShapeClass(5, 38, 0)]
	internal sealed class SpaceMaker : IMaker
	{
		public SceneObject Create(Shape shape)
		{
			if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LicenseFeature))
			{
				return null;
			}
			try
			{
				List<SlimDX.Vector3> allVertices = VisioExtensions.GetPathPoints(shape, shape.GeometryCount, true, 0.01f);
				// An outline with fewer than four points produces no wall.
				if (allVertices.Count < 4)
				{
					return null;
				}
				allVertices.Reverse();
				double zoom = VisioExtensions.GetDrawingScale(shape.ContainingPage);
				double scale = VisioExtensions.GetRelativeScale(shape);
				// Height is one centimetre converted to VisioExtensions.InchUnits, then multiplied
				// by the page drawing scale and the shape's relative scale, so zoom 2 and scale
				// 1.5 give three centimetres' worth.
				double height = VisioSession.VisioApplication.ConvertResult(1f, Microsoft.Office.Interop.Visio.VisUnitCodes.visCentimeters, VisioExtensions.InchUnits) * zoom * scale;
				Color color = VisioExtensions.GetFillColor(shape, false);
				GapWall gapWall = new GapWall(VisioExtensions.GetShapeUniqueId(shape), allVertices, (float)height);
				gapWall.Location = VisioExtensions.GetShapeCenter(shape, true) + new SlimDX.Vector3(0f, 0f, (float)height / 2f);
				gapWall.Angle = VisioExtensions.GetRotationVector(shape, false);
				gapWall.Color = color;
				gapWall.Tag = StringTable.GetString2(19847);
				return gapWall;
			}
			catch
			{
			}
			return null;
		}

		public bool IsTypeOf(Shape shape)
		{
			return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(5, 38, 0));
		}
	}
}
