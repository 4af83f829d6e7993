/*
 * Keeps the program's view and window preferences under a per-user registry subkey, with one named
 * value for each setting. The static constructor opens or creates that subkey, and LoadAll copies
 * each setting's stored value, or its default, into a private field. Property getters always read
 * the registry through the typed Read helpers, while setters only change the cached field. SaveAll
 * writes every field back through the Write helpers, so a value given to a setter reaches the
 * getter only after SaveAll runs. ResetAll deletes the subkey, recreates it empty and reloads the
 * defaults into the fields. Every read and write swallows exceptions: a read falls back to its
 * default and a write does nothing.
 */
using System;
namespace Licensing {
    
    internal static class RegistrySettings {
        
        /// <summary>
        /// Handle to the per-user subkey that every Read and Write helper goes through. The static
        /// constructor sets it and ResetAll replaces it. If opening the subkey threw, it stays
        /// null; every Read then returns its default because the null access is caught, and every
        /// Write does nothing.
        /// </summary>
        private static global::Microsoft.Win32.RegistryKey settingsKey;
        /// <summary>
        /// The fields below cache one value per setting. Only the property setters and LoadAll
        /// assign them, and only SaveAll reads them; the property getters ignore them and go to the
        /// registry.
        /// </summary>
        private static bool drawLabels;
        private static bool animateSelection;
        private static int windowState;
        private static int mergePosition;
        private static string mergeClass;
        private static global::System.Drawing.Rectangle windowBounds;
        private static bool showPages;
        private static float layoutSpacing;
        private static bool glassWalls;
        private static global::System.Drawing.Color colorBackgroundTopLeft;
        private static global::System.Drawing.Color colorBackgroundTopRight;
        private static global::System.Drawing.Color colorBackgroundBottomLeft;
        private static global::System.Drawing.Color colorBackgroundBottomRight;
        private static bool openWithDocument;
        private static int layoutKind;
        private static bool printBackground;
        private static bool saveBackground;
        private static decimal defaultViewAngleX;
        private static decimal defaultViewAngleY;
        private static decimal defaultViewAngleZ;
        private static bool showStatusBar;
        private static int linkAnimationSpeed;
        private static float scaleFactor;
        private static global::System.Drawing.Color highlightColor;
        private static bool showTips;
        private static global::System.Drawing.Color selectionColor;
        private static float arcBallViscosity;
        private static bool endlessAutoRotate;
        private static bool wireframePages;
        private static bool traceLinks;
        private static bool hideUnselected;
        private static bool schematicWalls;
        private static global::System.Drawing.Color markerColor;
        private static global::System.Drawing.Color labelColor;
        private static decimal markerSize;
        private static bool transparentPages;
        private static decimal linkAnimationSteps;
        
        /// <summary>
        /// Runs before the first use of any member of the class. If CreateSubKey throws, LoadAll is
        /// skipped and the fields keep their language defaults (false, 0, null, an empty rectangle,
        /// Color.Empty) instead of the getters' defaults.
        /// </summary>
        static RegistrySettings() {
            try {
                settingsKey = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(global::Licensing.StringTable.GetString2(13713));
                LoadAll();
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Booleans are stored as text, so the stored value is turned into a string and parsed.
        /// bool.Parse accepts True or False in any letter case and throws on anything else. A value
        /// stored as the DWord 1, for example, becomes "1", fails to parse and yields defaultValue.
        /// A missing name yields the boxed default, which survives the ToString and Parse round
        /// trip.
        /// </summary>
        public static bool ReadBool(string key, bool defaultValue) {
            try {
                return bool.Parse(settingsKey.GetValue(key, ((object)(defaultValue))).ToString());
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Accepts both a DWord, which WriteInt stores as a boxed int, and a string of digits,
        /// because either is turned into text first. Example: a stored DWord 50 gives "50" and then
        /// 50, while a stored string "fast" throws in int.Parse and yields defaultValue.
        /// </summary>
        public static int ReadInt(string key, int defaultValue) {
            try {
                return int.Parse(settingsKey.GetValue(key, ((object)(defaultValue))).ToString());
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Any stored value kind is turned into text with ToString. With the "" default used by
        /// MergeClass, a missing value gives an empty string, not null.
        /// </summary>
        public static string ReadString(string key, string defaultValue) {
            // If settingsKey is null, the exception is caught and defaultValue is returned. With a
            // null defaultValue and a missing name, ToString is called on null, which throws and
            // also returns the null default.
            try {
                return settingsKey.GetValue(key, ((object)(defaultValue))).ToString();
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Rectangles are stored in the RectangleConverter's invariant text form: four numbers in
        /// X, Y, width, height order.
        /// </summary>
        public static global::System.Drawing.Rectangle ReadRectangle(string key, global::System.Drawing.Rectangle defaultValue) {
            try {
                global::System.Drawing.RectangleConverter e = new global::System.Drawing.RectangleConverter();
                // The default is first turned into that same text, so a missing name takes the
                // same parse path as a stored one. For the WindowBounds default, the text for 0,
                // 0, 500, 500 parses back to the same rectangle.
                string s = e.ConvertToInvariantString(((object)(defaultValue)));
                // Text with the wrong number of parts, or with parts that are not numbers, makes
                // the converter throw, and the default is returned.
                return ((global::System.Drawing.Rectangle)(e.ConvertFromInvariantString(settingsKey.GetValue(key, ((object)(s))).ToString())));
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Colors are stored as the 32-bit ARGB integer from ToArgb, with alpha in the top byte.
        /// </summary>
        public static global::System.Drawing.Color ReadColor(string key, global::System.Drawing.Color defaultValue) {
            try {
                // The stored object is cast straight to int, so only a DWord value works; a string
                // or any other kind throws InvalidCastException and yields the default. Example:
                // FromArgb(255, 236, 245, 255) is 0xFFECF5FF, which is -1247745 as a signed int,
                // and FromArgb(-1247745) gives back the same four components.
                return global::System.Drawing.Color.FromArgb(((int)(settingsKey.GetValue(key, ((object)(defaultValue.ToArgb()))))));
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Floats are stored as invariant-culture text with '.' as the decimal point. Settings
        /// written under one regional format therefore read back the same under another, whereas
        /// parsing with the current culture could misread or reject "0.8" where the decimal
        /// separator is a comma.
        /// </summary>
        public static float ReadFloat(string key, float defaultValue) {
            try {
                // The default is formatted the same way, so a missing name parses back to it: 0.8F
                // gives "0.8" and then 0.8F.
                string e = defaultValue.ToString(global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                return float.Parse(settingsKey.GetValue(key, ((object)(e))).ToString(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Uses the same scheme as ReadFloat but parses a decimal. The DefaultViewAngleZ default 90
        /// is formatted as "90" and parsed back to 90.
        /// </summary>
        public static decimal ReadDecimal(string key, decimal defaultValue) {
            try {
                string e = defaultValue.ToString(global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                return decimal.Parse(settingsKey.GetValue(key, ((object)(e))).ToString(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (global::System.Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Writes True or False as a string value, the form ReadBool parses. Like every Write
        /// helper it swallows any failure, including a null settingsKey, so the caller cannot tell
        /// whether the value was stored.
        /// </summary>
        public static void WriteBool(string key, bool value) {
            try {
                settingsKey.SetValue(key, ((object)(value.ToString(global::System.Globalization.CultureInfo.InvariantCulture))), global::Microsoft.Win32.RegistryValueKind.String);
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Stored as a DWord, which ReadInt turns back into text and parses.
        /// </summary>
        public static void WriteInt(string key, int value) {
            try {
                settingsKey.SetValue(key, ((object)(value)), global::Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// A null value makes SetValue throw; the exception is caught, so nothing is stored under
        /// that name.
        /// </summary>
        public static void WriteString(string key, string value) {
            try {
                settingsKey.SetValue(key, ((object)(value)), global::Microsoft.Win32.RegistryValueKind.String);
            }
            catch (global::System.Exception) {
            }
        }
        
        public static void WriteRectangle(string key, global::System.Drawing.Rectangle value) {
            try {
                global::System.Drawing.RectangleConverter e = new global::System.Drawing.RectangleConverter();
                // Uses the same invariant text form that ReadRectangle parses, so the stored text
                // does not depend on the user's list separator.
                settingsKey.SetValue(key, ((object)(e.ConvertToInvariantString(((object)(value))))), global::Microsoft.Win32.RegistryValueKind.String);
            }
            catch (global::System.Exception) {
            }
        }
        
        public static void WriteColor(string key, global::System.Drawing.Color value) {
            try {
                // Stores the signed ARGB int as a DWord. A fully opaque color has its top bit set,
                // so the int is negative, and ReadColor's cast to int reads it back unchanged.
                settingsKey.SetValue(key, ((object)(value.ToArgb())), global::Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Invariant formatting matches the parse in ReadFloat; WriteDecimal below does the same
        /// for ReadDecimal.
        /// </summary>
        public static void WriteFloat(string key, float value) {
            try {
                settingsKey.SetValue(key, ((object)(value.ToString(global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat))), global::Microsoft.Win32.RegistryValueKind.String);
            }
            catch (global::System.Exception) {
            }
        }
        
        public static void WriteDecimal(string key, decimal value) {
            try {
                settingsKey.SetValue(key, ((object)(value.ToString(global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat))), global::Microsoft.Win32.RegistryValueKind.String);
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Copies each getter's result, either the stored value or its default, into the matching
        /// field. Because of this, SaveAll right after loading writes back what was read and fills
        /// in every missing name with its default. Called from the static constructor and from
        /// ResetAll.
        /// </summary>
        private static void LoadAll() {
            drawLabels = DrawLabels;
            animateSelection = AnimateSelection;
            windowState = WindowState;
            mergePosition = MergePosition;
            mergeClass = MergeClass;
            windowBounds = WindowBounds;
            showPages = ShowPages;
            layoutSpacing = LayoutSpacing;
            glassWalls = GlassWalls;
            colorBackgroundTopLeft = ColorBackgroundTopLeft;
            colorBackgroundTopRight = ColorBackgroundTopRight;
            colorBackgroundBottomLeft = ColorBackgroundBottomLeft;
            colorBackgroundBottomRight = ColorBackgroundBottomRight;
            openWithDocument = OpenWithDocument;
            layoutKind = LayoutKind;
            printBackground = PrintBackground;
            saveBackground = SaveBackground;
            defaultViewAngleX = DefaultViewAngleX;
            defaultViewAngleY = DefaultViewAngleY;
            defaultViewAngleZ = DefaultViewAngleZ;
            showStatusBar = ShowStatusBar;
            linkAnimationSpeed = LinkAnimationSpeed;
            scaleFactor = ScaleFactor;
            highlightColor = HighlightColor;
            showTips = ShowTips;
            selectionColor = SelectionColor;
            arcBallViscosity = ArcBallViscosity;
            endlessAutoRotate = EndlessAutoRotate;
            wireframePages = WireframePages;
            traceLinks = TraceLinks;
            hideUnselected = HideUnselected;
            schematicWalls = SchematicWalls;
            markerColor = MarkerColor;
            labelColor = LabelColor;
            markerSize = MarkerSize;
            transparentPages = TransparentPages;
            linkAnimationSteps = LinkAnimationSteps;
        }
        /// <summary>
        /// Writes every cached field under the same key id its getter reads; this is what makes
        /// setter values persistent and visible to the getters. Each write catches its own failure,
        /// so one failed write does not stop the ones after it.
        /// </summary>
        public static void SaveAll() {
            WriteBool(global::Licensing.StringTable.GetString2(12680), drawLabels);
            WriteBool(global::Licensing.StringTable.GetString2(12707), animateSelection);
            WriteInt(global::Licensing.StringTable.GetString2(12740), windowState);
            WriteInt(global::Licensing.StringTable.GetString2(12763), mergePosition);
            WriteString(global::Licensing.StringTable.GetString2(12790), mergeClass);
            WriteRectangle(global::Licensing.StringTable.GetString2(12811), windowBounds);
            WriteBool(global::Licensing.StringTable.GetString2(12832), showPages);
            WriteFloat(global::Licensing.StringTable.GetString2(12851), layoutSpacing);
            WriteBool(global::Licensing.StringTable.GetString2(12880), glassWalls);
            WriteColor(global::Licensing.StringTable.GetString2(12901), colorBackgroundTopLeft);
            WriteColor(global::Licensing.StringTable.GetString2(12922), colorBackgroundTopRight);
            WriteColor(global::Licensing.StringTable.GetString2(12943), colorBackgroundBottomLeft);
            WriteColor(global::Licensing.StringTable.GetString2(12964), colorBackgroundBottomRight);
            WriteBool(global::Licensing.StringTable.GetString2(12985), openWithDocument);
            WriteInt(global::Licensing.StringTable.GetString2(13018), layoutKind);
            WriteBool(global::Licensing.StringTable.GetString2(13039), printBackground);
            WriteBool(global::Licensing.StringTable.GetString2(13070), saveBackground);
            WriteDecimal(global::Licensing.StringTable.GetString2(13099), defaultViewAngleX);
            WriteDecimal(global::Licensing.StringTable.GetString2(13134), defaultViewAngleY);
            WriteDecimal(global::Licensing.StringTable.GetString2(13169), defaultViewAngleZ);
            WriteBool(global::Licensing.StringTable.GetString2(13204), showStatusBar);
            WriteInt(global::Licensing.StringTable.GetString2(13235), linkAnimationSpeed);
            WriteColor(global::Licensing.StringTable.GetString2(13274), highlightColor);
            WriteBool(global::Licensing.StringTable.GetString2(13307), showTips);
            WriteColor(global::Licensing.StringTable.GetString2(13324), selectionColor);
            WriteFloat(global::Licensing.StringTable.GetString2(13353), arcBallViscosity);
            WriteBool(global::Licensing.StringTable.GetString2(13396), endlessAutoRotate);
            WriteBool(global::Licensing.StringTable.GetString2(13441), wireframePages);
            WriteBool(global::Licensing.StringTable.GetString2(13470), traceLinks);
            WriteBool(global::Licensing.StringTable.GetString2(13503), hideUnselected);
            WriteBool(global::Licensing.StringTable.GetString2(13540), schematicWalls);
            WriteColor(global::Licensing.StringTable.GetString2(13563), markerColor);
            WriteColor(global::Licensing.StringTable.GetString2(13592), labelColor);
            WriteDecimal(global::Licensing.StringTable.GetString2(13615), markerSize);
            WriteBool(global::Licensing.StringTable.GetString2(13642), transparentPages);
            WriteDecimal(global::Licensing.StringTable.GetString2(13663), linkAnimationSteps);
            WriteFloat(global::Licensing.StringTable.GetString2(13690), scaleFactor);
        }
        
        /// <summary>
        /// Restores all defaults: after the delete and recreate the subkey is empty, so LoadAll
        /// puts each getter's default into the fields. Nothing is written back, and the subkey
        /// stays empty until SaveAll runs.
        /// </summary>
        public static void ResetAll() {
            // DeleteSubKeyTree throws if the subkey does not exist. Any exception here skips the
            // remaining steps and leaves the old handle and the cached fields as they were.
            try {
                // The old settingsKey handle refers to the deleted key, so it is closed and
                // replaced before anything reads through it.
                global::Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(global::Licensing.StringTable.GetString2(13713));
                settingsKey?.Close();
                settingsKey = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(global::Licensing.StringTable.GetString2(13713));
                LoadAll();
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Every property below has this shape: the setter only stores into the cached field, and
        /// the getter reads the registry on each call, returning the stored value or the literal
        /// default given here. A value assigned through the setter is therefore returned by the
        /// getter only after SaveAll has written it. Reading a property repeatedly costs one
        /// registry lookup per call.
        /// </summary>
        public static bool DrawLabels {
            set {
                drawLabels = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(12680), true);
            }
        }
        
        public static bool AnimateSelection {
            set {
                animateSelection = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(12707), true);
            }
        }
        
        /// <summary>
        /// The getter does no range check, so any int written by SaveAll or placed in the registry
        /// comes back unchanged; the default is 0.
        /// </summary>
        public static int WindowState {
            set {
                windowState = value;
            }
            get {
                return ReadInt(global::Licensing.StringTable.GetString2(12740), 0);
            }
        }
        
        public static int MergePosition {
            set {
                mergePosition = value;
            }
            get {
                return ReadInt(global::Licensing.StringTable.GetString2(12763), 0);
            }
        }
        
        public static string MergeClass {
            set {
                mergeClass = value;
            }
            get {
                return ReadString(global::Licensing.StringTable.GetString2(12790), "");
            }
        }
        
        public static global::System.Drawing.Rectangle WindowBounds {
            set {
                windowBounds = value;
            }
            get {
                // The 500 by 500 rectangle at the origin is used when the name is missing or its
                // text does not parse.
                return ReadRectangle(global::Licensing.StringTable.GetString2(12811), new global::System.Drawing.Rectangle(0, 0, 500, 500));
            }
        }
        
        public static bool ShowPages {
            set {
                showPages = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(12832), true);
            }
        }
        
        public static float LayoutSpacing {
            set {
                layoutSpacing = value;
            }
            get {
                return ReadFloat(global::Licensing.StringTable.GetString2(12851), 4F);
            }
        }
        
        public static bool GlassWalls {
            set {
                glassWalls = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(12880), true);
            }
        }
        
        /// <summary>
        /// Each background corner has its own name and can differ from the others. Both top corners
        /// share one default and both bottom corners share another.
        /// </summary>
        public static global::System.Drawing.Color ColorBackgroundTopLeft {
            set {
                colorBackgroundTopLeft = value;
            }
            get {
                return ReadColor(global::Licensing.StringTable.GetString2(12901), global::System.Drawing.Color.FromArgb(255, 236, 245, 255));
            }
        }
        
        public static global::System.Drawing.Color ColorBackgroundTopRight {
            set {
                colorBackgroundTopRight = value;
            }
            get {
                return ReadColor(global::Licensing.StringTable.GetString2(12922), global::System.Drawing.Color.FromArgb(255, 236, 245, 255));
            }
        }
        
        public static global::System.Drawing.Color ColorBackgroundBottomLeft {
            set {
                colorBackgroundBottomLeft = value;
            }
            get {
                return ReadColor(global::Licensing.StringTable.GetString2(12943), global::System.Drawing.Color.FromArgb(255, 0, 114, 188));
            }
        }
        
        public static global::System.Drawing.Color ColorBackgroundBottomRight {
            set {
                colorBackgroundBottomRight = value;
            }
            get {
                return ReadColor(global::Licensing.StringTable.GetString2(12964), global::System.Drawing.Color.FromArgb(255, 0, 114, 188));
            }
        }
        
        public static bool OpenWithDocument {
            set {
                openWithDocument = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(12985), true);
            }
        }
        
        /// <summary>
        /// Default 2; the value is returned as stored, with no check against any set of allowed
        /// kinds.
        /// </summary>
        public static int LayoutKind {
            set {
                layoutKind = value;
            }
            get {
                return ReadInt(global::Licensing.StringTable.GetString2(13018), 2);
            }
        }
        
        public static bool PrintBackground {
            set {
                printBackground = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13039), true);
            }
        }
        
        public static bool SaveBackground {
            set {
                saveBackground = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13070), true);
            }
        }
        
        /// <summary>
        /// The three view angles are decimals stored as invariant text. X and Y default to 45 and Z
        /// to 90.
        /// </summary>
        public static decimal DefaultViewAngleX {
            set {
                defaultViewAngleX = value;
            }
            get {
                return ReadDecimal(global::Licensing.StringTable.GetString2(13099), new decimal(
                            45));
            }
        }
        
        public static decimal DefaultViewAngleY {
            set {
                defaultViewAngleY = value;
            }
            get {
                return ReadDecimal(global::Licensing.StringTable.GetString2(13134), new decimal(
                            45));
            }
        }
        
        public static decimal DefaultViewAngleZ {
            set {
                defaultViewAngleZ = value;
            }
            get {
                return ReadDecimal(global::Licensing.StringTable.GetString2(13169), new decimal(
                            90));
            }
        }
        
        public static bool ShowStatusBar {
            set {
                showStatusBar = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13204), true);
            }
        }
        
        /// <summary>
        /// An int stored as a DWord with default 50. LinkAnimationSteps below, by contrast, is a
        /// decimal stored as text.
        /// </summary>
        public static int LinkAnimationSpeed {
            set {
                linkAnimationSpeed = value;
            }
            get {
                return ReadInt(global::Licensing.StringTable.GetString2(13235), 50);
            }
        }
        
        /// <summary>
        /// Its getter and SaveAll use the same key id, even though this value comes last in
        /// SaveAll's list and earlier in LoadAll's.
        /// </summary>
        public static float ScaleFactor {
            set {
                scaleFactor = value;
            }
            get {
                return ReadFloat(global::Licensing.StringTable.GetString2(13690), 15F);
            }
        }
        
        public static global::System.Drawing.Color HighlightColor {
            set {
                highlightColor = value;
            }
            get {
                // Even when the name is missing, ReadColor returns FromArgb of the default's ARGB
                // value, an unnamed color rather than Color.Yellow itself. Color equality also
                // compares the known-name state, so == against Color.Yellow is false while ToArgb
                // values match.
                return ReadColor(global::Licensing.StringTable.GetString2(13274), global::System.Drawing.Color.Yellow);
            }
        }
        
        public static bool ShowTips {
            set {
                showTips = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13307), true);
            }
        }
        
        public static global::System.Drawing.Color SelectionColor {
            set {
                selectionColor = value;
            }
            get {
                // Like HighlightColor, this returns an unnamed color with the ARGB value of
                // Color.Aqua when nothing is stored.
                return ReadColor(global::Licensing.StringTable.GetString2(13324), global::System.Drawing.Color.Aqua);
            }
        }
        
        public static float ArcBallViscosity {
            set {
                arcBallViscosity = value;
            }
            get {
                // Default 0.8F, read back through the invariant parse, so a stored "0.8" gives
                // 0.8F in any regional format.
                return ReadFloat(global::Licensing.StringTable.GetString2(13353), 0.8F);
            }
        }
        
        public static bool EndlessAutoRotate {
            set {
                endlessAutoRotate = value;
            }
            get {
                // Default false, one of the few boolean settings here that starts off.
                return ReadBool(global::Licensing.StringTable.GetString2(13396), false);
            }
        }
        
        public static bool WireframePages {
            set {
                wireframePages = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13441), false);
            }
        }
        
        public static bool TraceLinks {
            set {
                traceLinks = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13470), true);
            }
        }
        
        public static bool HideUnselected {
            set {
                hideUnselected = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13503), false);
            }
        }
        
        public static bool SchematicWalls {
            set {
                schematicWalls = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13540), false);
            }
        }
        
        public static global::System.Drawing.Color MarkerColor {
            set {
                markerColor = value;
            }
            get {
                // When the name is missing or holds a non-DWord value, the result has the ARGB
                // value of Color.Lime.
                return ReadColor(global::Licensing.StringTable.GetString2(13563), global::System.Drawing.Color.Lime);
            }
        }
        
        public static global::System.Drawing.Color LabelColor {
            set {
                labelColor = value;
            }
            get {
                return ReadColor(global::Licensing.StringTable.GetString2(13592), global::System.Drawing.Color.White);
            }
        }
        
        public static decimal MarkerSize {
            set {
                markerSize = value;
            }
            get {
                // Default 3, held as a decimal and stored as invariant text through WriteDecimal.
                return ReadDecimal(global::Licensing.StringTable.GetString2(13615), new decimal(
                            3));
            }
        }
        
        public static bool TransparentPages {
            set {
                transparentPages = value;
            }
            get {
                return ReadBool(global::Licensing.StringTable.GetString2(13642), true);
            }
        }
        
        public static decimal LinkAnimationSteps {
            set {
                linkAnimationSteps = value;
            }
            get {
                // Default 2. Because it is stored through WriteDecimal, a value with a fraction
                // such as 2.5 survives the round trip as "2.5" and reads back as 2.5.
                return ReadDecimal(global::Licensing.StringTable.GetString2(13663), new decimal(
                            2));
            }
        }
    }
}
