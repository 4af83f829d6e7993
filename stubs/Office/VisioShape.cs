// Plain stand-in for the host: Microsoft Visio's shapes and what hangs off them (Shapes, Shape, Cell,
// Section, Paths/Path, Master, Connects/Connect, Hyperlinks/Hyperlink), in memory. It keeps each shape's
// cells by name and by section/row/cell, its sections, geometry paths, sub-shapes, master, connections,
// hyperlinks and unique id, and raises the application's shape, text, cell and connection events for
// shapes that lie on a page. See Visio.cs for the harness API and the rules on units and cell names.
//
// A cell exists (get_CellExists gives -1) once it has a value or a formula: a default made by
// DrawRectangle/DrawLine/the page sheet, a value copied from a master, or a write by the host or by
// FormulaForce. Any name may be read through get_CellsU and the others (the same Cell object each time),
// but reading the value of a cell that does not exist throws, as Visio does. Cells copied from a master
// are not local (get_CellExistsU(name, 1) gives 0) until they are written.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Office.Interop.Visio
{
    /// <summary>The shapes of a page, of a group shape, or of a master.</summary>
    public sealed class Shapes : IEnumerable<Shape>
    {
        readonly object owner;
        readonly Document document;
        readonly List<Shape> items = new List<Shape>();

        internal Shapes(Page page) : this(page, page.Document) { }
        internal Shapes(Shape shape) : this(shape, shape.Document) { }
        internal Shapes(Master master) : this(master, master.Document) { }

        Shapes(object owner, Document document)
        {
            this.owner = owner;
            this.document = document;
        }

        public int Count => items.Count;

        /// <summary>By Name or NameU, or 1-based index; an unknown name throws.</summary>
        public Shape this[object index]
        {
            get
            {
                if (index is string name)
                    return items.Find(s => s.Name == name || s.NameU == name) ?? throw new ArgumentException("No shape named '" + name + "'.");
                return items[Convert.ToInt32(index, CultureInfo.InvariantCulture) - 1];
            }
        }

        internal Shape AddRectangle(double x1, double y1, double x2, double y2)
        {
            Shape shape = new Shape(document);
            double width = Math.Abs(x2 - x1), height = Math.Abs(y2 - y1);
            shape.Init("PinX", (x1 + x2) / 2, VisUnitCodes.visInches);
            shape.Init("PinY", (y1 + y2) / 2, VisUnitCodes.visInches);
            shape.Init("Width", width, VisUnitCodes.visInches);
            shape.Init("Height", height, VisUnitCodes.visInches);
            shape.Init("LocPinX", width / 2, VisUnitCodes.visInches);
            shape.Init("LocPinY", height / 2, VisUnitCodes.visInches);
            shape.Init("Angle", 0, VisUnitCodes.visRadians);
            shape.PathsLocal.Add();
            return Added(shape);
        }

        internal Shape AddLine(double x1, double y1, double x2, double y2, string baseName = null)
        {
            Shape shape = new Shape(document) { OneD = -1 };
            if (baseName != null)
                shape.Rename(UniqueName(baseName, shape.ID));
            double dx = x2 - x1, dy = y2 - y1, length = Math.Sqrt(dx * dx + dy * dy);
            shape.Init("BeginX", x1, VisUnitCodes.visInches);
            shape.Init("BeginY", y1, VisUnitCodes.visInches);
            shape.Init("EndX", x2, VisUnitCodes.visInches);
            shape.Init("EndY", y2, VisUnitCodes.visInches);
            shape.Init("PinX", (x1 + x2) / 2, VisUnitCodes.visInches);
            shape.Init("PinY", (y1 + y2) / 2, VisUnitCodes.visInches);
            shape.Init("Width", length, VisUnitCodes.visInches);
            shape.Init("Height", 0, VisUnitCodes.visInches);
            shape.Init("LocPinX", length / 2, VisUnitCodes.visInches);
            shape.Init("LocPinY", 0, VisUnitCodes.visInches);
            shape.Init("Angle", Math.Atan2(dy, dx), VisUnitCodes.visRadians);
            shape.PathsLocal.Add(0, 0, length, 0);
            return Added(shape);
        }

        /// <summary>Copies the master's sheet (and its sub-shapes), named after the master, with the pin at (x,y).</summary>
        internal Shape AddInstance(Master master, double x, double y)
        {
            Shape shape = new Shape(document);
            shape.CopyFrom(master.Shapes[1]);
            shape.SetMaster(master);
            shape.Init("PinX", x, VisUnitCodes.visInches);
            shape.Init("PinY", y, VisUnitCodes.visInches);
            shape.Rename(UniqueName(master.Name, shape.ID));
            return Added(shape);
        }

        string UniqueName(string name, int id) => items.Exists(s => s.Name == name) ? name + "." + id : name;

        Shape Added(Shape shape)
        {
            Insert(shape);
            if (shape.OnPage)
                document.Application.OnShapeAdded(shape);
            return shape;
        }

        /// <summary>Adds without events; a plain shape that receives sub-shapes becomes a group.</summary>
        internal void Insert(Shape shape)
        {
            items.Add(shape);
            shape.Attach(this, owner is Master ? null : owner);
            if (owner is Shape group && group.Type == (short)VisShapeTypes.visTypeShape)
                group.Type = (short)VisShapeTypes.visTypeGroup;
        }

        internal void Remove(Shape shape) => items.Remove(shape);

        public IEnumerator<Shape> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Shape
    {
        readonly Dictionary<string, Cell> cells = new Dictionary<string, Cell>(StringComparer.Ordinal);
        readonly Dictionary<(short, short, short), Cell> cellsSrc = new Dictionary<(short, short, short), Cell>();
        readonly Dictionary<short, Section> sections = new Dictionary<short, Section>();
        readonly Page sheetOf;
        Shapes collection;
        string name, nameU, text = "", uniqueId;

        internal Shape(Document document, Page sheetOf = null)
        {
            Document = document;
            this.sheetOf = sheetOf;
            ID = document.NextShapeId();
            name = "Sheet." + ID;
            Type = (short)VisShapeTypes.visTypeShape;
            Shapes = new Shapes(this);
            PathsLocal = new Paths(this);
            Connects = new Connects(document);
            FromConnects = new Connects(document);
            Hyperlinks = new Hyperlinks();
            Cells = CellsU = new ShapeCells(this);
            CellExistsU = new ShapeCellExists(this);
        }

        internal static Shape CreatePageSheet(Page page)
        {
            Shape sheet = new Shape(page.Document, page) { name = "ThePage", Type = (short)VisShapeTypes.visTypePage };
            sheet.Init("PageWidth", 8.5, VisUnitCodes.visInches);
            sheet.Init("PageHeight", 11, VisUnitCodes.visInches);
            sheet.Init("PageScale", 1, VisUnitCodes.visInches);
            sheet.Init("DrawingScale", 1, VisUnitCodes.visInches);
            return sheet;
        }

        public Application Application => Document.Application;
        public Document Document { get; }

        /// <summary>Unique within the document.</summary>
        public int ID { get; }

        /// <summary>The Page for a top-level shape, the group Shape for a sub-shape, null for a page sheet or a master's sheet.</summary>
        public object Parent { get; private set; }
        public Shape ContainingShape => Parent as Shape;
        public Page ContainingPage => sheetOf ?? (Parent as Page ?? (Parent as Shape)?.ContainingPage);
        public Shapes Shapes { get; }
        public bool Deleted { get; private set; }

        /// <summary>Setting it raises ShapeChanged.</summary>
        public string Name
        {
            get => name;
            set { name = value; if (OnPage) Application.OnShapeChanged(this); }
        }

        /// <summary>Name unless set apart; setting it raises ShapeChanged.</summary>
        public string NameU
        {
            get => nameU ?? name;
            set { nameU = value; if (OnPage) Application.OnShapeChanged(this); }
        }

        /// <summary>Setting it raises TextChanged.</summary>
        public string Text
        {
            get => text;
            set { text = value ?? ""; if (OnPage) Application.OnTextChanged(this); }
        }

        /// <summary>A VisShapeTypes value: visTypeShape, visTypeGroup once it has sub-shapes, visTypePage for a page sheet.</summary>
        public short Type { get; set; }

        /// <summary>-1 for a one-dimensional shape, 0 otherwise.</summary>
        public short OneD { get; set; }

        public Master Master { get; private set; }

        /// <summary>The master's sheet (or master sub-shape) that this shape was copied from, or null.</summary>
        public Shape MasterShape { get; private set; }

        /// <summary>The outermost shape, this one included, that is an instance of a master; null if none.</summary>
        public Shape RootShape
        {
            get
            {
                Shape root = null;
                for (Shape s = this; s != null; s = s.ContainingShape)
                    if (s.Master != null)
                        root = s;
                return root;
            }
        }

        public Paths PathsLocal { get; }
        public short GeometryCount => (short)PathsLocal.Count;

        /// <summary>Connections from this shape (FromSheet is this shape).</summary>
        public Connects Connects { get; }

        /// <summary>Connections to this shape (ToSheet is this shape).</summary>
        public Connects FromConnects { get; }

        public Hyperlinks Hyperlinks { get; }

        public ShapeCells Cells { get; }
        public ShapeCells CellsU { get; }
        public ShapeCellExists CellExistsU { get; }
        public Cell this[string name] => get_CellsU(name);

        public Cell get_CellsU(string name)
        {
            if (!cells.TryGetValue(name, out Cell cell))
                cells.Add(name, cell = new Cell(this, name));
            return cell;
        }

        public Cell get_CellsSRC(short section, short row, short column)
        {
            var key = (section, row, column);
            if (!cellsSrc.TryGetValue(key, out Cell cell))
                cellsSrc.Add(key, cell = new Cell(this, "SRC(" + section + "," + row + "," + column + ")"));
            return cell;
        }

        /// <summary>-1 if the cell exists (with fLocal non-zero: and is local), else 0.</summary>
        public short get_CellExists(string name, short fLocal) => get_CellExistsU(name, fLocal);

        public short get_CellExistsU(string name, short fLocal)
        {
            return cells.TryGetValue(name, out Cell cell) && cell.Exists && (fLocal == 0 || cell.Local) ? (short)-1 : (short)0;
        }

        public short get_SectionExists(short section, short fLocal) => sections.ContainsKey(section) ? (short)-1 : (short)0;

        /// <summary>The section, or null if it was never added.</summary>
        public Section get_Section(short section) => sections.TryGetValue(section, out Section s) ? s : null;

        public short AddSection(short section)
        {
            if (!sections.ContainsKey(section))
                sections.Add(section, new Section());
            return section;
        }

        /// <summary>Adds a row (to the section, added if missing) and gives its 0-based index; no cells are made.</summary>
        public short AddNamedRow(short section, string rowName, short rowTag)
        {
            AddSection(section);
            return sections[section].AddRow(rowName);
        }

        /// <summary>The shape's "{GUID}", made once on visGetOrMakeGUID; "" while it has none.</summary>
        public string get_UniqueID(short flags)
        {
            if (uniqueId == null && flags == (short)VisUniqueIDArgs.visGetOrMakeGUID)
                uniqueId = NewGuid();
            return uniqueId ?? "";
        }

        /// <summary>Local inches to page inches, through this shape's and its groups' PinX/PinY/LocPinX/LocPinY/Angle.</summary>
        public void XYToPage(double x, double y, out double xPage, out double yPage)
        {
            for (Shape s = this; s != null && s.sheetOf == null; s = s.ContainingShape)
                s.ToParent(ref x, ref y);
            xPage = x;
            yPage = y;
        }

        /// <summary>Local inches of this shape to local inches of the destination (through the page).</summary>
        public void TransformXYTo(Shape destination, double x, double y, out double xDestination, out double yDestination)
        {
            XYToPage(x, y, out x, out y);
            List<Shape> chain = new List<Shape>();
            for (Shape s = destination; s != null && s.sheetOf == null; s = s.ContainingShape)
                chain.Add(s);
            for (int i = chain.Count - 1; i >= 0; i--)
                chain[i].FromParent(ref x, ref y);
            xDestination = x;
            yDestination = y;
        }

        /// <summary>Draws a connector (a one-dimensional shape, ShapeAdded) between the two pins and glues it to both (ConnectionsAdded).</summary>
        public void AutoConnect(Shape toShape, VisAutoConnectDir placementDir, object connector = null)
        {
            Page page = ContainingPage ?? throw new InvalidOperationException("The shape is not on a page.");
            PinOnPage(out double x1, out double y1);
            toShape.PinOnPage(out double x2, out double y2);
            Shape line = page.Shapes.AddLine(x1, y1, x2, y2, "Dynamic connector");
            line.Glue(new[] { this, toShape });
        }

        public void Export(string fileName) => BlankImage.Write(fileName);

        /// <summary>Removes the shape and its sub-shapes: ConnectionsDeleted for their connections, then BeforeShapeDelete for each.</summary>
        public void Delete()
        {
            if (Deleted || collection == null)
                return;
            bool onPage = OnPage;
            List<Shape> all = new List<Shape>();
            CollectTree(all);
            List<Connect> links = new List<Connect>();
            foreach (Shape s in all)
                foreach (Connect c in s.Connects.Concat(s.FromConnects))
                    if (!links.Contains(c))
                        links.Add(c);
            Disconnect(links);
            if (onPage)
                foreach (Shape s in all)
                    Application.OnBeforeShapeDelete(s);
            foreach (Window window in Application.Windows)
                foreach (Shape s in all)
                    window.Selection.Remove(s);
            collection.Remove(this);
            foreach (Shape s in all)
                s.Deleted = true;
        }

        /// <summary>Harness: a sub-shape rectangle in this shape's local inches (this shape becomes a group).</summary>
        public Shape DrawRectangle(double x1, double y1, double x2, double y2) => Shapes.AddRectangle(x1, y1, x2, y2);

        /// <summary>Harness: a one-dimensional sub-shape in this shape's local inches.</summary>
        public Shape DrawLine(double x1, double y1, double x2, double y2) => Shapes.AddLine(x1, y1, x2, y2);

        /// <summary>Harness: a sub-shape instance of the master, pin at (x,y) in this shape's local inches.</summary>
        public Shape Drop(Master master, double x, double y) => Shapes.AddInstance(master, x, y);

        /// <summary>Harness: glues this shape (the connector) to another, raising ConnectionsAdded.</summary>
        public Connect GlueTo(Shape toShape) => Glue(new[] { toShape })[1];

        /// <summary>Harness: removes this shape's connections to the other, raising ConnectionsDeleted.</summary>
        public void Unglue(Shape toShape)
        {
            List<Connect> links = new List<Connect>();
            foreach (Connect c in Connects)
                if (c.ToSheet == toShape)
                    links.Add(c);
            Disconnect(links);
        }

        /// <summary>Harness: moves the shape into a Page or a Shape (local cells are kept), raising ShapeParentChanged.</summary>
        public void SetParent(object parent)
        {
            Shapes target = parent is Page page ? page.Shapes
                          : parent is Shape shape ? shape.Shapes
                          : throw new ArgumentException("The parent must be a Page or a Shape.");
            collection?.Remove(this);
            target.Insert(this);
            if (OnPage)
                Application.OnShapeParentChanged(this);
        }

        internal bool OnPage => !Deleted && ContainingPage != null;

        internal void Attach(Shapes collection, object parent)
        {
            this.collection = collection;
            Parent = parent;
        }

        internal void Rename(string newName) => name = newName;

        internal void Init(string cellName, double value, VisUnitCodes units) => get_CellsU(cellName).Init(value, (short)units);

        internal void SetMaster(Master master) => Master = master;

        /// <summary>Raised by a cell write: CellChanged, then ShapeChanged (not for a page sheet).</summary>
        internal void OnCellChanged(Cell cell)
        {
            if (!OnPage)
                return;
            Application.OnCellChanged(cell);
            if (sheetOf == null)
                Application.OnShapeChanged(this);
        }

        /// <summary>Copies a master's shape: cells (not local), sections, paths, type, text, name, sub-shapes.</summary>
        internal void CopyFrom(Shape source)
        {
            MasterShape = source;
            name = source.name;
            nameU = source.nameU;
            text = source.text;
            Type = source.Type;
            OneD = source.OneD;
            foreach (KeyValuePair<string, Cell> pair in source.cells)
                get_CellsU(pair.Key).CopyFrom(pair.Value);
            foreach (KeyValuePair<(short, short, short), Cell> pair in source.cellsSrc)
                get_CellsSRC(pair.Key.Item1, pair.Key.Item2, pair.Key.Item3).CopyFrom(pair.Value);
            foreach (KeyValuePair<short, Section> pair in source.sections)
                sections[pair.Key] = pair.Value.Copy();
            PathsLocal.CopyFrom(source.PathsLocal);
            foreach (Shape sub in source.Shapes)
            {
                Shape copy = new Shape(Document);
                copy.CopyFrom(sub);
                Shapes.Insert(copy);
            }
        }

        /// <summary>A literal cell's value in inches/radians, or the fallback when it does not exist.</summary>
        internal double Num(string cellName, double fallback)
        {
            return cells.TryGetValue(cellName, out Cell cell) && cell.Exists ? cell.ResultIU : fallback;
        }

        internal static string NewGuid() => Guid.NewGuid().ToString("B").ToUpperInvariant();

        Connects Glue(IEnumerable<Shape> targets)
        {
            Connects added = new Connects(Document);
            foreach (Shape target in targets)
            {
                Connect c = new Connect(this, target);
                Connects.Add(c);
                target.FromConnects.Add(c);
                added.Add(c);
            }
            if (OnPage)
                Application.OnConnectionsAdded(added);
            return added;
        }

        void Disconnect(List<Connect> links)
        {
            if (links.Count == 0)
                return;
            Connects removed = new Connects(Document);
            foreach (Connect c in links)
            {
                c.FromSheet.Connects.Remove(c);
                c.ToSheet.FromConnects.Remove(c);
                removed.Add(c);
            }
            if (OnPage)
                Application.OnConnectionsDeleted(removed);
        }

        void CollectTree(List<Shape> all)
        {
            all.Add(this);
            foreach (Shape sub in Shapes)
                sub.CollectTree(all);
        }

        void PinOnPage(out double x, out double y)
        {
            XYToPage(Num("LocPinX", Num("Width", 0) / 2), Num("LocPinY", Num("Height", 0) / 2), out x, out y);
        }

        void ToParent(ref double x, ref double y)
        {
            double a = Num("Angle", 0), cos = Math.Cos(a), sin = Math.Sin(a);
            double dx = x - Num("LocPinX", Num("Width", 0) / 2), dy = y - Num("LocPinY", Num("Height", 0) / 2);
            x = Num("PinX", 0) + dx * cos - dy * sin;
            y = Num("PinY", 0) + dx * sin + dy * cos;
        }

        void FromParent(ref double x, ref double y)
        {
            double a = Num("Angle", 0), cos = Math.Cos(a), sin = Math.Sin(a);
            double dx = x - Num("PinX", 0), dy = y - Num("PinY", 0);
            x = Num("LocPinX", Num("Width", 0) / 2) + dx * cos + dy * sin;
            y = Num("LocPinY", Num("Height", 0) / 2) - dx * sin + dy * cos;
        }
    }

    /// <summary>shape.Cells[name] / shape.CellsU[name].</summary>
    public sealed class ShapeCells
    {
        readonly Shape shape;
        internal ShapeCells(Shape shape) { this.shape = shape; }
        public Cell this[string name] => shape.get_CellsU(name);
    }

    /// <summary>shape.CellExistsU[name, fLocal].</summary>
    public sealed class ShapeCellExists
    {
        readonly Shape shape;
        internal ShapeCellExists(Shape shape) { this.shape = shape; }
        public short this[string name, short fLocal] => shape.get_CellExistsU(name, fLocal);
    }

    /// <summary>cell.Result[units].</summary>
    public sealed class CellResult
    {
        readonly Cell cell;
        internal CellResult(Cell cell) { this.cell = cell; }

        public double this[object units]
        {
            get => cell[units];
            set => cell[units] = value;
        }
    }

    /// <summary>A value kept in inches (lengths) or radians (angles), or as given; plus the formula last written, if any.</summary>
    public sealed class Cell
    {
        double stored;
        string formula;

        internal Cell(Shape shape, string name)
        {
            Shape = shape;
            Name = name;
            Units = (short)VisUnitCodes.visNumber;
            Result = new CellResult(this);
        }

        public string Name { get; }
        public Shape Shape { get; }
        public Document Document => Shape.Document;

        /// <summary>The cell's own unit code: cell[cell.Units] gives the value as stored.</summary>
        public short Units { get; set; }

        public bool Exists { get; private set; }
        internal bool Local { get; private set; }

        /// <summary>The value in the given VisUnitCodes; writing raises CellChanged and ShapeChanged.</summary>
        public double this[object units]
        {
            get => Measure.FromInches(Value, units);
            set => Write(Measure.ToInches(value, units), null);
        }

        public CellResult Result { get; }

        public double ResultIU
        {
            get => Value;
            set => Write(value, null);
        }

        /// <summary>The formula last written, else the value as a number; writing parses a leading number as the value.</summary>
        public string Formula
        {
            get => formula ?? (Exists ? Measure.Format(stored) : "");
            set => WriteFormula(value);
        }

        public string FormulaForce
        {
            set => WriteFormula(value);
        }

        /// <summary>A formula that is not a number (e.g. "RGB(1,2,3)") as written, else the value in those units as a number.</summary>
        public string get_ResultStr(object units)
        {
            double v = Value;
            return formula != null && !Measure.TryParse(formula, out _) ? formula : Measure.Format(Measure.FromInches(v, units));
        }

        public string get_ResultStrU(object units) => get_ResultStr(units);

        double Value => Exists ? stored : throw new InvalidOperationException("Cell '" + Name + "' does not exist in shape '" + Shape.Name + "'.");

        void WriteFormula(string text) => Write(Measure.TryParse(text, out double v) ? v : stored, text);

        void Write(double newValue, string newFormula)
        {
            stored = newValue;
            formula = newFormula;
            Exists = Local = true;
            Shape.OnCellChanged(this);
        }

        internal void Init(double newValue, short units)
        {
            stored = newValue;
            formula = null;
            Units = units;
            Exists = Local = true;
        }

        internal void CopyFrom(Cell source)
        {
            stored = source.stored;
            formula = source.formula;
            Units = source.Units;
            Exists = source.Exists;
            Local = false;
        }
    }

    public sealed class Section
    {
        readonly List<string> rows = new List<string>();

        internal Section() { }

        public short Count => (short)rows.Count;

        internal short AddRow(string rowName)
        {
            rows.Add(rowName);
            return (short)(rows.Count - 1);
        }

        internal Section Copy()
        {
            Section copy = new Section();
            copy.rows.AddRange(rows);
            return copy;
        }
    }

    /// <summary>A shape's geometry paths; path k is geometry section visSectionFirstComponent + k - 1.</summary>
    public sealed class Paths : IEnumerable<Path>
    {
        readonly Shape shape;
        readonly List<Path> items = new List<Path>();

        internal Paths(Shape shape) { this.shape = shape; }

        public int Count => items.Count;

        /// <summary>1-based.</summary>
        public Path this[int index] => items[index - 1];

        /// <summary>Harness: adds a path of x,y pairs in local inches; with none, the outline 0,0 w,0 w,h 0,h 0,0 of Width x Height.
        /// Its geometry section gets a NoFill cell of 0 (filled).</summary>
        public Path Add(params double[] xy)
        {
            Path path = new Path(shape);
            if (xy != null && xy.Length > 0)
                path.SetPoints(xy);
            items.Add(path);
            Cell noFill = shape.get_CellsSRC((short)((short)VisSectionIndices.visSectionFirstComponent + items.Count - 1),
                                             (short)VisRowIndices.visRowComponent, (short)VisCellIndices.visCompNoFill);
            if (!noFill.Exists)
                noFill.Init(0, (short)VisUnitCodes.visNumber);
            return path;
        }

        /// <summary>Harness: removes all paths (GeometryCount becomes 0).</summary>
        public void Clear() => items.Clear();

        internal void CopyFrom(Paths source)
        {
            items.Clear();
            foreach (Path p in source.items)
                items.Add(p.CopyFor(shape));
        }

        public IEnumerator<Path> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Path
    {
        readonly Shape shape;
        double[] points;

        internal Path(Shape shape) { this.shape = shape; }

        /// <summary>Gives a double[] of x,y pairs in the shape's local inches; the tolerance is not used.</summary>
        public void Points(double tolerance, out Array xy)
        {
            double w = shape.Num("Width", 0), h = shape.Num("Height", 0);
            xy = points != null ? (double[])points.Clone() : new[] { 0, 0, w, 0, w, h, 0, h, 0, 0 };
        }

        /// <summary>Harness: sets the points (x,y pairs, local inches); null goes back to the shape's outline.</summary>
        public void SetPoints(params double[] xy) => points = (double[])xy?.Clone();

        internal Path CopyFor(Shape owner) => new Path(owner) { points = points };
    }

    public sealed class Master
    {
        internal Master(Document document, string name)
        {
            Document = document;
            Name = name;
            NameU = name;
            UniqueID = Shape.NewGuid();
            Shapes = new Shapes(this);
            Shapes.AddRectangle(0, 0, 1, 1).Rename(name);
        }

        public Document Document { get; }
        public string Name { get; set; }
        public string NameU { get; set; }
        public string UniqueID { get; }

        /// <summary>The master's sheet is Shapes[1]; instances copy it when dropped.</summary>
        public Shapes Shapes { get; }

        public void Export(string fileName) => BlankImage.Write(fileName);
    }

    public sealed class Connects : IEnumerable<Connect>
    {
        readonly List<Connect> items = new List<Connect>();

        internal Connects(Document document) { Document = document; }

        public Document Document { get; }
        public int Count => items.Count;

        /// <summary>1-based.</summary>
        public Connect this[int index] => items[index - 1];

        internal void Add(Connect connect) => items.Add(connect);
        internal void Remove(Connect connect) => items.Remove(connect);

        public IEnumerator<Connect> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>FromSheet (usually a connector) is glued to ToSheet.</summary>
    public sealed class Connect
    {
        internal Connect(Shape fromSheet, Shape toSheet)
        {
            FromSheet = fromSheet;
            ToSheet = toSheet;
        }

        public Shape FromSheet { get; }
        public Shape ToSheet { get; }
    }

    public sealed class Hyperlinks : IEnumerable<Hyperlink>
    {
        readonly List<Hyperlink> items = new List<Hyperlink>();

        internal Hyperlinks() { }

        public int Count => items.Count;

        public Hyperlink Add()
        {
            Hyperlink link = new Hyperlink();
            items.Add(link);
            return link;
        }

        public IEnumerator<Hyperlink> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Hyperlink
    {
        internal Hyperlink() { }

        /// <summary>"page" or "page/shape" (each part URI-escaped by the caller).</summary>
        public string SubAddress { get; set; } = "";
    }
}
