/*
 * A contract for a scene object that joins a settable From object to a To object, with style and
 * span settings.
 */
using System;

namespace Geometry
{
	public interface ILink : IComparable<ISceneObject2>, IEquatable<ISceneObject2>, ISceneObject2
	{
		OptionFlags Style { get; set; }

		SnapMode Span { get; set; }

		ISceneObject2 From { get; set; }

		ISceneObject2 To { get; set; }
	}
}
