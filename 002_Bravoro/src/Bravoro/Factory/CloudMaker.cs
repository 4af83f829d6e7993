/*
 * Builds a semi-transparent 3D cloud model for a Visio shape, but only when the 3D visualization
 * module is licensed. Before building it, it measures the vertical extent of the page's other
 * scene objects and writes that value onto the shape as a dimension label. The model is then built
 * by the generic maker and tagged "cloud", which keeps clouds out of later measurements. Any
 * failure yields null instead of an exception.
 */
#region Using Directives


using System;
using System.Drawing;
using Licensing;
using SlimDX;
using Bravoro.Attributes;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using static Licensing.VisioExtensions;
using Visio = Microsoft.Office.Interop.Visio;


#endregion


namespace Bravoro.Factory;


[ShapeClass(6, 7, 8)]
internal sealed class CloudMaker : IMaker {

  #region Implementation of IMaker

  public SceneObject Create(Visio.Shape shape) {
    if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Visualization3D))
      return null;
    try {
      var page = shape.ContainingPage;
      var scale = VisioExtensions.GetDrawingScale(page);
      var synchronizer = VisioSession.DocumentInfos[shape.Document];
      VisioExtensions.AddDefaultUserRow(shape);
      var size = VisioExtensions.GetShapeSize(shape, true);
      if (synchronizer.GetPageSceneObject(page) is { } pageObject) {
        // Objects tagged "cloud" are left out of the box, so clouds do not inflate the height they
        // report.
        var bound = pageObject.GetBoundingBox(s => s.Tag != "cloud", true);
        var number = (bound.Maximum.Z - bound.Minimum.Z) / scale;
        var app = VisioSession.VisioApplication;
        // A page span no more than twice the shape height is shown as 1. For example, a Z span of
        // 240 at scale 2 gives 120: against a shape height of 50 the label is 120, against 70 it
        // is 1.
        var formatResult = app.FormatResult(number <= size.Height * 2F ? 1D : number, InchUnits, Visio.VisUnitCodes.visPageUnits, StringTable.GetString2(3338));
        VisioExtensions.ApplyDimensionLabel(shape, formatResult, false);
      }
      var genericMaker = new GenericMaker();
      if (!(genericMaker.Create(shape) is Model surface))
        return null;
      surface.Tag = "cloud";
      surface.TransparencyTunable = true;
      // Alpha 165 of 255 keeps the shape's fill hue but lets objects behind the cloud show
      // through.
      var color = Color.FromArgb(165, VisioExtensions.GetFillColor(shape, false));
      surface.Color = color;
      if (VisioExtensions.CreateSceneObject(shape) is { } numberText) {
        // The label satellite is given zero rotation on all three axes.
        numberText.Angle = new Vector3(Constants.Zero, Constants.Zero, Constants.Zero);
        surface.Satellites.Add(numberText);
      }
      return surface;
    }
    catch {
      return null;
    }
  }

  public Boolean IsTypeOf(Visio.Shape shape) {
    return VisioExtensions.GetShapeClass(shape).Equals(new ShapeClass(6, 7, 8));
  }


  #endregion
}
