#region Using Directives


using System;
using Bravoro.Attributes;
using static Licensing.VisioExtensions;
using Visio = Microsoft.Office.Interop.Visio;


#endregion


namespace Bravoro.Factory;


/// <summary>
/// Matches shapes of class (3, 10, 71). IsTypeOf compares against the same triple, so keep the two
/// in step.
/// </summary>
[ShapeClass(3, 10, 71)]
internal sealed class BifoldDoorMaker : DoorMaker {

  /// <summary>
  ///   Initializes a new instance of the <see cref="BifoldDoorMaker" /> class.
  /// </summary>
  public BifoldDoorMaker() {
    // Names the stored model used for this door type.
    ModelName = "BifoldDoor.ms";
  }


  /// <summary>
  ///   Determines whether the specified shape is of the type supported by the maker.
  /// </summary>
  /// <param name="shape">The shape.</param>
  /// <returns>
  ///   <c>true</c> if the specified shape is supported by this maker; otherwise, <c>false</c>.
  /// </returns>
  public override Boolean IsTypeOf(Visio.Shape shape) {
    return Licensing.VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(3, 10, 71));
  }
}
