// Plain stand-in for the host: the Office ribbon of the VSTO runtime (Microsoft.Office.Tools.Ribbon, and
// Microsoft.Office.Core.RibbonControlSize). Nothing is shown. The controls hold the properties the add-in
// sets and reads, and raise their events when the host (an example program, a test) acts for the user:
//   var ribbon = new Bravoro.Ribbon();     // RibbonBase's Factory creates the controls
//   ribbon.PerformLoad();                  // raises Load
//   button.PerformClick();                 // raises Click (sender: the control); a toggle button, a check
//                                          // box or a toggle-type split button flips Checked first
//   gallery.PerformClick(2);               // selects item 2, then raises Click
//   group.PerformDialogLauncherClick();    // raises DialogLauncherClick

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}

namespace Microsoft.Office.Tools.Ribbon
{
    using Microsoft.Office.Core;

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs { }

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public enum RibbonButtonType { Button, ToggleButton }

    public abstract class RibbonBase : Component
    {
        /// <summary>Uses a new RibbonFactory.</summary>
        protected RibbonBase() : this(new RibbonFactory()) { }

        protected RibbonBase(RibbonFactory factory) { Factory = factory; }

        public RibbonFactory Factory { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        /// <summary>Host: raises Load.</summary>
        public void PerformLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();
        public RibbonCheckBox CreateRibbonCheckBox() => new RibbonCheckBox();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
        public RibbonGallery CreateRibbonGallery() => new RibbonGallery();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
        public RibbonDialogLauncher CreateRibbonDialogLauncher() => new RibbonDialogLauncher();
    }

    /// <summary>What every ribbon part has: a name and a free tag.</summary>
    public abstract class RibbonComponent
    {
        public string Name { get; set; }
        public object Tag { get; set; }
    }

    public sealed class RibbonTab : RibbonComponent
    {
        internal RibbonTab() { }

        public string Label { get; set; }
        public bool Visible { get; set; } = true;
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public sealed class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup() { }

        public string Label { get; set; }
        public bool Visible { get; set; } = true;
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public RibbonDialogLauncher DialogLauncher { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }

        public event RibbonControlEventHandler DialogLauncherClick;

        /// <summary>Host: raises DialogLauncherClick (sender: the group).</summary>
        public void PerformDialogLauncherClick() => DialogLauncherClick?.Invoke(this, new RibbonControlEventArgs(null));
    }

    /// <summary>A control in a group or a menu; each kind uses the properties that suit it.</summary>
    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string Label { get; set; }
        public string Description { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public string OfficeImageId { get; set; }
        public RibbonControlSize ControlSize { get; set; }

        public event RibbonControlEventHandler Click;

        /// <summary>Host: raises Click (sender: this control).</summary>
        public virtual void PerformClick() => Click?.Invoke(this, new RibbonControlEventArgs(this));
    }

    public sealed class RibbonButton : RibbonControl
    {
        internal RibbonButton() { }
    }

    public sealed class RibbonToggleButton : RibbonControl
    {
        internal RibbonToggleButton() { }

        public bool Checked { get; set; }

        /// <summary>Flips Checked, then raises Click.</summary>
        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public sealed class RibbonCheckBox : RibbonControl
    {
        internal RibbonCheckBox() { }

        public bool Checked { get; set; }

        /// <summary>Flips Checked, then raises Click.</summary>
        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public sealed class RibbonSplitButton : RibbonControl
    {
        internal RibbonSplitButton() { }

        public RibbonButtonType ButtonType { get; set; }
        public bool Checked { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();

        /// <summary>Flips Checked when ButtonType is ToggleButton, then raises Click.</summary>
        public override void PerformClick()
        {
            if (ButtonType == RibbonButtonType.ToggleButton)
                Checked = !Checked;
            base.PerformClick();
        }
    }

    public sealed class RibbonSeparator : RibbonControl
    {
        internal RibbonSeparator() { }
    }

    public sealed class RibbonMenu : RibbonControl
    {
        internal RibbonMenu() { }

        public bool Dynamic { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public sealed class RibbonGallery : RibbonControl
    {
        internal RibbonGallery() { }

        public IList<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();
        public int SelectedItemIndex { get; set; }

        /// <summary>The item at SelectedItemIndex, or null when that is out of range.</summary>
        public RibbonDropDownItem SelectedItem => SelectedItemIndex >= 0 && SelectedItemIndex < Items.Count ? Items[SelectedItemIndex] : null;

        public Size ItemImageSize { get; set; }
        public int RowCount { get; set; }
        public bool ShowItemSelection { get; set; }

        /// <summary>Host: selects the item at that index, then raises Click.</summary>
        public void PerformClick(int itemIndex)
        {
            SelectedItemIndex = itemIndex;
            PerformClick();
        }
    }

    public sealed class RibbonDropDownItem : RibbonComponent
    {
        internal RibbonDropDownItem() { }

        public string Label { get; set; }
        public Image Image { get; set; }
        public string OfficeImageId { get; set; }
    }

    public sealed class RibbonDialogLauncher : RibbonComponent
    {
        internal RibbonDialogLauncher() { }
    }
}
