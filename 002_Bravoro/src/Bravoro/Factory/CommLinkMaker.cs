/*
 * Builds a 3D link object from a connector shape: a group at the shape's centre holding two
 * coloured spheres, one for each end of the connector. Each sphere is lifted to sit on top of the
 * scene object glued at that end. Both spheres are registered with the document's synchronizer as
 * one connection. Create yields null when the module is not licensed or when any step throws.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;

using Licensing;

namespace Bravoro.Factory
{
	// -------------------------------------------------------------
	[Bravoro.Attributes.ShapeClass(4, 7, 10)]
	internal sealed class CommLinkMaker: IMaker
	{
		public const float CommLinkHeight = 0.01f;

		// -------------------------------------------------------------
		public SceneObject Create(Microsoft.Office.Interop.Visio.Shape shape)
		{
			// When the module is unlicensed, nothing is built at all, so callers must handle null.
			if (!LicenseManager2.IsModuleEnabled(FeatureFlags.LinavStructs)) return null;

			try
			{
				var p = shape.ContainingPage;
				float diam = p.GetPageScale(out float multiplier);
				DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[shape.Document];
				List<Vector3> pts = shape.GetPathPointsScaled(1, true, CommLinkHeight);
				SceneObject source = null, target = null;
				Microsoft.Office.Interop.Visio.Shape aShape;
				// Connects is a one-based COM collection. The first connection is taken as the
				// source end and the second as the target. An unglued end leaves its object null.
				if (shape.Connects.Count > 0)
				{
					aShape = shape.Connects[1].ToSheet;
					source = synchronizer.GetSceneObject(aShape);
				}
				if (shape.Connects.Count > 1)
				{
					aShape = shape.Connects[2].ToSheet;
					target = synchronizer.GetSceneObject(aShape);
				}

				Vector3 loc = shape.GetShapeCenter(true);
				// The group sits at ground level, and the end spheres carry their own heights.
				loc.Z = 0f;
				var parent = new Group(shape.GetShapeUniqueId(), loc, shape.GetRotationVector(false));
				parent.Tag = "group";

				Color color = shape.GetFillColor(true);
				if (color == SceneObject.NoColor) color = Color.Yellow;
				BoundingBox bounds = source?.GetBoundingBox(false, true) ?? new BoundingBox();
				// When the flag is set, the path's ends are swapped, so the source sphere goes at
				// point 3 instead of point 0. A path with fewer than four points throws, and the
				// catch turns that into null.
				Vector3 vec = shape.IsFlagSet() ? pts[3] : pts[0];
				float height = shape.ContainingPage.GetHalfLimitedScale();
				// A glued sphere rests on its object's top, which is location Z plus box height: Z
				// 2 with a box from 0 to 3 gives 5. An unglued end floats at the limited half
				// scale plus one diameter.
				vec.Z = source != null ? source.Location.Z + (bounds.Maximum.Z - bounds.Minimum.Z) : height + diam;
				var sphere1 = new Sphere(shape.GetShapeUniqueId() + "_1", diam, 10, vec, color);
				sphere1.Tag = "visual";
				sphere1["mult"] = multiplier;
				sphere1.NetParent = source;
				parent.Satellites.Add(sphere1);

				bounds = target?.GetBoundingBox(false, true) ?? new BoundingBox();
				vec = shape.IsFlagSet() ? pts[0] : pts[3];
				vec.Z = target != null ? target.Location.Z + (bounds.Maximum.Z - bounds.Minimum.Z) : height + diam;
				var sphere2 = new Sphere(shape.GetShapeUniqueId() + "_2", diam, 10, vec, color);
				sphere2.Tag = "visual";
				sphere2["mult"] = multiplier;
				sphere2.NetParent = target;
				parent.Satellites.Add(sphere2);

				// The named keys give direct access to each end, alongside the satellite list.
				parent["1"] = sphere1;
				parent["2"] = sphere2;

				string pageName = p.GetPageId();
				parent["Page"] = pageName;
				// The page id is passed as both page arguments, so the connection is recorded
				// within a single page.
				synchronizer.AddConnection(shape.GetShapeUniqueId(), pageName, pageName, sphere1, sphere2, color);

				return parent;
			}
			catch
			{
				return null;
			}
		}

		// -------------------------------------------------------------
		public bool IsTypeOf(Microsoft.Office.Interop.Visio.Shape shape)
		{
			// This matches only the exact triple, and the constructor order makes 7 the Type and
			// 10 the SubShapeType.
			return shape.GetShapeClass().Equals(new ShapeClass(4, 7, 10));
		}
	}
}
