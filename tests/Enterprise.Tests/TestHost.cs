using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Geometry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>
    /// Helpers shared by the tests: the engine's host control in a form, and the window messages
    /// a user's mouse would send it.
    /// </summary>
    internal static class TestHost
    {
        public static RenderOptions NewControl(int width = 400, int height = 300)
        {
            var form = new Form { ClientSize = new Size(width, height), ShowInTaskbar = false };
            var control = new RenderOptions { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            form.CreateControl();
            control.CreateControl();
            return control;
        }

        public static void Mouse(Control control, string handler, MouseButtons button, int x, int y, int delta = 0)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Does what a user would do in the next form of type T that opens, once it is shown.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Application.AddMessageFilter(new ShownFilter<T>(act));
        }

        /// <summary>
        /// Looks at each message that a loop takes, the load's own DoEvents included, for the form.
        /// </summary>
        private sealed class ShownFilter<T> : IMessageFilter where T : Form
        {
            private readonly Action<T> _act;
            private bool _found;

            public ShownFilter(Action<T> act)
            {
                _act = act;
            }

            public bool PreFilterMessage(ref Message m)
            {
                T form = _found ? null : Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    _found = true;
                    form.BeginInvoke(new Action(() => { Application.RemoveMessageFilter(this); _act(form); }));
                }
                return false;
            }
        }

        /// <summary>
        /// Closes the next message box that opens and hands back its text.
        /// </summary>
        public static Func<string> WhenMessageShown()
        {
            string text = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box == null)
                    return;
                timer.Stop();
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                box.BeginInvoke(new Action(box.Close));
            };
            timer.Start();
            return () => text;
        }

        /// <summary>
        /// Lets the timers of animations run for a while, as the host's message loop would.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Does what a user would do in a common dialog (under Mono its own form) once it is shown.
        /// </summary>
        public static void WhenDialogShown(CommonDialog dialog, Action<Form> act)
        {
            var form = (Form)typeof(CommonDialog).GetField("form", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                if (!form.Visible)
                    return;
                timer.Stop();
                form.BeginInvoke(act, form);
            };
            timer.Start();
        }

        /// <summary>
        /// Types the path into the file dialog and presses its Open or Save button.
        /// </summary>
        public static void WhenFileDialogShown(FileDialog dialog, string path)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // Mono's dialog opens in the folder it last used, and stops at a message if that is gone.
            dialog.InitialDirectory = Path.GetDirectoryName(path);
            WhenDialogShown(dialog, form =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
            });
        }

        public static string TempDirectory()
        {
            string path = Path.Combine(Path.GetTempPath(), "enterprise-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A mesh file in the X text form: a tetrahedron with a base of 2 by 2 at z 0 and its top at z 3.
        /// </summary>
        public static void WriteMesh(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "xof 0303txt 0032\nMesh {\n4;\n-1;-1;0;,\n1;-1;0;,\n0;1;0;,\n0;0;3;;\n4;\n3;0,1,2;,\n3;0,1,3;,\n3;1,2,3;,\n3;2,0,3;;\n}\n");
        }
    }
}
