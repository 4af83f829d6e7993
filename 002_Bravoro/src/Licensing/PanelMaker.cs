using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using ValviVan.GaltaRa.Geometric;

namespace Licensing
{
    /// <summary>
    /// The plane layout: the pages lie side by side in rows on one plane, as near to a square as
    /// their number allows, centred on the origin, the given spacing apart.
    /// </summary>
    internal sealed class PanelMaker : IAnimation
    {
        private const int StepIncrement = 25;

        public float Spacing;

        private readonly System.Windows.Forms.Timer timer;
        private readonly List<Box> pages = new List<Box>();
        private readonly List<Vector3> starts = new List<Vector3>();
        private readonly List<Vector3> targets = new List<Vector3>();
        private int progress;
        private DiagramSynchronizer synchronizer;

        public event Bravoro.LayoutManagers.LayoutCompleteDelegate LayoutComplete;

        public PanelMaker(float spacing)
        {
            // The same spacing rule as the other layouts: zero stays zero, any other value less 3.5.
            Spacing = Math.Abs(spacing) < float.Epsilon ? 0f : spacing - 3.5f;
            timer = new System.Windows.Forms.Timer { Interval = 40, Enabled = false };
            timer.Tick += OnTimerTick;
        }

        public void Arrange(DiagramSynchronizer synchronizer, bool animate = false)
        {
            // Kept for the timer ticks, which move the same pages later.
            this.synchronizer = synchronizer;
            pages.Clear();
            starts.Clear();
            targets.Clear();
            foreach (Microsoft.Office.Interop.Visio.Page page in synchronizer.Document.Pages)
            {
                Box box = synchronizer.Scene[VisioExtensions.GetPageId(page)] as Box;
                if (box != null)
                    pages.Add(box);
            }
            if (pages.Count == 0)
                return;

            // As near to a square as possible: 5 pages give 3 columns and (5 + 2) / 3 = 2 rows, so
            // the last row is short.
            int columns = (int)Math.Ceiling(Math.Sqrt(pages.Count));
            int rows = (pages.Count + columns - 1) / columns;
            // Every cell is as big as the largest page. Spacing can be negative, which pulls cells
            // closer than that size.
            float cellWidth = pages.Max(p => p.Size.X) + Spacing;
            float cellHeight = pages.Max(p => p.Size.Y) + Spacing;
            for (int i = 0; i < pages.Count; i++)
            {
                starts.Add(pages[i].Location);
                // Centred on the origin: with 3 columns, column 0 sits at -cellWidth and column 2
                // at +cellWidth; row 0 is the top one. Z is kept.
                targets.Add(new Vector3((i % columns - (columns - 1) / 2f) * cellWidth,
                                        ((rows - 1) / 2f - i / columns) * cellHeight,
                                        pages[i].Location.Z));
            }
            // Nothing moves when every page is already at its target, and LayoutComplete is not
            // raised then, as with no pages.
            if (starts.Zip(targets, (start, target) => (target - start).LengthSquared()).Sum() < float.Epsilon)
                return;
            if (animate)
            {
                // Ticks use 25, 50, 75 and 100 percent; the fourth lands exactly on the targets
                // and stops the timer at 125.
                progress = StepIncrement;
                timer.Start();
                return;
            }
            synchronizer.AdjustSuspendCount(true);
            for (int i = 0; i < pages.Count; i++)
                pages[i].Location = targets[i];
            synchronizer.ApplyAnchorDevice();
            synchronizer.AdjustSuspendCount(false);
            if (LayoutComplete != null)
                LayoutComplete();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            for (int i = 0; i < pages.Count; i++)
                pages[i].Location = Vector3.Lerp(starts[i], targets[i], progress / 100f);
            progress += StepIncrement;
            if (progress > 100)
            {
                timer.Stop();
                if (LayoutComplete != null)
                    LayoutComplete();
            }
            synchronizer.ApplyAnchorDevice();
            synchronizer.RefreshWindows();
        }
    }
}
