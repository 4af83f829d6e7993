/*
 * A callback type that receives a loaded scene as an ISceneObject and returns nothing.
 */
namespace Geometry
{
	public delegate void SceneLoadedHandler(ISceneObject scene);
}
