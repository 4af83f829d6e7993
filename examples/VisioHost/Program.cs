using System;
using Bravoro;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Tools;
using Forms = System.Windows.Forms;

namespace VisioHost
{
    /// <summary>
    /// The host's part and no more: it makes the stand-in Visio application visible, loads the
    /// add-in as Visio does (its start, then its ribbon), opens a document given on the command
    /// line (or a new one) and keeps the program running while a window of the add-in is open.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var application = new Application { Visible = true };
            var addIn = new ThisAddIn(application, new RuntimeFactory());
            addIn.OnStartup();
            foreach (var ribbon in addIn.CreateRibbonObjects())
                ribbon.PerformLoad();
            Console.WriteLine("The add-in has started.");

            Document document = application.Documents.Open(args.Length > 0 ? args[0] : "Drawing1.vsdx");
            application.RaiseNoEventsPending();
            Console.WriteLine("Opened " + document.Name + "; windows of the add-in: " + Forms.Application.OpenForms.Count);

            if (Forms.Application.OpenForms.Count > 0)
                Forms.Application.Run(Forms.Application.OpenForms[0]);
            document.Close();
            addIn.OnShutdown();
        }
    }
}
