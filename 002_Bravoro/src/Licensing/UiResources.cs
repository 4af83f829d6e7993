/*
 * Gives static, typed access to bitmaps and strings stored as embedded resources in this assembly.
 * Every accessor goes through one lazily created ResourceManager and passes the shared Culture
 * value, so setting Culture once changes what every later lookup returns. Each property gets the
 * resource name from StringTable by a numeric key, not from its own name. Bitmap properties cast
 * the object that GetObject returns, and string properties return GetString's result as is. No
 * call order is required, because the first read of any property creates the manager.
 */
namespace Licensing {
    /// <summary>
    /// DebuggerNonUserCode makes the debugger treat these accessors as non-user code, so with Just
    /// My Code enabled they are stepped over.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal sealed class UiResources {
        
        /// <summary>
        /// Null until the first read of ResourceManager, then shared by every accessor in the class
        /// for the rest of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null unless Culture is set, and a null culture makes ResourceManager look up
        /// resources for the calling thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every member is static, so an instance is never needed to read resources; the internal
        /// constructor only keeps the type from being created outside this assembly.
        /// </summary>
        internal UiResources() {
        }
        
        /// <summary>
        /// EditorBrowsable Advanced can hide this member from code completion, depending on editor
        /// settings; it stays fully usable.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals tests for null directly, so no equality operator or override is
                // involved.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name comes from StringTable and is paired with this assembly, so
                    // lookups search that assembly's embedded resources and any satellite
                    // assemblies for it. The constructor does not check that the name exists; a
                    // wrong base name shows up later as a MissingManifestResourceException on the
                    // first GetObject or GetString call.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetString2(20375), typeof(UiResources).Assembly);
                    // The field is assigned only after the manager is fully constructed, so it
                    // never holds a partly built object.
                    resourceMan = temp;
                }
                // Every read after the first returns this same cached instance.
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns only the value last set here; it does not report the thread culture that
                // is used while this is null.
                return resourceCulture;
            }
            set {
                // The field is static, so this changes the culture for every later lookup on any
                // thread; setting null restores thread-culture behaviour. It does not change the
                // thread's own culture.
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap AboutIcon {
            get {
                // GetObject searches the requested culture, then its parent cultures, then the
                // neutral resources, and returns null if none holds the name.
                object obj = ResourceManager.GetObject(StringTable.GetString2(20446), resourceCulture);
                // A null result stays null after the cast, while a resource of any type other than
                // Bitmap throws InvalidCastException here.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AlreadyExistsOverwrite {
            get {
                // GetString returns null when no culture in the fallback chain holds the name, and
                // throws InvalidOperationException if the stored resource is not a string.
                return ResourceManager.GetString(StringTable.GetString2(20465), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap AnimateSelection1 {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20510), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ApplicationName {
            get {
                // Each read repeats the lookup; nothing is cached per property, only the manager
                // is.
                return ResourceManager.GetString(StringTable.GetString2(20545), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap autorotate {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20576), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Can_not_set_parent {
            get {
                // The text comes from the Culture in effect at the moment of the read, so a value
                // kept by a caller does not follow a later Culture change.
                return ResourceManager.GetString(StringTable.GetString2(20597), resourceCulture);
            }
        }
        
        internal static string Can_not_set_windowlong {
            get {
                return ResourceManager.GetString(StringTable.GetString2(20634), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap close {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20679), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CorruptShapesXml {
            get {
                // The property name plays no part in the lookup; renaming it leaves the resource
                // it reads unchanged, because only the StringTable key decides that.
                return ResourceManager.GetString(StringTable.GetString2(20690), resourceCulture);
            }
        }
        
        internal static string DisabledAutomationEvents {
            get {
                return ResourceManager.GetString(StringTable.GetString2(20723), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DisplayLabels {
            get {
                // The key passed to StringTable decides which embedded bitmap is returned, so
                // keeping the property while changing its key silently swaps the image.
                object obj = ResourceManager.GetObject(StringTable.GetString2(12680), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap email_icon {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20772), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ExpiredEvaluation {
            get {
                // A resource set for a particular culture can lack this entry; fallback then
                // yields the neutral text instead of null.
                return ResourceManager.GetString(StringTable.GetString2(20793), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap eye {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20828), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FeatureAvailableInEnterprizeOnly {
            get {
                // Like the other string accessors, a missing entry gives null, so callers that
                // show this text directly get an empty or failing display.
                return ResourceManager.GetString(StringTable.GetString2(20835), resourceCulture);
            }
        }
        
        internal static string FeatureNotAvalableInTrial {
            get {
                return ResourceManager.GetString(StringTable.GetString2(20900), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Fit {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20951), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fullscreen {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20958), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GlassWalls {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(12880), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap HideUnselectedLinks {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(20979), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InvalidLicense {
            get {
                // Reads through the same shared manager as the image properties, so a failed
                // base-name lookup makes this fail in the same way.
                return ResourceManager.GetString(StringTable.GetString2(21018), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LargeSpace {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21047), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LargeSpaceCloud {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21068), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap light {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21099), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap link {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21110), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21119), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MediumSpace {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21128), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MediumSpaceCloud {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21151), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NoneSpaceCloud {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21184), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NoSpace {
            get {
                // Every bitmap accessor follows the same pattern of GetObject and then a cast, so
                // a resource replaced by a non-image type fails at this cast rather than at the
                // caller.
                object obj = ResourceManager.GetObject(StringTable.GetString2(21213), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Open3D {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21228), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string OrderPage {
            get {
                // The returned string is whatever the resource holds; no formatting or validation
                // is done here.
                return ResourceManager.GetString(StringTable.GetString2(21241), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap palette {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21260), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PlaneLayout {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21275), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PleaseRestartVisio {
            get {
                // Because Culture is shared, a caller that sets it just before reading this
                // affects any concurrent reads in other accessors too.
                return ResourceManager.GetString(StringTable.GetString2(21298), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Print {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21335), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21346), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SchematicWalls {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21355), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings {
            get {
                // The key here is looked up the same way as every other, through StringTable
                // before the manager is asked.
                object obj = ResourceManager.GetObject(StringTable.GetString2(9055), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shape_manager {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21384), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ShapeWillBeDeletedPermanently {
            get {
                // Returns null rather than throwing when the entry is absent, so the caller must
                // handle a null message.
                return ResourceManager.GetString(StringTable.GetString2(21411), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ShowPages {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(12832), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SmallSpace {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21470), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SmallSpaceCloud {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21491), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap sova {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21522), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap sovaBig {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21531), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StackLayout {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21546), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SyncSelection {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21569), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TapeLayout {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21596), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ThanksForRegister {
            get {
                // The culture passed is resourceCulture, not a parameter, so there is no way to
                // ask for one culture on a single call.
                return ResourceManager.GetString(StringTable.GetString2(21617), resourceCulture);
            }
        }
        
        internal static string ThankYouForBetaTesting {
            get {
                return ResourceManager.GetString(StringTable.GetString2(21652), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap TipOfTheDay {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21697), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Tips {
            get {
                // Another string lookup on the shared manager, following the same null-on-missing
                // rule.
                return ResourceManager.GetString(StringTable.GetString2(21720), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap TraceLinks {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(21729), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap WireframePages {
            get {
                // The last image accessor; the cast gives null for a missing entry and throws for
                // an entry of the wrong type.
                object obj = ResourceManager.GetObject(StringTable.GetString2(21750), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
