/*
 * Lines up the Box scene objects, one per document page, in a single row along X. The row is
 * centred on the origin and shifted on Z by half the deepest content extent. Arrange measures each
 * box and the content around it, then computes a target location and a per-item step of one
 * hundredth of the move. It then either moves everything at once or starts a 40 ms timer.
 * OnTimerTick walks each item from its stored start toward its target in 25-point increments and
 * raises LayoutComplete when the move finishes.
 */
using SlimDX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
	internal sealed class LayoutArranger : IAnimation
	{
		private const float TotalProgress = 100f;

		private const int ProgressStep = 25;

		public float Spacing;

		private List<Vector3> steps = new List<Vector3>();

		private List<Vector3> targets = new List<Vector3>();

		private List<Vector3> starts = new List<Vector3>();

		private int progress;

		private System.Windows.Forms.Timer timer;

		private DiagramSynchronizer synchronizer;

		private List<LayoutItem> items = new List<LayoutItem>();

		public event Bravoro.LayoutManagers.LayoutCompleteDelegate LayoutComplete;

		public LayoutArranger(float spacing)
		{
			// A spacing of exactly zero stays zero, and any other value is reduced by 3.5, so 10
			// becomes 6.5 and 2 becomes -1.5, which makes neighbours overlap.
			this.Spacing = ((Math.Abs(spacing - 0f) < float.Epsilon) ? 0f : (spacing - 3.5f));
			this.timer = new System.Windows.Forms.Timer
			{
				Interval = 40,
				Enabled = false
			};
			this.timer.Tick += this.OnTimerTick;
		}

		public void Arrange(DiagramSynchronizer synchronizer, bool animate = false)
		{
			this.synchronizer = synchronizer;
			// All per-run lists and the progress counter are reset, so entries from an earlier
			// Arrange do not mix with this one.
			this.items.Clear();
			this.targets.Clear();
			this.starts.Clear();
			this.steps.Clear();
			this.progress = ProgressStep;
			this.items = new List<LayoutItem>();
			List<float> widths = new List<float>();
			List<float> leftExtents = new List<float>();
			List<float> rightExtents = new List<float>();
			float totalWidth = 0f;
			float maxDepth = 0f;
			foreach (Microsoft.Office.Interop.Visio.Page page in synchronizer.Document.Pages)
			{
				string pageId = VisioExtensions.GetPageId(page);
				ValviVan.GaltaRa.Geometric.Box box = synchronizer.Scene[pageId] as ValviVan.GaltaRa.Geometric.Box;
				if (box != null)
				{
					this.items.Add(box);
					// Children whose Tag equals one string-table entry are left out of the
					// bounding box. An extent is how far the rest reaches past the box's
					// half-width on that side: location X 10, width 4 and minimum X 5 give a left
					// extent of 3.
					SlimDX.BoundingBox boundingBox = box.GetBoundingBox(item => item.Tag != StringTable.GetString2(3936), true);
					widths.Add(box.Size.X);
					box.IsDirty = true;
					float leftExtent = box.AbsoluteLocation.X - boundingBox.Minimum.X - box.Size.X / 2f;
					leftExtents.Add(leftExtent);
					float rightExtent = boundingBox.Maximum.X - box.AbsoluteLocation.X - box.Size.X / 2f;
					rightExtents.Add(rightExtent);
					// Each item adds its full footprint plus one spacing, and the surplus spacing
					// after the last item is taken off after the loop.
					totalWidth += leftExtent + box.Size.X + rightExtent + this.Spacing;
					maxDepth = Math.Max(maxDepth, boundingBox.Maximum.Z - boundingBox.Minimum.Z);
				}
			}
			if (this.items.Count == 0)
			{
				return;
			}
			totalWidth -= this.Spacing;
			this.starts.Add(this.items[0].Location);
			// This centres the row on the origin. With widths 4 and 6, no extents and spacing 0,
			// the total is 10 and the first centre is -3. The second centre is then -3+2+3=2, so
			// the row spans -5 to 5. The first item's left extent moves its centre right.
			float startX = (widths[0] - totalWidth) / 2f + leftExtents[0];
			SlimDX.Vector3 target = new SlimDX.Vector3(startX, 0f, -maxDepth / 2f);
			this.targets.Add(target);
			// The step is one hundredth of the move, so start plus step times progress lands
			// exactly on the target when progress reaches 100.
			SlimDX.Vector3 step = (target - this.items[0].Location) / TotalProgress;
			this.steps.Add(step);
			for (int i = 1; i < this.items.Count; i++)
			{
				this.starts.Add(this.items[i].Location);
				// Consecutive centres are separated by both half-widths, the previous right
				// extent, this left extent and the spacing. Widths 4 and 6, extents 1 and 2 and
				// spacing 0.5 give 2+1+0.5+2+3=8.5.
				target = this.targets[i - 1] + new SlimDX.Vector3(widths[i - 1] / 2f + rightExtents[i - 1] + this.Spacing + leftExtents[i] + widths[i] / 2f, 0f, 0f);
				this.targets.Add(target);
				step = (target - this.items[i].Location) / TotalProgress;
				this.steps.Add(step);
			}
			// When no item needs to move, nothing is moved or animated and LayoutComplete is not
			// raised.
			if (Math.Abs(this.steps.Sum(v => v.LengthSquared()) - 0f) < float.Epsilon)
			{
				return;
			}
			if (animate)
			{
				this.timer.Start();
				return;
			}
			synchronizer.AdjustSuspendCount(true);
			for (int j = 0; j < this.items.Count; j++)
			{
				this.items[j].Location = this.targets[j];
			}
			this.synchronizer.ApplyAnchorDevice();
			synchronizer.AdjustSuspendCount(false);
			if (this.LayoutComplete != null)
			{
				this.LayoutComplete();
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				// Progress takes the values 25, 50, 75 and 100, so the fourth tick puts every item
				// exactly on its target. The counter then passes 100, which stops the timer and
				// resets it for the next run.
				this.items[i].Location = this.starts[i] + this.steps[i] * this.progress;
			}
			this.progress += ProgressStep;
			if (this.progress > TotalProgress)
			{
				this.timer.Stop();
				this.progress = ProgressStep;
				if (this.LayoutComplete != null)
				{
					this.LayoutComplete();
				}
			}
			// Anchors and windows are refreshed on every tick, including the last one after
			// LayoutComplete has fired.
			this.synchronizer.ApplyAnchorDevice();
			this.synchronizer.RefreshWindows();
		}
	}
}
