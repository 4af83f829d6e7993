using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Visio = Microsoft.Office.Interop.Visio;

using SlimDX;

using Bravoro.Factory;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;

namespace Licensing
{
	/// <summary>
	/// A collection of extension methods which read the state of <c>Microsoft Visio</c>
	/// shapes and pages and convert it to <c>ValviVan.GaltaRa</c> objects in order to
	/// visualize the design model in 3D.
	/// </summary>
	/// <remarks>
	/// <para>
	/// For MS.Visio have a <c>ShapeSheet</c> as well, the contents of the <c>ShapeSheet</c>
	/// of the corresponding shape are read and written through these methods. For better
	/// understanding -it is recommended to read about the MS API for MS.Visio <c>ShapeSheet</c>s-
	/// <a href="http://msdn.microsoft.com/en-us/library/office/jj203838.aspx">Further reading.</a>
	/// </para>
	/// </remarks>
	internal static class VisioExtensions
	{
		/// <summary>
		/// Name of the shape property that holds a base elevation.
		/// </summary>
		public const string BaseElevationKey = "Prop.BaseElevation";
		/// <summary>
		/// Name of the user cell whose change signals that the base elevation was edited.
		/// </summary>
		public const string BaseElevationChangedEventKey = "User.3DBravoroBEChanged";
		public const int ElevationSectionCode = 165;

		public static readonly Visio.VisUnitCodes InchUnits = Visio.VisUnitCodes.visInches;

		/// <summary>
		/// Shape classes that CreateSceneObject turns into scene objects. IsSupportedShape matches
		/// them with List.Contains, so ShapeClass equality decides membership. The int.MinValue
		/// entries act as a fixed third component, and only a shape class that equals that value
		/// exactly will match.
		/// </summary>
		private static readonly List<ShapeClass> Materializables = new List<ShapeClass>
		{
			new ShapeClass(4, 21, int.MinValue),
			new ShapeClass(4, 12, int.MinValue),
			new ShapeClass(6, 7, 8)
		};

		#region Shape Sheet

		/// <summary>
		/// Get width and height value of rectangle-enclosed area of the <see cref="Visio.Shape"/>.
		/// </summary>
		/// <param name="shape"><see cref="Visio.Shape"/> instance.</param>
		/// <param name="process">Whether to apply the drawing scale.</param>
		/// <returns><see cref="System.Drawing.SizeF"/> value which holds width and height.</returns>
		public static SizeF GetShapeSize(this Visio.Shape shape, bool process = true)
		{
			SizeF size = new SizeF();

			// Width and height are read in inches so that every size in this class shares one unit
			// before the drawing scale is applied.
			Visio.Cell width = shape.get_CellsU(StringTable.GetString2(3362));
			Visio.Cell length = shape.get_CellsU(StringTable.GetString2(3373));

			// When process is false the raw page-unit size in inches is returned. Example: with a
			// drawing scale of 50, a 2 inch wide shape reports a width of 100.
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			size.Width = (float)(width[InchUnits] * scalar);
			size.Height = (float)(length[InchUnits] * scalar);

			return size;
		}

		/// <summary>
		/// Gets the unscaled <see cref="SizeF"/> of the <see cref="Visio.Shape"/>'s master shape. 
		/// </summary>
		/// <param name="shape"></param>
		/// <returns></returns>
		public static SizeF GetMasterSize(this Visio.Shape shape)
		{
			SizeF size = new SizeF();

			// The parameter is reused for the master shape, so every read below comes from the
			// master and never from the instance.
			shape = shape.MasterShape;
			
			if (shape == null)
			{
				// A shape without a master yields an empty size of 0 by 0 and no exception.
				return size;	
			}

			Visio.Cell width = shape.get_CellsU(StringTable.GetString2(3362));
			Visio.Cell length = shape.get_CellsU(StringTable.GetString2(3373));

			size.Width = (float)width[InchUnits];
			size.Height = (float)length[InchUnits];

			return size;
		}

		/// <summary>
		/// Get the center of the shape as a <see cref="Vector3"/> object.
		/// </summary>
		/// <param name="shape"><see cref="Visio.Shape"/> instance.</param>
		/// <param name="process">Whether to apply the drawing scale.</param>
		/// <returns>Populated <see cref="Vector3"/> instance.</returns>
		public static Vector3 GetShapeCenter(this Visio.Shape shape, bool process = true)
		{
			Vector3 center = new Vector3();
			// The scale is read outside the try block, so a failure to read it propagates to the
			// caller and does not yield a zero vector.
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			try
			{
				Visio.Cell width = shape.get_CellsU(StringTable.GetString2(3362));
				Visio.Cell length = shape.get_CellsU(StringTable.GetString2(3373));

				double x = width[InchUnits];
				double y = length[InchUnits];
				double x2, y2;

				// Passing half the width and height selects the shape's local center, which is
				// then moved into coordinates centered on the parent.
				shape.ComputeCenterOnPage(x / 2d, y / 2d, out x2, out y2);

				center.X = (float)(x2 * scalar);
				center.Y = (float)(y2 * scalar);
				// Z is the stroke offset, and that offset always includes half the limited page
				// scale, so Z is never zero for a shape on a page.
				center.Z = shape.GetStrokeOffset(true);
			}
			catch
			{
				// Any interop failure returns the vector as filled so far. If the failure occurs
				// before the assignments, that vector is all zeros.
				return center;
			}

			return center;
		}

		/// <summary>
		/// Calculate local XY to XY relative to the center of the parent page or shape.
		/// </summary>
		/// <param name="shape"><see cref="Visio.Shape"/> instance.</param>
		/// <param name="localX">Local X</param>
		/// <param name="localY">Local Y</param>
		/// <param name="pageX">Page X</param>
		/// <param name="pageY">Page Y</param>
		public static void ComputeCenterOnPage(this Visio.Shape shape, double localX, double localY, out double pageX, out double pageY)
		{
			// A shape with no parent, or a shape whose parent is a page, is measured against the
			// page sheet. Otherwise the parent shape's own width and height are used.
			if (shape.Parent == null || shape.Parent is Visio.Page)
			{
				// When Parent is null this cast gives null, so the PageSheet access on the next
				// line throws and the exception reaches the caller.
				Visio.Page page = shape.Parent as Visio.Page;
				Visio.Cell width = page.PageSheet.get_CellsU(StringTable.GetString2(16587));
				Visio.Cell height = page.PageSheet.get_CellsU(StringTable.GetString2(16606));
				float scalar = (float)width[InchUnits];
				float hscalar = (float)height[InchUnits];

				// The result is shifted by half the page size so that the origin sits at the page
				// center. Example: on an 11 by 8.5 inch page, the page point (5.5, 4.25) maps to
				// (0, 0).
				shape.XYToPage(localX, localY, out pageX, out pageY);
				pageX = pageX - (scalar / 2f);
				pageY = pageY - (hscalar / 2f);

				return;
			}

			Visio.Shape parent = shape.Parent as Visio.Shape;
			Visio.Cell width1 = parent.get_CellsU(StringTable.GetString2(3362));
			Visio.Cell length1 = parent.get_CellsU(StringTable.GetString2(3373));
			float scalar2 = (float)width1[InchUnits];
			float hscalar2 = (float)length1[InchUnits];

			// Inside a group the point is transformed into the parent's local space and then
			// centered on the parent's width and height.
			shape.TransformXYTo(parent, localX, localY, out pageX, out pageY);
			pageX = pageX - (scalar2 / 2f);
			pageY = pageY - (hscalar2 / 2f);
		}

		/// <summary>
		/// Calculate <see cref="Vector3"/> of the given X and Y values relative to another shape.
		/// </summary>
		/// <param name="shape">
		/// <see cref="Visio.Shape"/> of which the X and Y values are given in relevant to.
		/// </param>
		/// <param name="connected"><see cref="Visio.Shape"/> the values are transformed to.</param>
		/// <param name="x">X value.</param>
		/// <param name="y">Y value.</param>
		/// <returns></returns>
		public static Vector3 GetPositionRelativeTo(this Visio.Shape shape, Visio.Shape connected, double x,
															double y)
		{
			Vector3 local = new Vector3();
			
			// The drawing scale comes from the page of the connected shape, not from the page of
			// the source shape.
			double scalar = connected.ContainingPage.GetDrawingScale();
			Visio.Cell
				width = connected.get_CellsU(StringTable.GetString2(3362)),
				length = connected.get_CellsU(StringTable.GetString2(3373));
			float widthvalue = (float)width[InchUnits],
					heightvalue = (float)length[InchUnits];

			double localX, localY;
			// The point is moved into the connected shape's local space, shifted to that shape's
			// center, and only then scaled. Z is always 0.
			shape.TransformXYTo(connected, x, y, out localX, out localY);
			
			localX -= widthvalue / 2f;
			localY -= heightvalue / 2f;
			
			local.X = (float)(localX * scalar);
			local.Y = (float)(localY * scalar);
			local.Z = 0;
			
			return local;
		}

		/// <summary>
		/// Calculate X,Y values of given <see cref="Visio.Shape"/> based on its
		/// pin <see cref="Visio.Cell"/> values, relative to the center of its parent.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Upon any exception the values calculated so far are returned.
		/// </para>
		/// </remarks>
		/// <param name="shape"><see cref="Visio.Shape"/> instance.</param>
		/// <returns>
		/// A <see cref="Vector3"/> instance which holds X,Y and Z values.
		/// </returns>
		public static Vector3 GetLocalPinPosition(this Visio.Shape shape)
		{
			Vector3 xyz = new Vector3();
			// This scale read is outside the try block, so it can throw even though the remarks
			// promise partial results.
			double scalar = shape.ContainingPage.GetDrawingScale();
			try
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(16627));
				double x = cell[InchUnits];
				cell = shape.get_CellsU(StringTable.GetString2(16636));
				double y = cell[InchUnits];

				Visio.Cell widthCell, lengthCell;
				// PinX and PinY are relative to the parent's lower-left corner. Subtracting half
				// of the parent's extent moves them to the parent's center.
				if (shape.Parent == null || shape.Parent is Visio.Page)
				{
					widthCell = shape.ContainingPage.PageSheet.get_CellsU(StringTable.GetString2(16587));
					lengthCell = shape.ContainingPage.PageSheet.get_CellsU(StringTable.GetString2(16606));
				}
				else
				{
					widthCell = ((Visio.Shape)shape.Parent).get_CellsU(StringTable.GetString2(3362));
					lengthCell = ((Visio.Shape)shape.Parent).get_CellsU(StringTable.GetString2(3373));
				}

				double width = widthCell[InchUnits];
				double length = lengthCell[InchUnits];

				// Example: a pin at x = 3 on a page 10 inches wide, with a drawing scale of 2,
				// gives X = (3 - 5) * 2 = -4.
				xyz.X = (float)((x - width / 2d) * scalar);
				xyz.Y = (float)((y - length / 2d) * scalar);
				xyz.Z = 0;
			}
			catch
			{
				return xyz;
			}

			return xyz;
		}

		/// <summary>
		/// Get the rotation of the shape around the Z axis.
		/// </summary>
		/// <param name="shape"></param>
		/// <param name="includeParents"></param>
		/// <returns></returns>
		public static Vector3 GetRotationVector(this Visio.Shape shape, bool includeParents = false)
		{
			Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(16645));
			Vector3 local = new Vector3();
			local.X = local.Y = 0;
			// The angle is read in radians so that it can be used directly as a Z rotation in the
			// 3D scene.
			local.Z = (float)cell[Visio.VisUnitCodes.visRadians];

			if (includeParents)
			{
				// When either of the two flag cells is enabled, a quarter turn is added. The flags
				// are checked only when includeParents is true.
				if (shape.IsCellEnabled(StringTable.GetString2(3431)) || shape.IsCellEnabled(StringTable.GetString2(3442)))
				{
					local.Z += Constants.HalfPi;
				}
			}

			return local;
		}

		/// <summary>
		/// Get the rotation of the shape summed up with the rotations of its containing shapes.
		/// </summary>
		/// <param name="shape"></param>
		/// <returns></returns>
		public static Vector3 GetAccumulatedRotation(this Visio.Shape shape)
		{
			Visio.Shape s = shape;
			// Each level contributes its own angle without the quarter-turn adjustment, because
			// includeParents is false. The loop ends at the top-level shape, whose ContainingShape
			// is null.
			Vector3 total = shape.GetRotationVector(false);
			while (s.ContainingShape != null)
			{
				s = s.ContainingShape;
				total += s.GetRotationVector(false);
			}
			return total;
		}

		/// <summary>
		/// Calculate the size of the drawing page.
		/// </summary>
		/// <param name="page"></param>
		/// <param name="process">Whether to apply the drawing scale.</param>
		/// <returns></returns>
		public static SizeF GetPageSize(this Visio.Page page, bool process = true)
		{
			SizeF size = new SizeF();
			Visio.Cell width = page.PageSheet.get_CellsU(StringTable.GetString2(16587));
			Visio.Cell height = page.PageSheet.get_CellsU(StringTable.GetString2(16606));

			float scalar = process ? (float)page.GetDrawingScale() : 1;
			size.Width = (float)(width[InchUnits] * scalar);
			size.Height = (float)(height[InchUnits] * scalar);
			
			return size;
		}

		public static Vector2 GetLocalSize2D(this Visio.Shape shape, bool process = true)
		{
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			float x = (float)(shape.get_CellsU(StringTable.GetString2(16656))[InchUnits] * scalar);
			float y = (float)(shape.get_CellsU(StringTable.GetString2(16669))[InchUnits] * scalar);

			return new Vector2(x, y);
		}

		public static Vector2 GetSecondarySize2D(this Visio.Shape shape, bool process = true)
		{
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			float x = (float)(shape.get_CellsU(StringTable.GetString2(16682))[InchUnits] * scalar);
			float y = (float)(shape.get_CellsU(StringTable.GetString2(16691))[InchUnits] * scalar);

			return new Vector2(x, y);
		}

		public static string GetShapeUniqueId(this Visio.Shape shape)
		{
			return shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
		}

		public static double GetDrawingScale(this Visio.Page page)
		{
			Visio.Cell pageScale = page.PageSheet.get_CellsU(StringTable.GetString2(3967));
			Visio.Cell drawingScale = page.PageSheet.get_CellsU(StringTable.GetString2(16700));
			// The scale is the page-scale cell divided by the drawing-scale cell. Example: 1 inch
			// on the page standing for 100 inches of drawing gives 0.01. A drawing-scale cell of 0
			// makes the result infinite, not an exception.
			double scale = pageScale[InchUnits] / drawingScale[InchUnits];
			return scale;
		}

		public static Vector2 GetPageGridSize(this Visio.Page page, bool process = true)
		{
			float scalar = process ? (float)page.GetDrawingScale() : 1;
			Visio.Cell x = page.PageSheet.get_CellsU(StringTable.GetString2(16725));
			Visio.Cell y = page.PageSheet.get_CellsU(StringTable.GetString2(16750));
			return new Vector2((float)(x[InchUnits] * scalar), (float)(y[InchUnits] * scalar));
		}

		/// <summary>
		/// Check whether the given named cell exists and its value equals 1.
		/// </summary>
		/// <param name="shape">
		/// <c>Shape</c> instance.
		/// </param>
		/// <param name="cellName">
		/// Name of the cell.
		/// </param>
		/// <returns></returns>
		public static bool IsCellEnabled(this Visio.Shape shape, string cellName)
		{
			// The shape is checked first, because reading a missing cell through get_CellsU would
			// throw. Only an exact value of 1 counts as enabled.
			if (shape.get_CellExistsU(cellName, 0) == 0)
			{
				return false;
			}
			Visio.Cell cell = shape.get_CellsU(cellName);
			// The value is read in the cell's own units, so the comparison with 1 does not depend
			// on any unit conversion.
			return cell[cell.Units] == 1d;
		}

		public static bool IsFlagSet(this Visio.Shape shape)
		{
			if (shape.get_CellExistsU(StringTable.GetString2(16775), 0) == 0)
			{
				return false;
			}
			Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(16775));
			return cell[cell.Units] == 1d;
		}

		#endregion

		#region Color

		/// <summary>
		/// Read the fill color of the shape with its transparency embedded as alpha value.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The transparency is given in percent, in contrast, the alpha value is
		/// in range [0, 255] with inverse representation.
		/// </para>
		/// </remarks>
		/// <param name="shape"><c>Visio.Shape</c> object.</param>
		/// <param name="fromOverrideCell">
		/// Whether the color is read from the overriding cell.
		/// </param>
		/// <returns>
		/// Color with alpha value, or <c>SceneObject.NoColor</c>.
		/// </returns>
		public static Color GetFillColor(this Visio.Shape shape, bool fromOverrideCell = false)
		{
			try
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(16796));
				// Since value range of the Cell is given in percentage, we compute the inverse percentage.
				float alpha = 255f - (float)(2.55 * (int)cell[cell.Units]);
				// Convert the value range to [0, 255].
				alpha = Constants.Clamp(alpha, 0f, 255f);
				cell = shape.get_CellsU(StringTable.GetString2(16829));
				int fillKind = (int)cell[cell.Units];
				// A value of 0 in this cell means there is no fill, so no colour is reported. A
				// value of 1 and any other value select different colour cells.
				if (fillKind == 0)
				{
					return SceneObject.NoColor;
				}
				if (fromOverrideCell)
				{
					cell = shape.get_CellsU(StringTable.GetString2(16852));
					// In override mode, a specific colour result is treated as "no colour" and the
					// shape's fill is not used.
					if (cell.get_ResultStr(Visio.VisUnitCodes.visUnitsColor) == StringTable.GetString2(16871))
					{
						return SceneObject.NoColor;
					}
				}
				else if (fillKind == 1)
				{
					cell = shape.get_CellsU(StringTable.GetString2(16893));
				}
				else
				{
					cell = shape.get_CellsU(StringTable.GetString2(16874));
				}
				// The result string is either an "RGB(...)" literal or a document colour index.
				// ResolveColor handles both forms.
				string res = cell.get_ResultStr(Visio.VisUnitCodes.visUnitsColor);
				Color fillColor = shape.Document.ResolveColor(res);
				// Embed color value to alpha
				return Color.FromArgb((byte)alpha,
									  fillColor.R, fillColor.G, fillColor.B);
			}
			catch
			{
				// Any failure, including an unparseable colour string, is reported as NoColor and
				// not thrown.
				return SceneObject.NoColor;
			}
		}

		public static Color ResolveColor(this Visio.Document doc, string colorString)
		{
			if (colorString == null)
			{
				throw new ArgumentNullException(StringTable.GetString2(16916), StringTable.GetString2(16933));
			}
			if (colorString.Length == 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString2(16916), StringTable.GetString2(16968));
			}
			// The RGB literal is matched without regard to case, because Visio may report either
			// casing.
			if (colorString.StartsWith(StringTable.GetString2(17005),
									   StringComparison.InvariantCultureIgnoreCase))
			{
				return colorString.ParseRgbString();
			}
			int colorNr;
			bool validColorRef = int.TryParse(colorString, out colorNr);
			if (!validColorRef)
			{
				throw new ArgumentException(StringTable.GetString2(17014), StringTable.GetString2(16916));
			}
			// A numeric result is an index into the document's colour table. The cast to short
			// assumes the index fits in 16 bits.
			Visio.Color color = doc.Colors[(short)colorNr];
			return Color.FromArgb((int)color.Red, (int)color.Green, (int)color.Blue);
		}

		public static Color ParseRgbString(this string s)
		{
			char[] delim = new[] { ',', ';' };

			// The string is lower-cased so that the prefix check and the stripping of the first
			// four characters work whatever casing was given.
			s = s.ToLower();
			// Check for "rgb(" at start
			if (!s.StartsWith(StringTable.GetString2(17005)))
			{
				throw new ArgumentException(StringTable.GetString2(17085),
											StringTable.GetString2(17219));
			}
			// Strip rgb(
			s = s.Substring(4);
			// Strip )
			s = s.Substring(0, s.Length - 1);
			// Split string
			string[] stringParts = s.Split(delim, 3);
			// Split to byte array
			byte[] rgbVal = stringParts.Select(str => str.Trim()).Select(byte.Parse).ToArray();
			if (rgbVal.Length != 3)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString2(17219),
													  StringTable.GetString2(17234));
			}
			// Build Color object
			Color colorVal = Color.FromArgb(rgbVal[0], rgbVal[1], rgbVal[2]);

			return colorVal;
		}

		#endregion

		public static string GetPageId(this Visio.Page page)
		{
			return page.ID.ToString(CultureInfo.InvariantCulture);
		}

		public static float GetStrokeOffset(this Visio.Shape shape, bool process = true)
		{
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			float offset = 0f;
			if (shape.get_CellExistsU(StringTable.GetString2(17331), 0) != 0)
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(17331));
				offset = (float)(cell[InchUnits] * scalar);
			}
			// Half of the capped drawing scale is always added, so the offset is never zero even
			// when the cell does not exist.
			return offset + shape.ContainingPage.GetHalfLimitedScale();
		}

		#region Shape Sheet Maintainence

		public static void AddDefaultUserRow(this Visio.Shape shape)
		{
			// The method returns early when the target cell already exists, so repeated calls
			// never add duplicate rows.
			if (shape.get_CellExists(StringTable.GetString2(17331), 0) != 0)
			{
				return;
			}
			if (shape.get_SectionExists((short)Visio.VisSectionIndices.visSectionProp, 0) == 0)
			{
				shape.AddSection((short)Visio.VisSectionIndices.visSectionProp);
			}
			// The row is added to the property section, which the lines above create on demand.
			// The two FormulaForce writes then set up its cells.
			shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionProp, StringTable.GetString2(17368), (short)Visio.VisRowTags.visTagDefault);
			shape[StringTable.GetString2(17395)].FormulaForce = StringTable.GetString2(17444);
			shape[StringTable.GetString2(17477)].FormulaForce = StringTable.GetString2(17524);
		}

		public static void AddControlRow(this Visio.Shape shape)
		{
			if (shape.get_CellExists(StringTable.GetString2(17531), 0) != 0)
			{
				return;
			}
			if (shape.get_SectionExists((short)Visio.VisSectionIndices.visSectionUser, 0) == 0)
			{
				shape.AddSection((short)Visio.VisSectionIndices.visSectionUser);
			}
			shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionUser, StringTable.GetString2(17580), (short)Visio.VisRowTags.visTagDefault);
		}

		private static void SetCell(this Visio.Shape shape, string formula)
		{
			if (shape.get_CellExists(StringTable.GetString2(17331), 0) == 0)
			{
				shape.AddDefaultUserRow();
			}
			shape[StringTable.GetString2(17331)].FormulaForce = formula;
			// After the formula is written, a refresh is signalled so that listeners pick up the
			// change.
			shape.ApplyFormulaAndRefresh();
		}

		public static void ApplyFormulaAndRefresh(this Visio.Shape shape)
		{
			// The start and end markers bracket the control-cell write, so that marker listeners
			// can group what happens in between as one refresh.
			shape.Application.QueueRefreshEvent(true);
			if (shape.get_CellExists(StringTable.GetString2(17531), 0) == 0)
			{
				shape.AddControlRow();
			}
			// This writes a fixed formula into the control cell and creates the control row first
			// when it is missing.
			shape[StringTable.GetString2(17531)].FormulaForce = StringTable.GetString2(17619);
			shape.Application.QueueRefreshEvent(false);
		}

		/// <summary>
		/// Check whether <c>Shape</c> has the control row locally.
		/// </summary>
		/// <param name="shape"><c>Shape</c> instance.</param>
		/// <returns>
		/// Whether this <c>Shape</c> has the control row.
		/// </returns>
		public static bool HasControlRow(this Visio.Shape shape)
		{
			return
				!(shape.get_CellExistsU(StringTable.GetString2(17531), 1) == 0);
		}

		/// <summary>
		/// Queue an application marker event.
		/// </summary>
		/// <param name="application">
		/// <c>Application</c> instance to queue the event in.
		/// </param>
		/// <param name="add">Which marker is queued.</param>
		public static void QueueRefreshEvent(this Visio.Application application, bool add)
		{
			string marker = add ? StringTable.GetString2(4037) : StringTable.GetString2(4072);
			application.QueueMarkerEvent(marker);
		}

		/// <summary>
		/// Locate <c>Shape</c> instance with the given identification.
		/// </summary>
		/// <param name="document">
		/// <c>Document</c> instance to search <c>Shape</c>s for.
		/// </param>
		/// <param name="uid">
		/// ID of wanted <c>Shape</c>.
		/// </param>
		/// <returns>
		/// The found <c>Shape</c>, or <c>null</c>.
		/// </returns>
		public static Visio.Shape FindShapeByName(this Visio.Document document, string uid)
		{
			foreach (Visio.Page page in document.Pages)
			{
				foreach (Visio.Shape shape in page.Shapes)
				{
					// Calling GetShapeUniqueId creates a GUID on any shape that lacks one, so a
					// search can change the document. Only top-level shapes on each page are
					// examined.
					if (shape.GetShapeUniqueId() == uid)
					{
						return shape;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Locate <c>Shape</c> instance with the given master shape identification.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This doesn't find <c>Shape</c> objects which have no <c>Master</c> Shape.
		/// </para>
		/// </remarks>
		/// <param name="document">
		/// <c>Document</c> instance to search <c>Shape</c>s for.
		/// </param>
		/// <param name="uid">
		/// <c>Master Shape</c> ID of wanted <c>Shape</c>.
		/// </param>
		/// <returns>
		/// The found <c>Shape</c>, or <c>null</c>.
		/// </returns>
		public static Visio.Shape FindShapeByMasterId(this Visio.Document document, string uid)
		{
			foreach (Visio.Page page in document.Pages)
			{
				foreach (Visio.Shape shape in page.Shapes)
				{
					if (shape.Master == null)
					{
						continue;
					}
					// The first match found in page order is returned, so shapes that share a
					// master are not told apart.
					if (shape.Master.UniqueID == uid)
					{
						return shape;
					}
				}
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Apply the stored display settings to the 3D window.
		/// </summary>
		/// <param name="window">3D window instance.</param>
		public static void ApplySceneSettings(this Visio3DWindow window)
		{
			if (window == null)
			{
				return;
			}

			window.AnimateSelection = RegistrySettings.AnimateSelection;
			window.ColorBackgroundTopLeft = RegistrySettings.ColorBackgroundTopLeft;
			window.ColorBackgroundTopRight = RegistrySettings.ColorBackgroundTopRight;
			window.ColorBackgroundBottomLeft = RegistrySettings.ColorBackgroundBottomLeft;
			window.ColorBackgroundBottomRight = RegistrySettings.ColorBackgroundBottomRight;
			window.DefaultViewAngles = new Vector3((float)RegistrySettings.DefaultViewAngleX,
												   (float)RegistrySettings.DefaultViewAngleY,
												   (float)RegistrySettings.DefaultViewAngleZ);
			window.SelectionColor = RegistrySettings.SelectionColor;
			window.DrawLabels = RegistrySettings.DrawLabels;
			window.LabelColor = RegistrySettings.LabelColor;
			window.ArcBall.Viscosity = RegistrySettings.ArcBallViscosity;

			if (LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize) && window.SceneObjects.NetVisioModels != null)
			{
				NetVisioModelSettings models = (NetVisioModelSettings)window.SceneObjects.NetVisioModels;
				// Stored settings are kept as whole numbers. The divisions by 100 here and by 10
				// below turn them into fractions, so a stored 150 gives a speed of 1.5.
				models.AnimationSpeed = RegistrySettings.LinkAnimationSpeed / 100f;
				models.AnimationMode = RegistrySettings.HideUnselected
										   ? NetVisioModelSettings.NetAnimationMode.None
										   : NetVisioModelSettings.NetAnimationMode.Pulse;
				models.StepCount = (int)RegistrySettings.LinkAnimationSteps;
				models.HighlightColor = window.SelectionColor;
				// The contrast colour is black only when the selection colour is exactly white.
				// Every other colour gets white.
				models.ContrastColor = window.SelectionColor == Color.White ? Color.Black : Color.White;
				models.MaxDistance = 300d;
				models.LineWidth = 1.5;
				models.AnimationMode = NetVisioModelSettings.NetAnimationMode.Linear;
				models.ScaleFactor = RegistrySettings.ScaleFactor / 10f;
			}

			// The view preset is applied last, so that it sees all the values assigned above.
			window.ApplyViewPreset(ViewPreset.Default, true);
		}

		public static bool HasVisibleGeometry(this Visio.Shape shape)
		{
			if (shape.GeometryCount < 1)
			{
				return false;
			}

			for (short i = 0; i < shape.GeometryCount; i++)
			{
				// Geometry sections follow one another from visSectionFirstComponent, so section i
				// is found at that index plus i.
				Visio.Cell noFill = shape.get_CellsSRC((short)((short)Visio.VisSectionIndices.visSectionFirstComponent + i),
													   (short)Visio.VisRowIndices.visRowComponent,
													   (short)Visio.VisCellIndices.visCompNoFill);
				// The shape counts as visible as soon as any geometry section is filled. A shape
				// with only unfilled geometry returns false.
				if (noFill[noFill.Units] == 0d)
				{
					return true;
				}
			}

			return false;
		}

		public static Image ToImage(this stdole.IPictureDisp picture)
		{
			if (picture == null)
			{
				return null;
			}

			return PictureConverter.GetPicture(picture);
		}

		public static string GetFormattedCellText(this Visio.Shape shape)
		{
			if (shape.get_CellExists(StringTable.GetString2(17626), 0) == 0)
			{
				// A missing cell gives an empty string, not an exception.
				return "";
			}

			Visio.Cell cell = shape[StringTable.GetString2(17626)];
			return cell.get_ResultStrU(Visio.VisUnitCodes.visNoCast);
		}

		#region Shape Functions

		public static bool IsOneDimensional(this Visio.Shape shape)
		{
			// Visio reports boolean properties as -1 for true.
			return shape.OneD == -1;
		}

		public static bool IsCommunicationLink(this Visio.Shape shape)
		{
			// Any one-dimensional shape counts as a link, whatever its maker type is.
			if (shape.IsOneDimensional() || new ConnectorMaker().IsTypeOf(shape))
			{
				return true;
			}
			return new CommLinkMaker().IsTypeOf(shape);
		}

		/// <summary>
		/// Get the shape's each coordinate value.
		/// </summary>
		/// <param name="shape"><see cref="Visio.Shape"/> instance.</param>
		/// <param name="row">
		/// <c>SubPath</c> index, if none given, by default,
		/// <c>Vertices</c> are listed in first <c>Path</c>.
		/// </param>
		/// <param name="process">Whether to apply the drawing scale.</param>
		/// <param name="accuracy">
		/// Accuracy of vertex precision
		/// </param>
		/// <returns>
		/// Vertices list
		/// </returns>
		public static List<Vector3> GetPathPoints(this Visio.Shape shape,
												  int row = 1, bool process = true,
												  float accuracy = 0.01f)
		{
			List<Vector3> vertices = new List<Vector3>();
			Visio.Paths subpaths = shape.PathsLocal;

			// Paths are indexed from 1, so row 1 is the first path and any row above Count gives
			// an empty list.
			if (row > subpaths.Count)
			{
				return vertices;
			}

			// The size follows process, so points and offset share one scale.
			SizeF size = shape.GetShapeSize(process);
			Vector3 sizehalf = new Vector3(size.Width / 2f, size.Height / 2f, 0);
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			Visio.Path subpath = subpaths[row];
			if (subpath == null)
			{
				return vertices;
			}
			Array points;
			subpath.Points(accuracy, out points);
			double[] dPoint = points as double[];
			if (dPoint != null)
			{
				// The loop stops before the last x,y pair, so the final point, which often repeats
				// the first point of a closed path, is dropped.
				for (int i = 0; i < dPoint.Length - 2; i = i + 2)
				{
					float dx = (float)(dPoint[i] * scalar),
						  dy = (float)(dPoint[i + 1] * scalar);
					// Points are shifted by half the shape size so that the vertices center on the
					// shape's local origin.
					Vector3 result = new Vector3(dx, dy, 0) - sizehalf;
					vertices.Add(result);
				}
			}

			return vertices;
		}

		/// <summary>
		/// Get the shape's each coordinate value, with the shape size scaled the same way.
		/// </summary>
		/// <param name="shape"><c>Shape</c> instance.</param>
		/// <param name="row">
		/// <c>SubPath</c> index, if none given, by default,
		/// <c>Vertices</c> are listed in first <c>Path</c>.
		/// </param>
		/// <param name="process">Whether to apply the drawing scale.</param>
		/// <param name="accuracy">
		/// Accuracy of vertex precision
		/// </param>
		/// <returns>
		/// Vertices list
		/// </returns>
		public static List<Vector3> GetPathPointsScaled(this Visio.Shape shape,
														int row = 1, bool process = true,
														float accuracy = 0.01f)
		{
			List<Vector3> vertices = new List<Vector3>();
			Visio.Paths subpaths = shape.PathsLocal;

			if (row > subpaths.Count)
			{
				return vertices;
			}

			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;
			// Here the size follows process, so points and offset always share one scale. Unlike
			// GetPathPoints, the loop keeps the final pair, and Z is 1 before the half-size is
			// subtracted.
			SizeF size = shape.GetShapeSize(process);
			Vector3 sizehalf = new Vector3(size.Width / 2f, size.Height / 2f, 0);
			Visio.Path subpath = subpaths[row];
			if (subpath == null)
			{
				return vertices;
			}
			Array points;
			subpath.Points(accuracy, out points);
			double[] dPoint = points as double[];
			if (dPoint != null)
			{
				for (int i = 0; i <= dPoint.Length - 2; i = i + 2)
				{
					float dx = (float)(dPoint[i] * scalar),
						  dy = (float)(dPoint[i + 1] * scalar);
					Vector3 result = new Vector3(dx, dy, 1f) - sizehalf;
					vertices.Add(result);
				}
			}

			return vertices;
		}

		public static Visio.Shape FindContainingGroup(this Visio.Shape shape)
		{
			Visio.Shape current = shape;
			// The walk climbs until the next container is a group shape, or until there is no
			// container. The shape returned is the last one below that group, not the group
			// itself.
			while (current.ContainingShape != null && !current.ContainingShape.IsGroupShape())
			{
				current = current.ContainingShape;
			}
			return current;
		}

		public static ShapeClass GetShapeClass(this Visio.Shape shape)
		{
			ShapeClass shapeClass = ShapeClass.Undefined;
			if (shape.get_CellExists(StringTable.GetString2(17659), 0) != 0)
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(17659));
				shapeClass.Class = (int)cell[cell.Units];
			}
			if (shape.get_CellExists(StringTable.GetString2(17690), 0) != 0)
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(17690));
				shapeClass.Type = (int)cell[cell.Units];
			}
			if (shape.get_CellExists(StringTable.GetString2(17719), 0) != 0)
			{
				Visio.Cell cell = shape.get_CellsU(StringTable.GetString2(17719));
				shapeClass.SubShapeType = (int)cell[cell.Units];
			}

			// The values from the three cells are used as soon as any of them is set. Only a shape
			// with none of them falls back to a class inferred from its structure.
			if (!shapeClass.Equals(ShapeClass.Undefined))
			{
				return shapeClass;
			}

			return shape.GetShapeInformationalClass();
		}

		private static ShapeClass GetShapeInformationalClass(this Visio.Shape shape)
		{
			try
			{
				// Groups without a master and one-dimensional shapes get fixed negative class
				// codes. Errors are swallowed and give Undefined.
				if (shape.Type == (short)Visio.VisShapeTypes.visTypeGroup)
				{
					if (shape.Master == null)
					{
						return new ShapeClass(-1, -3);
					}
				}
				if (shape.IsOneDimensional())
				{
					return new ShapeClass(-1, -4);
				}
			}
			catch (Exception)
			{
			}

			return ShapeClass.Undefined;
		}

		public static double GetRelativeScale(this Visio.Shape shape)
		{
 			if (shape.get_CellExists(StringTable.GetString2(17754), 0) != 0)
			{
				Visio.Cell shadowFactor = shape.get_CellsU(StringTable.GetString2(17754));
				// The cell is a percentage, so 50 gives 0.5. Without the cell the scale is 1.
				return shadowFactor[shadowFactor.Units] / 100d;
			}
		 	
			return 1d;
		}

		public static void SetShortDimensionLabel(this Visio.Shape shape, bool forced = false)
		{
			// 71 cm is multiplied by the relative scale and then formatted in page units. A scale
			// of 0.5 gives 35.5 cm.
			double length = 71d * shape.GetRelativeScale();
			
			string result = VisioSession.VisioApplication.FormatResult(length, Visio.VisUnitCodes.visCentimeters, Visio.VisUnitCodes.visPageUnits, StringTable.GetString2(3338));

			shape.ApplyDimensionLabel(result, forced);
		}

		public static void SetLongDimensionLabel(this Visio.Shape shape, bool forced = false)
		{
			// 135 cm is multiplied by the relative scale before formatting, in the same way as the
			// short label.
			double length = 135d * shape.GetRelativeScale();
			string result = VisioSession.VisioApplication.FormatResult(length, Visio.VisUnitCodes.visCentimeters, Visio.VisUnitCodes.visPageUnits, StringTable.GetString2(3338));

			shape.ApplyDimensionLabel(result, forced);
		}

		/// <summary>
		/// Writes the control cell of a shape that carries a dimension label again, so that the
		/// label follows the objects rebuilt before it.
		/// </summary>
		public static void UpdateShapeData(this Visio.Shape shape)
		{
			if (shape.HasControlRow())
			{
				shape.ApplyFormulaAndRefresh();
			}
		}

		public static void ApplyDimensionLabel(this Visio.Shape shape, string formula, bool forced = false)
		{
			try
			{
				// Unless forced, a shape that already has a local control row keeps its label. All
				// failures are ignored.
				if (!forced && shape.HasControlRow())
				{
					return;
				}

				shape.SetCell(formula);
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Page

		public static bool IsBackgroundPage(this Visio.Page page)
		{
			if (page == null)
			{
				return false;
			}

			if (page.Type == Visio.VisPageTypes.visTypeBackground)
			{
				return true;
			}
			// A page can be a background page either by its type or by its Background flag, which
			// Visio reports as -1.
			return page.Background == -1;
		}

		public static List<Visio.Page> GetForegroundPages(this Visio.Page bg)
		{
			List<Visio.Page> foregrounds = new List<Visio.Page>();
			foreach (Visio.Page p in bg.Document.Pages)
			{
				Visio.Page backPage = p.BackPage as Visio.Page;
				if (backPage == null)
				{
					continue;
				}

				// Pages are matched by ID, because the COM wrappers for the same page need not be
				// the same object.
				if (backPage.ID == bg.ID)
				{
					foregrounds.Add(p);
				}
			}
			return foregrounds;
		}

		public static string ExportToTempFile(this Visio.Page page)
		{
			string path = VisStorage.Temp.GetTempFileNameInTempPath(StringTable.GetString2(4001));
			page.Export(path);
			return path;
		}

		#endregion

		#region Wall stuff

		public static bool IsGroupShape(this Visio.Shape shape)
		{
			return shape.Type == (short)Visio.VisShapeTypes.visTypePage;
		}

		public static bool IsWallOrRoom(this Visio.Shape shape)
		{
			if (new WallMaker().IsTypeOf(shape))
			{
				return true;
			}

			return new SpaceMaker().IsTypeOf(shape);
		}

		public static List<Vector3> GetConnectionPointsAt(this Visio.Shape shape, short segmentIndex,
														  bool process = true, bool ignoreErrors = true)
		{
			List<Vector3> segmentPoints = new List<Vector3>();
			// The size is unscaled because the control cells are in inches. Centering happens
			// before the drawing scale is applied.
			SizeF size = shape.GetShapeSize(false);
			float scalar = process ? (float)shape.ContainingPage.GetDrawingScale() : 1;

			try
			{
				Visio.Cell
					x1 = shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls,
											segmentIndex, (short)Visio.VisCellIndices.visCtlX),
					x2 = shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls,
											segmentIndex, (short)Visio.VisCellIndices.visCtlXDyn),
					y1 = shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls,
											segmentIndex, (short)Visio.VisCellIndices.visCtlY),
					y2 = shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls,
											segmentIndex, (short)Visio.VisCellIndices.visCtlYDyn);

				double sx1 = (x1[InchUnits] - (size.Width / 2f)) * scalar,
						sx2 = (x2[InchUnits] - (size.Width / 2f)) * scalar,
						sy1 = (y1[InchUnits] - (size.Height / 2f)) * scalar,
						sy2 = (y2[InchUnits] - (size.Height / 2f)) * scalar;

				float sizeHalf = (size.Width * scalar) / 2f;

				// Only the dynamic X is clamped to within half the scaled width. The other
				// coordinates are not clamped.
				if (sx2 < -sizeHalf)
				{
					sx2 = -sizeHalf;
				}

				if (sx2 > sizeHalf)
				{
					sx2 = sizeHalf;
				}

				segmentPoints = new List<Vector3>
								{
									new Vector3((float)sx1, (float)sy1, 0),
									new Vector3((float)sx2, (float)sy2, 0)
								};

				return segmentPoints;
			}
			catch
			{
				// With ignoreErrors, a failure gives an empty list. GetAllConnectionPoints passes
				// false, so one bad row ends the whole collection.
				if (ignoreErrors)
				{
					return segmentPoints;
				}
				throw;
			}
		}

		public static List<List<Vector3>> GetAllConnectionPoints(this Visio.Shape shape, bool process = true)
		{
			List<List<Vector3>> segments = new List<List<Vector3>>();
			try
			{
				Visio.Section section = shape.get_Section((short)Visio.VisSectionIndices.visSectionControls);
				if (section == null)
				{
					return segments;
				}
				
				for (short s = 0; s < section.Count; ++s)
				{
					// Control rows are indexed from 0 here, and each row yields exactly two
					// points.
					segments.Add(shape.GetConnectionPointsAt(s, process, false));
				}
				return segments;
			}
			catch
			{
				// If a row fails, the segments gathered before it are returned.
				return segments;
			}
		}

		#endregion

		#region GaltaRa

		internal static SceneObject CreateSceneObjectCore(Visio.Shape shape, float radius, float scaleFactor, Color color)
		{
			string tag = shape.GetShapeUniqueId() + StringTable.GetString2(17785);

			SceneObject sceneObject = new Group(tag, Vector3.Zero, shape.GetRotationVector(false));
			List<List<Vector3>> outlinePoints = shape.GetAllConnectionPoints(true);

			for (short i = 0; i < outlinePoints.Count; ++i)
			{
				// Each segment must hold two points. GetConnectionPointsAt always returns either
				// two points or an exception.
				Sphere sphere1 = new Sphere(tag + StringTable.GetString2(4189) + i, radius, 10, outlinePoints[i][0], color);
				sphere1.Tag = StringTable.GetString2(3936);
				sphere1[StringTable.GetString2(3967)] = scaleFactor;
				sceneObject.Satellites.Add(sphere1);

				Sphere sphere2 = new Sphere(tag + StringTable.GetString2(4198) + i, radius, 10, outlinePoints[i][1], color);
				sphere2.Tag = StringTable.GetString2(3936);
				sphere2[StringTable.GetString2(3967)] = scaleFactor;
				sceneObject.Satellites.Add(sphere2);
			}

			return sceneObject;
		}

		public static SceneObject CreateSceneObject(this Visio.Shape shape)
		{
			try
			{
				if (!shape.IsSupportedShape())
				{
					return null;
				}
				// Stale synchronizer connections for this shape are removed before the new scene
				// object is built.
				shape.RemoveConnections();
				float scaleFactor;
				float radius = shape.ContainingPage.GetPageScale(out scaleFactor);

				Color color = shape.GetFillColor(false);

				if (color == SceneObject.NoColor)
				{
					// Shapes without a fill colour are drawn in opaque magenta so that they stay
					// visible.
					color = Color.FromArgb(255, Color.Magenta);
				}

				return CreateSceneObjectCore(shape, radius, scaleFactor, color);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Remove the connections of a <see cref="Visio.Shape"/>-representing <see cref="SceneObject"/>
		/// from the document's synchronizer.
		/// </summary>
		/// <param name="shape"></param>
		public static void RemoveConnections(this Visio.Shape shape)
		{
			try
			{
				DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[shape.Document];
				string tag = shape.GetShapeUniqueId() + StringTable.GetString2(17785);
				int count = shape.GetAllConnectionPoints(false).Count;

				// Removal uses the names that CreateSceneObjectCore gives its spheres, from index 0.
				for (short i = 0; i < count; i++)
				{
					synchronizer.RemoveConnection(tag + StringTable.GetString2(4189) + i);
					synchronizer.RemoveConnection(tag + StringTable.GetString2(4198) + i);
				}
			}
			catch
			{
			}
		}

		public static bool IsSupportedShape(this Visio.Shape shape)
		{
			return Materializables.Contains(shape.GetShapeClass());
		}

		/// <summary>
		/// Calculate the scale factor from the smaller side of the scaled page size.
		/// </summary>
		/// <param name="page"></param>
		/// <param name="scaleFactor"></param>
		/// <returns></returns>
		public static float GetPageScale(this Visio.Page page, out float scaleFactor)
		{
			SizeF size = page.GetPageSize(true);
			
			// A 20000 by 10000 scaled page gives a scale factor of 10. The radius is that factor
			// times the stored setting.
			scaleFactor = Math.Min(size.Width, size.Height) / 1000.0f;
			
			return scaleFactor * (float)RegistrySettings.MarkerSize;
		}

		#endregion

		public static bool IsLinkable(this Visio.Shape shape)
		{
			// Only two-dimensional shapes can be linked, and foreign objects and guides are
			// excluded from that.
			if (shape.OneD != -1)
			{
				if (shape.Type == (short)Visio.VisShapeTypes.visTypeForeignObject)
				{
					return false;
				}
				return shape.Type != (short)Visio.VisShapeTypes.visTypeGuide;
			}
			return false;
		}

		public static float GetLimitedScale(this Visio.Page page)
		{
			// The drawing scale is capped at 0.05, so large-scale drawings give a fixed minimum
			// offset.
			return (float)Math.Min(page.GetDrawingScale(), 0.05f);
		}

		public static float GetHalfLimitedScale(this Visio.Page page)
		{
			return page.GetLimitedScale() / 2f;
		}
	}
}
