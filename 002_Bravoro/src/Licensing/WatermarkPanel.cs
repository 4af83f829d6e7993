/*
 * A WinForms control that owns its own LicenseStore and paints one fixed string from StringTable
 * at its top-left corner, using the control's font and the system window-text colour.
 */
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;
using System.ComponentModel;

namespace Licensing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed class WatermarkPanel: Control
    {
        LicenseStore store = new LicenseStore();
        [Browsable(false)]
        public LicenseStore LicenseStore { get { return store; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(StringTable.GetString2(25116), this.Font, System.Drawing.SystemBrushes.WindowText, new System.Drawing.PointF(0, 0));
        }
    }
}
