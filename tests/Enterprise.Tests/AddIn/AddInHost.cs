using System;
using System.Linq;
using Bravoro;
using Licensing;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Tools;
using Microsoft.Win32;

namespace Enterprise.Tests.AddIn
{
    /// <summary>
    /// The add-in as its host starts it, once for the test process, from an empty store of
    /// settings and licences; the licence dialog of that start is cancelled.
    /// </summary>
    internal static class AddInHost
    {
        public static readonly Application App;
        public static readonly ThisAddIn AddIn;
        public static readonly Ribbon Ribbon;
        public static readonly FeatureFlags[] AllModules = (FeatureFlags[])Enum.GetValues(typeof(FeatureFlags));

        static AddInHost()
        {
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.ClassesRoot })
                foreach (string key in root.GetSubKeyNames().Where(k => k.StartsWith("s13713") || k.StartsWith("s24882") || k.StartsWith("s24895")))
                    root.DeleteSubKeyTree(key);
            App = new Application { Visible = true };
            AddIn = new ThisAddIn(App, new RuntimeFactory());
            TestHost.WhenShown<LicenseDialog>(dialog => dialog.CancelChoiceButton.PerformClick());
            AddIn.OnStartup();
            Ribbon = (Ribbon)AddIn.CreateRibbonObjects().Single();
            Ribbon.PerformLoad();
        }

        /// <summary>
        /// What the licence check sets for a valid licence with these modules.
        /// </summary>
        public static void Activate(params FeatureFlags[] modules)
        {
            LicenseManager2.IsActivated = true;
            VisioSession.Initialized = true;
            LicenseManager2.ModuleStates.Clear();
            foreach (FeatureFlags module in modules)
                LicenseManager2.ModuleStates[module] = true;
        }

        /// <summary>
        /// Opens the document's 3D window with the ribbon's Refresh, as a user would.
        /// </summary>
        public static DiagramSynchronizer Show(Document document)
        {
            App.ActiveWindow.Activate();
            Ribbon.RefreshButton.PerformClick();
            return VisioSession.DocumentInfos[document];
        }
    }
}
