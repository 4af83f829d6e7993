using System;
using System.Collections.Generic;
using System.IO;
using Licensing;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Tools.Ribbon;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enterprise.Tests")]

namespace Bravoro
{
    /// <summary>
    /// The add-in as its host loads it: the host makes it with its Visio application and its
    /// runtime factory, raises Startup, and asks for the ribbon. At startup the add-in takes the
    /// application, reads the shape list, checks the licence and follows the documents: each
    /// opened document gets its synchronizer, which is dropped when the document closes.
    /// </summary>
    public sealed class ThisAddIn
    {
        public ThisAddIn(Application application, Microsoft.Office.Tools.Factory factory)
        {
            Application = application;
            Globals.AddIn = this;
            Globals.OfficeFactory = factory;
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        public Application Application { get; private set; }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        /// <summary>
        /// What the host calls once the add-in is loaded.
        /// </summary>
        public void OnStartup()
        {
            if (Startup != null)
                Startup(this, EventArgs.Empty);
        }

        public void OnShutdown()
        {
            if (Shutdown != null)
                Shutdown(this, EventArgs.Empty);
        }

        /// <summary>
        /// The ribbons the host shows for the add-in.
        /// </summary>
        public RibbonBase[] CreateRibbonObjects()
        {
            return new RibbonBase[] { Globals.Ribbon.Ribbon };
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            VisioSession.VisioApplication = Application;
            VisioSession.DocumentInfos = new Dictionary<Document, DiagramSynchronizer>();
            VisioSession.WindowInfos = new Dictionary<Window, Visio3DWindow>();
            VisioSession.ShapeCache = Factory.ShapeInfos.FromFile(System.IO.Path.Combine(GaltaRaViewControl.GetDataDirectory(), "ShapeInfos.xml"));
            LicenseManager2.CheckLicense();
            Application.DocumentOpened += OnDocumentOpened;
            Application.DocumentCreated += OnDocumentOpened;
            Application.BeforeDocumentClose += OnDocumentClosing;
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Application.DocumentOpened -= OnDocumentOpened;
            Application.DocumentCreated -= OnDocumentOpened;
            Application.BeforeDocumentClose -= OnDocumentClosing;
        }

        private void OnDocumentOpened(Document document)
        {
            if (!VisioSession.Initialized)
                return;
            var synchronizer = new DiagramSynchronizer(document);
            VisioSession.DocumentInfos[document] = synchronizer;
            synchronizer.Start();
            if (VisioSession.Ribbon != null)
                VisioSession.Ribbon.EnableDocumentControls(true);
        }

        private void OnDocumentClosing(Document document)
        {
            DiagramSynchronizer synchronizer;
            if (VisioSession.DocumentInfos == null || !VisioSession.DocumentInfos.TryGetValue(document, out synchronizer))
                return;
            synchronizer.Disconnect();
            VisioSession.DocumentInfos.Remove(document);
            if (VisioSession.DocumentInfos.Count == 0 && VisioSession.Ribbon != null)
                VisioSession.Ribbon.EnableDocumentControls(false);
        }
    }

    /// <summary>
    /// The add-in's ribbons, made with the runtime's ribbon factory.
    /// </summary>
    internal sealed class RibbonHost
    {
        private readonly RibbonFactory _factory;
        private Ribbon _ribbon;

        public RibbonHost(RibbonFactory factory)
        {
            _factory = factory;
        }

        public Ribbon Ribbon
        {
            get { return _ribbon ?? (_ribbon = new Ribbon(_factory)); }
        }
    }
}
