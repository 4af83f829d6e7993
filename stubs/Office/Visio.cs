// Plain stand-in for the host: Microsoft Visio's object model (Microsoft.Office.Interop.Visio), kept in
// memory. This file holds the application, documents, pages, windows, selection, colours, the unit
// conversions, the events and the enums; VisioShape.cs holds shapes and what hangs off them (cells,
// sections, paths, masters, connections, hyperlinks). It keeps what the add-in reads back, draws nothing,
// and returns the same object on every access (the add-in keys dictionaries by Document, Page, Shape and
// Window and compares them by reference). Exports write a real small blank PNG.
//
// How a host program or a test drives it:
//   var app = new Application();                          // Visible, no document, no window yet
//   Document doc = app.Documents.Open(@"C:\plans\a.vsdx"); // or Documents.Add("Drawing1"): a new empty
//                                                          // document of that name with one page and a
//                                                          // drawing window, made active; raises
//                                                          // DocumentOpened (DocumentCreated for Add)
//   Page page = doc.Pages[1];  Page more = doc.Pages.Add();      // PageAdded
//   Shape box = page.DrawRectangle(1, 1, 3, 2);            // ShapeAdded
//   Shape link = page.DrawLine(0, 0, 4, 0);                // a one-dimensional shape
//   Master m = doc.AddMaster("Wall");  Shape wall = page.Drop(m, 2, 2);
//   box.CellsU["s3362"].ResultIU = 2;                      // CellChanged, then ShapeChanged
//   box.Text = "Room";                                     // TextChanged
//   link.GlueTo(box);  link.Unglue(box);                   // ConnectionsAdded / ConnectionsDeleted
//   box.SetParent(wall);                                   // ShapeParentChanged
//   box.Delete();  more.Delete();  doc.Close();            // BeforeShapeDelete, BeforePageDelete, BeforeDocumentClose
//   app.ActiveWindow.Select(wall);                         // the drawing window's selection
//   app.BeginScope(1052, "Group"); ... app.EndScope(1052); // EnterScope / ExitScope, get_IsInScope
//   app.RaiseNoEventsPending();                            // see below
// Events are raised synchronously by the edit that causes them, the add-in's own edits included (as in
// Visio), and QueueMarkerEvent raises MarkerEvent at once. NoEventsPending is never raised by an edit:
// the host calls RaiseNoEventsPending() when it has finished a batch of edits, as Visio does when its
// event queue runs empty. So the add-in's handler, which writes cells itself, is not re-entered.
//
// Cells are stored by whatever name they are given; the names the add-in reads come from its string table
// and are not interpreted. Only the stand-in's own geometry (XYToPage, TransformXYTo, a rectangle's
// default path) reads the literal cells PinX, PinY, Width, Height, Angle, LocPinX and LocPinY, which
// DrawRectangle/DrawLine create. Lengths are kept in inches and angles in radians.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Visio
{
    public enum VisUnitCodes { visNumber = 32, visPageUnits = 63, visInches = 65, visCentimeters = 69, visRadians = 81, visUnitsColor = 251, visNoCast = 252 }
    public enum VisSectionIndices { visSectionControls = 9, visSectionFirstComponent = 10, visSectionUser = 242, visSectionProp = 243 }
    public enum VisRowIndices { visRowComponent = 0 }
    public enum VisCellIndices { visCompNoFill = 0, visCtlX = 0, visCtlY = 1, visCtlXDyn = 2, visCtlYDyn = 3 }
    public enum VisRowTags { visTagDefault = 0 }
    public enum VisShapeTypes { visTypePage = 1, visTypeGroup = 2, visTypeShape = 3, visTypeForeignObject = 4, visTypeGuide = 5 }
    public enum VisPageTypes { visTypeForeground = 1, visTypeBackground = 2 }
    public enum VisUniqueIDArgs { visGetGUID = 0, visGetOrMakeGUID = 1 }
    public enum VisWinTypes { visDrawing = 1, visAnchorBarAddon = 10 }
    public enum VisAutoConnectDir { visAutoConnectDirNone = 0 }

    public delegate void DocumentEventHandler(Document document);
    public delegate void PageEventHandler(Page page);
    public delegate void ShapeEventHandler(Shape shape);
    public delegate void CellEventHandler(Cell cell);
    public delegate void ConnectsEventHandler(Connects connects);
    public delegate void WindowEventHandler(Window window);
    public delegate void EnterScopeEventHandler(Application application, int scopeId, string description);
    public delegate void ExitScopeEventHandler(Application application, int scopeId, string description, bool errorOrCancelled);
    public delegate void MarkerEventHandler(Application application, int sequenceNumber, string contextString);
    public delegate void ApplicationEventHandler(Application application);

    public sealed class Application
    {
        readonly List<KeyValuePair<int, string>> scopes = new List<KeyValuePair<int, string>>();
        int markerSequence;
        int nextPageId;

        public Application()
        {
            Documents = new Documents(this);
            Windows = new Windows(this, null);
            Visible = true;
        }

        public Documents Documents { get; }
        public Windows Windows { get; }
        public Window ActiveWindow { get; internal set; }
        public Document ActiveDocument => ActiveWindow?.Document;
        public Page ActivePage => ActiveWindow?.Page as Page;
        public bool Visible { get; set; }

        /// <summary>Converts a number, or a numeric string such as FormatResult gives, between units.</summary>
        public double ConvertResult(object value, object unitsIn, object unitsOut)
        {
            return Measure.Change(Measure.ToNumber(value), unitsIn, unitsOut);
        }

        /// <summary>Converts like ConvertResult and gives the number as an invariant string; the format is not applied.</summary>
        public string FormatResult(object value, object unitsIn, object unitsOut, string format)
        {
            return Measure.Format(ConvertResult(value, unitsIn, unitsOut));
        }

        public int QueueMarkerEvent(string contextString)
        {
            int sequence = ++markerSequence;
            MarkerEvent?.Invoke(this, sequence, contextString);
            return sequence;
        }

        public bool get_IsInScope(int scopeId) => scopes.Exists(s => s.Key == scopeId);

        /// <summary>Harness: opens an undo scope (raises EnterScope); get_IsInScope is true until EndScope.</summary>
        public void BeginScope(int scopeId, string description)
        {
            scopes.Add(new KeyValuePair<int, string>(scopeId, description));
            EnterScope?.Invoke(this, scopeId, description);
        }

        /// <summary>Harness: closes the latest scope with this id (raises ExitScope while still in it).</summary>
        public void EndScope(int scopeId, bool errorOrCancelled = false)
        {
            int i = scopes.FindLastIndex(s => s.Key == scopeId);
            if (i < 0)
                throw new InvalidOperationException("Scope " + scopeId + " is not open.");
            ExitScope?.Invoke(this, scopeId, scopes[i].Value, errorOrCancelled);
            scopes.RemoveAt(i);
        }

        /// <summary>Harness: the host's idle point after a batch of edits.</summary>
        public void RaiseNoEventsPending() => NoEventsPending?.Invoke(this);

        public event DocumentEventHandler DocumentOpened;
        public event DocumentEventHandler DocumentCreated;
        public event DocumentEventHandler BeforeDocumentClose;
        public event PageEventHandler PageAdded;
        public event PageEventHandler PageChanged;
        public event PageEventHandler BeforePageDelete;
        public event ShapeEventHandler ShapeAdded;
        public event ShapeEventHandler ShapeChanged;
        public event ShapeEventHandler TextChanged;
        public event ShapeEventHandler ShapeParentChanged;
        public event ShapeEventHandler BeforeShapeDelete;
        public event CellEventHandler CellChanged;
        public event ConnectsEventHandler ConnectionsAdded;
        public event ConnectsEventHandler ConnectionsDeleted;
        public event EnterScopeEventHandler EnterScope;
        public event ExitScopeEventHandler ExitScope;
        public event MarkerEventHandler MarkerEvent;
        public event ApplicationEventHandler NoEventsPending;

        internal int NextPageId() => nextPageId++;
        internal void OnDocumentOpened(Document d) => DocumentOpened?.Invoke(d);
        internal void OnDocumentCreated(Document d) => DocumentCreated?.Invoke(d);
        internal void OnBeforeDocumentClose(Document d) => BeforeDocumentClose?.Invoke(d);
        internal void OnPageAdded(Page p) => PageAdded?.Invoke(p);
        internal void OnPageChanged(Page p) => PageChanged?.Invoke(p);
        internal void OnBeforePageDelete(Page p) => BeforePageDelete?.Invoke(p);
        internal void OnShapeAdded(Shape s) => ShapeAdded?.Invoke(s);
        internal void OnShapeChanged(Shape s) => ShapeChanged?.Invoke(s);
        internal void OnTextChanged(Shape s) => TextChanged?.Invoke(s);
        internal void OnShapeParentChanged(Shape s) => ShapeParentChanged?.Invoke(s);
        internal void OnBeforeShapeDelete(Shape s) => BeforeShapeDelete?.Invoke(s);
        internal void OnCellChanged(Cell c) => CellChanged?.Invoke(c);
        internal void OnConnectionsAdded(Connects c) => ConnectionsAdded?.Invoke(c);
        internal void OnConnectionsDeleted(Connects c) => ConnectionsDeleted?.Invoke(c);
    }

    public sealed class Documents : IEnumerable<Document>
    {
        readonly Application application;
        readonly List<Document> items = new List<Document>();

        internal Documents(Application application) { this.application = application; }

        public int Count => items.Count;

        /// <summary>By name, or 1-based index.</summary>
        public Document this[object index]
        {
            get
            {
                if (index is string name)
                    return items.Find(d => d.Name == name || d.FullName == name) ?? throw new ArgumentException("No document named '" + name + "'.");
                return items[Convert.ToInt32(index, CultureInfo.InvariantCulture) - 1];
            }
        }

        /// <summary>Gives a new empty document of that name (nothing is read), raising DocumentOpened.</summary>
        public Document Open(string fileName) => Create(fileName, true);

        /// <summary>Harness: a new empty document of that name, raising DocumentCreated.</summary>
        public Document Add(string fileName) => Create(fileName, false);

        Document Create(string fileName, bool opened)
        {
            Document document = new Document(application, fileName);
            items.Add(document);
            application.Windows.AddDrawing(document).Activate();
            if (opened)
                application.OnDocumentOpened(document);
            else
                application.OnDocumentCreated(document);
            return document;
        }

        internal void Remove(Document document) => items.Remove(document);

        public IEnumerator<Document> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Document
    {
        int nextShapeId = 1;

        internal Document(Application application, string fullName)
        {
            Application = application;
            FullName = fullName ?? "";
            string name = System.IO.Path.GetFileName(FullName);
            Name = name.Length > 0 ? name : FullName;
            Colors = new Colors();
            Pages = new Pages(this);
            Pages.Create();
        }

        public Application Application { get; }
        public string Name { get; }
        public string FullName { get; }
        public Pages Pages { get; }
        public Colors Colors { get; }
        public bool Closed { get; private set; }

        /// <summary>Harness: a master whose sheet (Shapes[1], a 1 x 1 inch rectangle) the host can edit before dropping it.</summary>
        public Master AddMaster(string name) => new Master(this, name);

        internal int NextShapeId() => nextShapeId++;

        /// <summary>Raises BeforeDocumentClose, closes the document's windows and removes it.</summary>
        public void Close()
        {
            if (Closed)
                return;
            Application.OnBeforeDocumentClose(this);
            foreach (Window window in new List<Window>(Application.Windows))
                if (window.Document == this)
                    window.Close();
            Application.Documents.Remove(this);
            Closed = true;
        }
    }

    /// <summary>The document's colour table; the host may change entries.</summary>
    public sealed class Colors
    {
        readonly List<Color> items = new List<Color>();

        internal Colors()
        {
            int[] rgb = { 0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF };
            foreach (int c in rgb)
                items.Add(new Color { Red = (short)(c >> 16), Green = (short)((c >> 8) & 0xFF), Blue = (short)(c & 0xFF) });
        }

        public int Count => items.Count;
        public Color this[short index] => items[index];
    }

    public sealed class Color
    {
        public short Red { get; set; }
        public short Green { get; set; }
        public short Blue { get; set; }
    }

    public sealed class Pages : IEnumerable<Page>
    {
        readonly Document document;
        readonly List<Page> items = new List<Page>();
        int nameCounter;

        internal Pages(Document document) { this.document = document; }

        public int Count => items.Count;

        /// <summary>By name, or 1-based index; an unknown name throws.</summary>
        public Page this[object index]
        {
            get
            {
                if (index is string name)
                    return items.Find(p => p.Name == name) ?? throw new ArgumentException("No page named '" + name + "'.");
                return items[Convert.ToInt32(index, CultureInfo.InvariantCulture) - 1];
            }
        }

        /// <summary>Harness: adds a foreground page named "Page-N", raising PageAdded.</summary>
        public Page Add()
        {
            Page page = Create();
            document.Application.OnPageAdded(page);
            return page;
        }

        internal Page Create()
        {
            Page page = new Page(document, document.Application.NextPageId(), "Page-" + (++nameCounter));
            items.Add(page);
            return page;
        }

        internal void Remove(Page page) => items.Remove(page);

        public IEnumerator<Page> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Page
    {
        string name;
        short background;
        object backPage;

        internal Page(Document document, int id, string name)
        {
            Document = document;
            ID = id;
            this.name = name;
            Shapes = new Shapes(this);
            PageSheet = Shape.CreatePageSheet(this);
        }

        public Application Application => Document.Application;
        public Document Document { get; }
        public int ID { get; }
        public Shapes Shapes { get; }

        /// <summary>The page's own sheet (Type visTypePage), with PageWidth 8.5, PageHeight 11, PageScale 1 and DrawingScale 1 (inches).</summary>
        public Shape PageSheet { get; }

        public string Name
        {
            get => name;
            set { name = value; Application.OnPageChanged(this); }
        }

        /// <summary>-1 for a background page, 0 otherwise; setting it raises PageChanged.</summary>
        public short Background
        {
            get => background;
            set { background = value; Application.OnPageChanged(this); }
        }

        public VisPageTypes Type => background == -1 ? VisPageTypes.visTypeBackground : VisPageTypes.visTypeForeground;

        /// <summary>The background page (a Page, or null); a page name may be assigned. Raises PageChanged.</summary>
        public object BackPage
        {
            get => backPage;
            set { backPage = value is string pageName ? Document.Pages[pageName] : value; Application.OnPageChanged(this); }
        }

        public void Export(string fileName) => BlankImage.Write(fileName);

        /// <summary>Raises BeforePageDelete and removes the page.</summary>
        public void Delete()
        {
            Application.OnBeforePageDelete(this);
            Document.Pages.Remove(this);
        }

        /// <summary>Harness: a rectangle with corners (x1,y1) and (x2,y2) in page inches, raising ShapeAdded.</summary>
        public Shape DrawRectangle(double x1, double y1, double x2, double y2) => Shapes.AddRectangle(x1, y1, x2, y2);

        /// <summary>Harness: a one-dimensional shape from (x1,y1) to (x2,y2), raising ShapeAdded.</summary>
        public Shape DrawLine(double x1, double y1, double x2, double y2) => Shapes.AddLine(x1, y1, x2, y2);

        /// <summary>Harness: an instance of the master with its pin at (x,y), raising ShapeAdded.</summary>
        public Shape Drop(Master master, double x, double y) => Shapes.AddInstance(master, x, y);
    }

    public sealed class Windows : IEnumerable<Window>
    {
        readonly Application application;
        readonly Window owner;
        readonly List<Window> items = new List<Window>();

        internal Windows(Application application, Window owner)
        {
            this.application = application;
            this.owner = owner;
        }

        public int Count => items.Count;
        public Window this[int index] => items[index - 1];

        /// <summary>Adds an anchor window (not activated) for the owner's document; the arguments are stored.</summary>
        public Window Add(object caption, object flags, object type, object left, object top, object width, object height,
                          object mergeID, object mergeClass, object mergePosition)
        {
            Window window = new Window(application, this, owner?.Document, (short)ToInt(type, (int)VisWinTypes.visAnchorBarAddon))
            {
                Caption = caption as string,
                WindowState = ToInt(flags, 0),
                MergeID = mergeID as string,
                MergeClass = mergeClass as string,
                MergePosition = ToInt(mergePosition, 0),
            };
            window.SetRect(ToInt(left, 0), ToInt(top, 0), ToInt(width, 0), ToInt(height, 0));
            items.Add(window);
            return window;
        }

        internal Window AddDrawing(Document document)
        {
            Window window = new Window(application, this, document, (short)VisWinTypes.visDrawing)
            {
                Caption = document.Name,
                Page = document.Pages[1],
            };
            window.SetRect(0, 0, 1024, 768);
            items.Add(window);
            return window;
        }

        internal void Remove(Window window) => items.Remove(window);

        static int ToInt(object value, int fallback)
        {
            if (value == null || value is System.Reflection.Missing)
                return fallback;
            try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch (FormatException) { return fallback; }
            catch (InvalidCastException) { return fallback; }
        }

        public IEnumerator<Window> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Window
    {
        readonly Windows collection;
        object page;
        int left, top, width, height, windowState;

        internal Window(Application application, Windows collection, Document document, short type)
        {
            Application = application;
            this.collection = collection;
            Document = document;
            Type = type;
            Selection = new Selection();
            Windows = new Windows(application, this);
            Visible = true;
        }

        public Application Application { get; }
        public Document Document { get; }
        public short Type { get; }
        public Selection Selection { get; }
        public Windows Windows { get; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public bool Closed { get; private set; }

        /// <summary>0 unless the host gives a real handle.</summary>
        public int WindowHandle32 { get; set; }
        public int MergePosition { get; set; }
        public string MergeClass { get; set; }
        public string MergeID { get; set; }

        /// <summary>The page shown (a Page); a page name may be assigned.</summary>
        public object Page
        {
            get => page;
            set => page = value is string pageName ? Document.Pages[pageName] : value;
        }

        /// <summary>Setting it raises WindowChanged.</summary>
        public int WindowState
        {
            get => windowState;
            set { windowState = value; WindowChanged?.Invoke(this); }
        }

        public void GetWindowRect(out int left, out int top, out int width, out int height)
        {
            left = this.left;
            top = this.top;
            width = this.width;
            height = this.height;
        }

        /// <summary>Stores the rectangle and raises WindowChanged.</summary>
        public void SetWindowRect(int left, int top, int width, int height)
        {
            SetRect(left, top, width, height);
            WindowChanged?.Invoke(this);
        }

        internal void SetRect(int left, int top, int width, int height)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        /// <summary>Harness: makes this the application's active window.</summary>
        public void Activate() => Application.ActiveWindow = this;

        /// <summary>Adds the shape to the selection (any action other than 1, deselect).</summary>
        public void Select(Shape shape, short action = 2)
        {
            if (action == 1) Selection.Remove(shape); else Selection.Add(shape);
        }

        /// <summary>Empties the selection.</summary>
        public void DeselectAll() => Selection.Clear();

        /// <summary>Closes the child windows, raises BeforeWindowClosed and removes the window.</summary>
        public void Close()
        {
            if (Closed)
                return;
            foreach (Window child in new List<Window>(Windows))
                child.Close();
            BeforeWindowClosed?.Invoke(this);
            collection.Remove(this);
            Closed = true;
            if (Application.ActiveWindow == this)
                Application.ActiveWindow = Application.Windows.Count > 0 ? Application.Windows[Application.Windows.Count] : null;
        }

        public event WindowEventHandler WindowChanged;
        public event WindowEventHandler BeforeWindowClosed;
    }

    public sealed class Selection : IEnumerable<Shape>
    {
        readonly List<Shape> items = new List<Shape>();

        internal Selection() { }

        public int Count => items.Count;
        public int IterationMode { get; set; }

        internal void Add(Shape shape)
        {
            if (!items.Contains(shape))
                items.Add(shape);
        }

        internal void Remove(Shape shape) => items.Remove(shape);
        internal void Clear() => items.Clear();

        public IEnumerator<Shape> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Unit handling: lengths are kept in inches (page units are inches); every other code passes values through.</summary>
    static class Measure
    {
        static readonly Regex LeadingNumber = new Regex(@"^\s*[-+]?(\d+(\.\d*)?|\.\d+)([eE][-+]?\d+)?");

        /// <summary>Inches per unit.</summary>
        static double Scale(object units)
        {
            VisUnitCodes code = (VisUnitCodes)Convert.ToInt32(units, CultureInfo.InvariantCulture);
            return code == VisUnitCodes.visCentimeters ? 1 / 2.54 : 1;
        }

        public static double FromInches(double value, object units) => value / Scale(units);
        public static double ToInches(double value, object units) => value * Scale(units);
        public static double Change(double value, object unitsIn, object unitsOut) => value * Scale(unitsIn) / Scale(unitsOut);

        public static double ToNumber(object value)
        {
            if (value is string text)
            {
                if (TryParse(text, out double number))
                    return number;
                throw new FormatException("Not a number: '" + text + "'.");
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The whole text as a number, or failing that its leading number ("2.5 in." gives 2.5).</summary>
        public static bool TryParse(string text, out double number)
        {
            if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return true;
            Match m = text == null ? Match.Empty : LeadingNumber.Match(text);
            number = 0;
            return m.Success && double.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        public static string Format(double value) => value.ToString(CultureInfo.InvariantCulture);
    }

    static class BlankImage
    {
        public static void Write(string fileName)
        {
            using (Bitmap bitmap = new Bitmap(64, 64))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.White);
                bitmap.Save(fileName, ImageFormat.Png);
            }
        }
    }
}
