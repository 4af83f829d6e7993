/*
 * Gives static 2D predicates on IPoint arguments, using the signs of cross products and
 * determinants. InCircle and CrossesTriangle take coordinates relative to pointD, and GetAlignment
 * takes them relative to pointC. CrossesTriangle repeats InCircle's first two orientation tests
 * and returns true only when both are strictly positive.
 */
namespace Geometry{public sealed class PolygonMath{public static  double Epsilon=1e-12;

/// <summary>
/// Returns false unless orientAB and orientCA are both strictly positive. Only then is the lifted
/// determinant evaluated, with true for det &gt; 0.
/// </summary>
public static bool InCircle(IPoint pointA,IPoint pointB,IPoint pointC,IPoint pointD){double dx=pointD.X;double dy=pointD.Y;double adx=pointA.X-dx;double ady=pointA.Y-dy;double bdx=pointB.X-dx;double bdy=pointB.Y-dy;double adxbdy=adx*bdy;double bdxady=bdx*ady;double orientAB=adxbdy-bdxady;if(orientAB<=0) return false; double cdx=pointC.X-dx;double cdy=pointC.Y-dy;double cdxady=cdx*ady;double adxcdy=adx*cdy;double orientCA=cdxady-adxcdy;if(orientCA<=0) return false; double bdxcdy=bdx*cdy;double cdxbdy=cdx*bdy;double alift=adx*adx+ady*ady;double blift=bdx*bdx+bdy*bdy;double clift=cdx*cdx+cdy*cdy;double det=alift*(bdxcdy-cdxbdy)+blift*orientCA+clift*orientAB;return(det>0);}public static bool CrossesTriangle(IPoint pointA,IPoint pointB,IPoint pointC,IPoint pointD)
{double dx=pointD.X;double dy=pointD.Y;double adx=pointA.X-dx;double ady=pointA.Y-dy;double bdx=pointB.X-dx;double bdy=pointB.Y-dy;double adxbdy=adx*bdy;double bdxady=bdx*ady;double orientAB=adxbdy-bdxady;if(orientAB<=0) return false; double cdx=pointC.X-dx;double cdy=pointC.Y-dy;double cdxady=cdx*ady;double adxcdy=adx*cdy;double orientCA=cdxady-adxcdy;if(orientCA<=0) return false; return true;}public static AlignMode GetAlignment(IPoint pointA,IPoint pointB,IPoint pointC){
double leftProduct=(pointA.X-pointC.X)*(pointB.Y-pointC.Y);
double rightProduct=(pointA.Y-pointC.Y)*(pointB.X-pointC.X);
double cross=leftProduct-rightProduct;
// A cross product within ±Epsilon yields Right, a positive one Center, a negative one Left.
// A(1,0), B(0,1), C(0,0) gives 1 − 0 = 1, so Center.
if(cross>-Epsilon && cross<Epsilon)
{
return AlignMode.Right;}
if(cross>0)
{
return AlignMode.Center;}
return AlignMode.Left;}}}
