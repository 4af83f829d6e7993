/*
 * A contract for a scene node. It holds identity and labels, visibility and selection flags, and a
 * local transform made of location, pivot, angles and scale. Read-only absolute counterparts sit
 * beside the transform, along with a settable parent. Rendering calls take a GraphicsDevice. The
 * interface also offers picking, bounding boxes, texture loading, and point conversion between the
 * local and world frames.
 */
using System;
using System.Drawing;
using SlimDX;

namespace Geometry
{
	public interface ISceneObject2 : IComparable<ISceneObject2>,
	                                 IEquatable<ISceneObject2>
	{
		string Id { get; }
		string Name { get; set; }
		string Tag { get; set; }

		bool IsTransparent { get; }
		bool IsSelected { get; }

		bool IsSelectable { get; set; }
		bool IsVisible { get; set; }

		Vector3 AbsoluteLocation { get; }

		Vector3 Location { get; set; }
		Vector3 Pivot { get; set; }

		Vector3 AbsolutePivot { get; }

		Vector3 Angle { get; set; }
		Vector3 PivotAngle { get; set; }

		Matrix AbsoluteTransform { get; }

		Vector3 AbsoluteAngle { get; }

		Vector3 AbsoluteScale { get; }

		Vector3 Scale { get; set; }

		Matrix LocalTransform { get; }
		Matrix LocalTransformWithoutScale { get; }

		ISceneObject2 Parent { get; set; }

		Color Color { get; set; }

		SatelliteList Satellites { get; set; }
		int Transparency { get; set; }
		bool WireFrame { get; set; }

		float Area { get; }

		ISceneObject2 NetParent { get; set; }

		int SelectConter { get; set; }

		string Label { get; set; }

		/// <summary>
		/// Gives untyped access to a property by its name, so callers must cast the object result.
		/// </summary>
		object this[string propName] { get; set; }

		void Attach(GraphicsDevice device);
		void SetStyle(GraphicsDevice device, RenderOptions options);
		void UpdateStyle(GraphicsDevice device, RenderOptions options);
		void Bind(GraphicsDevice device, RenderOptions options);

		float MeasureDistance(GraphicsDevice device, int x, int y);

		/// <summary>
		/// Both overloads default absolute to true, whereas PickPoint defaults it to false.
		/// </summary>
		BoundingBox GetBoundingBox(bool recursive, bool absolute = true);
		BoundingBox GetBoundingBox(Func<ISceneObject2, bool> filter, bool absolute = true);

		void LoadTexture(string path, bool reload);

		void LoadTexture(Image image);

		/// <summary>
		/// The nullable result lets an implementation report that no point was picked.
		/// </summary>
		Vector3? PickPoint(GraphicsDevice device, Vector3 point, bool absolute = false);

		Vector3 ToLocal(Vector3 point);
		Vector3 ToWorld(Vector3 point);

		void Invalidate();
	}
}
