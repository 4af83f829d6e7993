/*
 * Turns mouse input on the scene's host control into an arcball rotation and a zoom of the eye
 * vector. A left-button drag runs BeginDrag, then UpdateDrag, then EndDrag, and each move maps the
 * cursor onto a unit sphere to rebuild the rotation from the drag-start state. A release within
 * 400 ms sets isSpinning, and the 40 ms timer then keeps rotating by a decaying velocity. The
 * wheel and left-plus-right drags scale EyeVector, and resize or device reset rebuild the
 * viewport.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using SlimDX;

namespace Geometry{public sealed class ArcBallController:IResettable{private readonly ISceneObject scene;private SlimDX.Vector3 currentVector;private SlimDX.Quaternion startRotation;private SlimDX.Vector3 startVector;private bool isDragging;private int height;private int width;private System.Drawing.Point lastMousePoint;private SlimDX.Quaternion rotation;private float radius;private bool isSpinning;private SlimDX.Vector3 translation;private System.Windows.Forms.Timer spinTimer;private SlimDX.Vector2 center;private SlimDX.Vector3 velocity;private System.TimeSpan dragEndTime;private System.TimeSpan dragStartTime;

public ArcBallController(ISceneObject sceneObject)
{
scene=sceneObject;
// The timer is started by BeginDrag, but its ticks do nothing until EndDrag sets isSpinning.
spinTimer=new System.Windows.Forms.Timer(){Enabled=false,Interval=40};
spinTimer.Tick+=new System.EventHandler(OnTimerTick);
TickScale=1.0f;
Viscosity=DefaultViscosity;
HookEvents();
// Reset sets radius to 1, so SetViewport must follow it to restore the 0.9 viewport radius.
Reset();
SetViewport(scene.Host.ClientSize.Width,scene.Host.ClientSize.Height,0.9f);
}
public static float DefaultViscosity=0.8f;
public static float DefaultDecay=0.96f;private float viscosity;private float tickScale;private float radiusTranslation;private System.Drawing.Point offsetPoint;

public float Viscosity{get{return viscosity;}set{viscosity=value;}}
public float TickScale{get{return tickScale;}set{tickScale=value;}}
public float RadiusTranslation{get{return radiusTranslation;}set{radiusTranslation=value;}}
/// <summary>
/// Angles are applied as X, then Y, then Z matrices, and the result replaces the whole rotation,
/// not just the current drag.
/// </summary>
public System.Drawing.Point OffsetPoint{get{return offsetPoint;}set{offsetPoint=value;}}public SlimDX.Vector3 ReferenceVector{set{rotation=SlimDX.Quaternion.RotationMatrix(SlimDX.Matrix.RotationX(value.X)*SlimDX.Matrix.RotationY(value.Y)*SlimDX.Matrix.RotationZ(value.Z));scene.Refresh();}}
public SlimDX.Vector3 EyeVector{get{return translation;}set{translation=value;if(scene.SceneObjects.NetVisioModels!=null)
{
scene.SceneObjects.NetVisioModels.Scale=0.07f;}
scene.Refresh();}}
public SlimDX.Matrix CurrentRotation{get{return SlimDX.Matrix.RotationQuaternion(rotation);}}
public void HookEvents()
{
scene.Host.MouseDown+=new System.Windows.Forms.MouseEventHandler(OnMouseDown);
scene.Host.MouseMove+=new System.Windows.Forms.MouseEventHandler(OnMouseMove);
scene.Host.MouseUp+=new System.Windows.Forms.MouseEventHandler(OnMouseUp);
scene.Host.MouseWheel+=new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
scene.Host.ClientSizeChanged+=new  System.EventHandler(OnHostClientSizeChanged);
scene.Device.DeviceReset+=new  System.EventHandler < System.EventArgs > (OnDeviceReset);
}
private void OnTimerTick(object sender,System.EventArgs e)
{
// While a drag is in progress, isSpinning is false, so ticks return here.
if(!isSpinning)
{
return;
}
startRotation=rotation;
// Center is the viewport middle, so this reduces to -OffsetPoint.X/(radius*width/2), which is 0
// when there is no offset.
float x=(center.X-OffsetPoint.X-width/2.0f)/(radius*width/2);
float y=-(center.Y-OffsetPoint.Y-height/2.0f)/(radius*height/2);
startVector=MapToSphere(x,y);
x+=velocity.X;
y+=velocity.Y;
// With the default 0.8, a velocity of 0.01 falls below 0.0001 after 21 ticks (0.8^21 ≈ 0.0092),
// about 840 ms.
velocity*=Viscosity;
if(System.Math.Abs(velocity.X)<0.0001f && System.Math.Abs(velocity.Y)<0.0001f && System.Math.Abs(velocity.Z)<0.0001f)
{
isSpinning=false;spinTimer.Stop();}
startRotation.Normalize();
currentVector=MapToSphere(x,y);
// The spin advances relative to the current rotation on each tick, so steps accumulate.
rotation=startRotation*GetRotationBetween(startVector,currentVector);
scene.Refresh();
}
private SlimDX.Vector3 MapToSphere(float x,float y)
{
float z = 0;
float lengthSquared=x*x+y*y;
// Points outside the unit disk are scaled onto its rim with z = 0, so (3, 4) becomes (0.6, 0.8,
// 0).
if(lengthSquared>1)
{
float norm=(float)(1/(System.Math.Sqrt(lengthSquared)));
x*=norm;
y*=norm;
}
else
{
// Inside the disk the point is lifted onto the hemisphere: (0.6, 0) gives z = 0.8.
z=(float)System.Math. Sqrt(1-lengthSquared);
}
return new SlimDX.Vector3(x,y,z);}
private SlimDX.Vector3 ScreenToSphere(float screenX,float screenY)
{
// Screen y is flipped so up is positive. With width 800 and radius 0.9, screen x 760 maps to
// 360/360 = 1.
float x=(screenX-OffsetPoint.X-width/2.0f)/(radius*width/2);
float y=-(screenY-OffsetPoint.Y-height/2.0f)/(radius*height/2);
return MapToSphere(x,y);
}
public void Reset()
{
RadiusTranslation=1;
startRotation=rotation=SlimDX.Quaternion.Identity;
isDragging=false;
radius=1.0f;
}
public void SetViewport(int viewWidth,int viewHeight,float viewRadius=0.9f)
{
width=viewWidth;
height=viewHeight;
radius=viewRadius;
center=new SlimDX.Vector2(width/2.0f,height/ 2.0f);}
public void BeginDrag(int x,int y)
{
isDragging=true;
startRotation=rotation;
startVector=ScreenToSphere(x,y);
velocity=SlimDX.Vector3.Zero;
dragStartTime=System.DateTime.Now.TimeOfDay;
isSpinning=false;
spinTimer.Start();}
public void UpdateDrag(int x,int y)
{
if(!isDragging)
{
return;
}
currentVector=ScreenToSphere(x,y);
SlimDX.Vector3 delta=currentVector-startVector;
// The delta is measured from the drag-start point, not the previous move, and it is blended into a
// smoothed velocity for the later spin.
velocity=velocity*0.4f+delta*0.1f;
startRotation.Normalize();
// Rotation is always rebuilt from the drag-start rotation, so successive moves do not compound.
rotation=startRotation*GetRotationBetween(startVector,currentVector);
scene.Refresh();
}
public void EndDrag(){
isDragging=false;
currentVector=SlimDX.Vector3.Zero;
dragEndTime=System.DateTime.Now.TimeOfDay;
// Only quick flicks spin. A drag held longer than 400 ms stops dead on release.
isSpinning= (dragEndTime-dragStartTime).TotalMilliseconds<=400;
}
public void OnMouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
{if(e.Button==System.Windows.Forms.MouseButtons.Left)
{
BeginDrag(e.X,e.Y);
return;
}
if(e.Button==System.Windows.Forms.MouseButtons.Middle || e.Button==System.Windows.Forms.MouseButtons.Right)
{
lastMousePoint.X=e.X;
lastMousePoint.Y=e.Y;
}
}
public void OnMouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
{
if(!isDragging)
{
return;
}
if(e.Button==System.Windows.Forms.MouseButtons.Left)
{
EndDrag();
}
}
public void OnMouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
{
if(!isDragging)
{
return;
}
if(e.Button==System.Windows.Forms.MouseButtons.Left)
{
UpdateDrag(e.X,e.Y);
}
else
{
// With both buttons held, e.Button is not exactly Left, so this branch zooms: 30 pixels down gives
// Zoom(0.1).
if(System.Windows.Forms.Control.MouseButtons==(System.Windows.Forms.MouseButtons.Left|System.Windows.Forms.MouseButtons.Right))
{
System.Drawing.Point location;
int deltaY;location=new System.Drawing.Point(e.Location.X,e.Location.Y);
deltaY=location.Y-lastMousePoint.Y;
Zoom(deltaY/300.0f);
lastMousePoint=location;}
}
scene.Refresh();
}
public static SlimDX.Quaternion GetRotationBetween(SlimDX.Vector3 from,SlimDX.Vector3 to)
{
// For unit vectors at angle θ this is (sinθ·axis, cosθ), a rotation by 2θ about the cross-product
// axis.
return new SlimDX.Quaternion(SlimDX.Vector3.Cross(from,to),SlimDX.Vector3.Dot(from,to));
}
public void Zoom(float amount){
SlimDX.Vector3 scaled=EyeVector*(1+amount);
// Scales outside the open range (1, 1000) are ignored rather than clamped.
if(scaled.Length()>1 && scaled.Length()<1000)
{
EyeVector=scaled;
}
}
private void OnHostClientSizeChanged(object sender,System.EventArgs e)
{
SetViewport(scene.Host.ClientSize.Width,scene.Host.ClientSize.Height,0.9f);
}
private void OnDeviceReset(object sender,System.EventArgs e)
{
SetViewport(scene.Host.ClientSize.Width,scene.Host.ClientSize.Height,0.9f);
}
/// <summary>
/// One wheel notch of 120 gives Zoom(-0.12), shrinking the eye vector to 0.88 of its length.
/// </summary>
private void OnMouseWheel(object sender,System.Windows.Forms.MouseEventArgs e)
{Zoom(-e.Delta/1000.0f);}
}}
