// Namespaces that files of the engine import but whose own types are not part of the source:
// ValviVan.GaltaRa.Forms.Frames (AxisGizmo.cs) and ValviVan.GaltaRa.Geometric.SubPrimitives
// (LightningScene.cs).
namespace ValviVan.GaltaRa.Forms.Frames
{
}

namespace ValviVan.GaltaRa.Geometric.SubPrimitives
{
}
