using System;
using System.Windows.Forms;
using App.EmbeddedAssemblies;

namespace Viewer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Registered before any form is built so that types in embedded assemblies resolve
            // when Form1 loads.
            EmbeddedAssemblyLoader.RegisterResourceResolver();
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
