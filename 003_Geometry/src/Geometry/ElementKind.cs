/*
 * Kinds of scene element, where Unknown comes first and so is the zero default.
 */
namespace Geometry
{
    public enum ElementKind
    {
        Unknown,
        Vertex,
        Edge,
        Face,
        Cell,
        Layer,
        Group
    }
}
