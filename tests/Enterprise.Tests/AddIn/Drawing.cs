using Bravoro.Factory;
using Licensing;
using Microsoft.Office.Interop.Visio;

namespace Enterprise.Tests.AddIn
{
    /// <summary>
    /// Builds drawings in the Visio stand-in as the add-in reads them: the ShapeSheet cells under
    /// the names the add-in's string table gives them, beside the literal cells the stand-in's own
    /// geometry uses.
    /// </summary>
    internal static class Drawing
    {
        public static readonly string Width = StringTable.GetString2(3362), Height = StringTable.GetString2(3373),
            Angle = StringTable.GetString2(16645), PinX = StringTable.GetString2(16627), PinY = StringTable.GetString2(16636),
            Transparency = StringTable.GetString2(16796), FillPattern = StringTable.GetString2(16829), FillColour = StringTable.GetString2(16893),
            Class = StringTable.GetString2(17659), Type = StringTable.GetString2(17690), SubType = StringTable.GetString2(17719),
            PageWidth = StringTable.GetString2(16587), PageHeight = StringTable.GetString2(16606),
            PageScale = StringTable.GetString2(3967), DrawingScale = StringTable.GetString2(16700),
            WallOutline = StringTable.GetString2(12616), WallHeight = StringTable.GetString2(12643),
            SlabHeight = StringTable.GetString2(16206), SlabElevation = StringTable.GetString2(16235);

        /// <summary>
        /// A new document whose first page is sized, opened without its 3D window.
        /// </summary>
        public static Document Open(string name)
        {
            RegistrySettings.OpenWithDocument = false;
            RegistrySettings.SaveAll();
            Document document = AddInHost.App.Documents.Open(name);
            Size(document.Pages[1]);
            return document;
        }

        public static Page AddPage(Document document, string name)
        {
            Page page = document.Pages.Add();
            page.Name = name;
            Size(page);
            return page;
        }

        /// <summary>
        /// An 11 by 8.5 inch page drawn at 1:1.
        /// </summary>
        public static void Size(Page page)
        {
            Set(page.PageSheet, PageWidth, 11);
            Set(page.PageSheet, PageHeight, 8.5);
            Set(page.PageSheet, PageScale, 1);
            Set(page.PageSheet, DrawingScale, 1);
        }

        /// <summary>
        /// A rectangle of the given class, centre and size, filled with colour 2 of the document.
        /// </summary>
        public static Shape Rectangle(Page page, ShapeClass shapeClass, double x, double y, double width, double height)
        {
            return Describe(page.DrawRectangle(x - width / 2, y - height / 2, x + width / 2, y + height / 2), shapeClass);
        }

        public static Shape Describe(Shape shape, ShapeClass shapeClass)
        {
            Set(shape, Width, shape.CellsU["Width"].ResultIU);
            Set(shape, Height, shape.CellsU["Height"].ResultIU);
            Set(shape, PinX, shape.CellsU["PinX"].ResultIU);
            Set(shape, PinY, shape.CellsU["PinY"].ResultIU);
            Set(shape, Angle, 0);
            Set(shape, Transparency, 0);
            Set(shape, FillPattern, 1);
            shape.CellsU[FillColour].Formula = "2";
            if (!shapeClass.Equals(ShapeClass.Undefined))
            {
                Set(shape, Class, shapeClass.Class);
                Set(shape, Type, shapeClass.Type);
                if (shapeClass.SubShapeType != int.MinValue)
                    Set(shape, SubType, shapeClass.SubShapeType);
            }
            return shape;
        }

        /// <summary>
        /// A shape dropped from a new master of the document, described like a rectangle.
        /// </summary>
        public static Shape Dropped(Page page, string masterName, ShapeClass shapeClass, double x, double y)
        {
            Master master = page.Document.AddMaster(masterName);
            Describe(master.Shapes[1], ShapeClass.Undefined);
            return Describe(page.Drop(master, x, y), shapeClass);
        }

        /// <summary>
        /// A wall of the given length along X, 0.3 thick and 2.5 high, with its plan outline.
        /// </summary>
        public static Shape Wall(Page page, double x, double y, double length)
        {
            Shape wall = Rectangle(page, new ShapeClass(3, 44, 0), x, y, length, 0.3);
            Set(wall, WallHeight, 2.5);
            Set(Describe(wall.DrawRectangle(0, 0, length, 0.3), ShapeClass.Undefined), WallOutline, 1);
            return wall;
        }

        /// <summary>
        /// A door or window of the given class set into the wall at x, with its plan outline.
        /// </summary>
        public static Shape Opening(Page page, Shape wall, ShapeClass shapeClass, double x)
        {
            Shape opening = Rectangle(page, shapeClass, x, wall.CellsU["PinY"].ResultIU, 1, 0.3);
            Set(opening, "Depth", 2);
            Set(opening, StringTable.GetString2(12363), 1.2);
            Set(opening, StringTable.GetString2(12400), 1.5);
            Describe(opening.DrawRectangle(0, 0, 1, 0.3), ShapeClass.Undefined);
            opening.GlueTo(wall);
            return opening;
        }

        /// <summary>
        /// Moves and sizes a shape, in the stand-in's own cells and in the add-in's.
        /// </summary>
        public static void Place(Shape shape, double x, double y, double width, double height)
        {
            foreach (var cell in new[] { new { Own = "PinX", Read = PinX, Value = x }, new { Own = "PinY", Read = PinY, Value = y },
                                         new { Own = "Width", Read = Width, Value = width }, new { Own = "Height", Read = Height, Value = height },
                                         new { Own = "LocPinX", Read = (string)null, Value = width / 2 }, new { Own = "LocPinY", Read = (string)null, Value = height / 2 } })
            {
                Set(shape, cell.Own, cell.Value);
                if (cell.Read != null)
                    Set(shape, cell.Read, cell.Value);
            }
        }

        public static void Set(Shape shape, string cell, double value)
        {
            shape.CellsU[cell].ResultIU = value;
        }
    }
}
