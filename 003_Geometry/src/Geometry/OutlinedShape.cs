/*
 * Renders a flat outline as a mesh built from two copies of the same point list. Draw rebuilds
 * both shapes from Points, rotates them with an orientation derived from Position and Velocity,
 * places the front shape at Position and the back shape at Velocity, then builds meshBuffers from
 * the pair. Update releases those buffers, so the mesh is rebuilt on each Draw. HitTest casts a
 * ray through a screen point against the current buffers.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
namespace Geometry {
internal sealed class OutlinedShape : SceneObject2 {
    private System.Drawing.PointF[] points;
    public System.Drawing.PointF[] Points {
        get {
            return points;
        }
        set {
            points = value;
        }
    }
    public SlimDX.Vector3 Anchor = SlimDX.Vector3.Zero;
    private MeshBuffers meshBuffers = new MeshBuffers();
    private PolygonShape frontShape = new PolygonShape();
    private PolygonShape backShape = new PolygonShape();
    public SlimDX.Vector3 Position = SlimDX.Vector3.Zero;
    public SlimDX.Vector3 Velocity = SlimDX.Vector3.Zero;
    public SlimDX.Vector3 Offset = SlimDX.Vector3.Zero;
    public override void Update() {
        meshBuffers.ReleaseBuffers();
    }
    public override void Draw(GraphicsDevice device) {
        // Both shapes share one rotation, computed by GeometryMath.QuaternionFacing from Position
        // and Velocity.
        SlimDX.Quaternion rotation = GeometryMath.QuaternionFacing(Position, Velocity);
        GeometryMath.BearingDegrees(Position, Velocity);
        // Both shapes are rebuilt from points with zero depth arguments on every Draw, so Points
        // must be set before the first Draw.
        frontShape.SetFromPointsAndDepth(points, 0.0F, 0.0F);
        frontShape.Rotate(rotation);
        frontShape.Translate(Position);
        backShape.SetFromPointsAndDepth(points, 0.0F, 0.0F);
        backShape.Rotate(rotation);
        backShape.Translate(Velocity);
        // Build takes the front and back shapes together, so the mesh reflects the Position and
        // Velocity current at this Draw.
        meshBuffers.Build(device, false, false, false, frontShape, backShape);
    }
    public override void Animate(GraphicsDevice device, float elapsed, SceneObject2.AnimationMode mode) {
    }
    public override void HitTest(SlimDX.Matrix world, SlimDX.Matrix view, SlimDX.Matrix projection, GraphicsDevice device, float x, float y, out float distance) {
        distance = 0.0F;
        if (meshBuffers != null && IsVisible) {
            // Unprojecting the screen point at depths 0 and 1 gives near-plane and far-plane
            // points, and the normalized ray runs from near to far; when the object is hidden,
            // distance stays 0.
            SlimDX.Vector3 nearPoint = GeometryUtils.Unproject(device.DeviceViewport, new SlimDX.Vector3(x, y, 0.0F), projection, view, world);
            SlimDX.Vector3 farPoint = GeometryUtils.Unproject(device.DeviceViewport, new SlimDX.Vector3(x, y, 1.0F), projection, view, world);
            var ray = new SlimDX.Ray(nearPoint, SlimDX.Vector3.Normalize(farPoint - nearPoint));
            meshBuffers.Intersects(world, view, projection, ray, out distance);
        }
    }
    public override void SetBounds(GraphicsDevice device, float x, float y, float width, float height) {
        if (meshBuffers != null) {
            // The rectangle is passed unchanged to the mesh buffers.
            meshBuffers.ApplyTransform(device, x, y, width, height);
        }
    }
    public override void GetBounds(ref SlimDX.BoundingBox bounds) {
        frontShape.GetSize();
    }
}
}
