/*
 * Lays out the page boxes of a synchronized diagram in a row along the Z axis, one after another
 * with a gap and centred on zero, and either moves them at once or animates the move. Arrange
 * measures each page's box and computes target positions and per-step vectors, kept in lists
 * indexed like the shape list. It then either assigns the targets while the synchronizer is
 * suspended, or starts a Windows Forms timer whose ticks in OnLayoutTimerTick interpolate the
 * positions. LayoutComplete is raised when a move finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Interop.Visio;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa;
using System.Windows.Forms;
using SlimDX;
using System.Linq;
namespace Licensing {
    /// <summary>
    /// Layout manager class.
    /// </summary>
    internal sealed class LayoutAnimator : IAnimation {
        
        /// <summary>
        /// The total number of layout steps constant.
        /// </summary>
        private const float TotalSteps = 100f;
        
        /// <summary>
        /// The layout step increment constant
        /// </summary>
        private const int StepIncrement = 25;
        
        /// <summary>
        /// The size of space between shapes.
        /// </summary>
        public float Gap;
        
        /// <summary>
        /// The layout step.
        /// </summary>
        private int currentStep;
        
        /// <summary>
        /// The layout timer.
        /// </summary>
        private System.Windows.Forms.Timer layoutTimer;
        
        /// <summary>
        /// The diagram synchronizer.
        /// </summary>
        private DiagramSynchronizer synchronizer;
        
        /// <summary>
        /// The per-step movement vectors.
        /// </summary>
        private System.Collections.Generic.List<Vector3> stepVectors = new System.Collections.Generic.List<Vector3>();
        
        /// <summary>
        /// Target position of each shape, at the same index as in shapes. Every target has X and Y
        /// set to zero.
        /// </summary>
        private System.Collections.Generic.List<Vector3> targetLocations = new System.Collections.Generic.List<Vector3>();
        
        /// <summary>
        /// Position of each shape when Arrange ran. Each tick adds a multiple of the step vector to
        /// this value rather than to the current position, so every tick's position depends only on
        /// the step number.
        /// </summary>
        private System.Collections.Generic.List<Vector3> startLocations = new System.Collections.Generic.List<Vector3>();
        
        /// <summary>
        /// The visual 3D object List.
        /// </summary>
        private System.Collections.Generic.List<LayoutShape> shapes = new System.Collections.Generic.List<LayoutShape>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutAnimator"/> class.
        /// </summary>
        /// <param name="size">The size of space between shapes.</param>
        public LayoutAnimator(float size) {
            // A non-zero size is reduced by 3.5 to give the gap, while a size of zero gives no
            // gap.
            if (!(System.Math.Abs(size - 0f) < float.Epsilon)) {
                Gap = (size - 3.5f);
            }
            else {
                Gap = 0f;
            }
            // Ticks arrive every 40 ms. With steps of 25 out of 100, one animation takes four
            // ticks, about 160 ms.
            layoutTimer = new System.Windows.Forms.Timer {
                Interval = 40, Enabled = false};
            layoutTimer.Tick += new System.EventHandler(OnLayoutTimerTick);
        }

        /// <summary>
        /// Creates the layout.
        /// </summary>
        /// <param name="diagramSynchronizer">The diagram synchronizer.</param>
        /// <param name="smooth">if set to <c>true</c> use smooth layout.</param>
        public void Arrange(DiagramSynchronizer diagramSynchronizer, bool smooth = false) {
            synchronizer = diagramSynchronizer;
            // The shape list and the three per-shape vector lists are emptied so that they match
            // only the boxes found on this call.
            this.shapes.Clear();
            this.targetLocations.Clear();
            this.startLocations.Clear();
            this.stepVectors.Clear();
            // Resets the counter so that a new smooth run starts at the first quarter.
            currentStep = StepIncrement;
            this.shapes = new System.Collections.Generic.List<LayoutShape>();
            System.Collections.Generic.List<float> spans = new System.Collections.Generic.List<float>();
            float totalLength = 0f;
            System.Collections.IEnumerator pageEnumerator = diagramSynchronizer.Document.Pages.GetEnumerator();
            try {
                while (pageEnumerator.MoveNext()) {
                    Microsoft.Office.Interop.Visio.Page page = ((Microsoft.Office.Interop.Visio.Page)(pageEnumerator.Current));
                    string pageId = VisioExtensions.GetPageId(page);
                    ValviVan.GaltaRa.Geometric.Box visualDescriptionObject = diagramSynchronizer.Scene[pageId] as ValviVan.GaltaRa.Geometric.Box;
                    // Pages without a Box in the scene are skipped and get no entry in any list,
                    // so list indices count found boxes, not pages.
                    if ((visualDescriptionObject == null)) {
                        continue;
                    }
                    this.shapes.Add(visualDescriptionObject);
                    // The bounding box leaves out shapes whose Tag equals one table string.
                    SlimDX.BoundingBox bounds = visualDescriptionObject.GetBoundingBox((LayoutShape shape) => shape.Tag != StringTable.GetString2(3936), true);
                    visualDescriptionObject.IsDirty = true;
                    // float.MinValue makes the Max below fall back to the box's own maximum Z when
                    // the Synchronize module is off.
                    float linkedMaxZ = float.MinValue;
                    if (LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize)) {
                        linkedMaxZ = synchronizer.Scene.NetVisioModels.GetMaxLinkedZ(pageId);
                    }
                    // The span is the room a page takes along Z, plus Gap. It runs from the larger
                    // of the far edge and the linked maximum back to the box's minimum Z when
                    // pages are shown, or otherwise to its centre Z plus half its depth.
                    float span = System.Math.Max(bounds.Maximum.Z, linkedMaxZ) + Gap - (RegistrySettings.ShowPages ? bounds.Minimum.Z : visualDescriptionObject.AbsoluteLocation.Z + (visualDescriptionObject.Size.Z / 2f));
                    spans.Add(span);
                    totalLength = (totalLength + span);
                }
            }
            finally {
                System.IDisposable disposable = (pageEnumerator as System.IDisposable);
                if ((disposable != null)) {
                    disposable.Dispose();
                }
            }
            if ((this.shapes.Count == 0)) {
                return;
            }
            // Only the gaps between pages count, so the trailing Gap is removed, and centring
            // places the first page at minus half the length. Example: spans of 10 and 6 with Gap
            // 2 give a length of 14 and targets at Z -7 and 3.
            totalLength = (totalLength - Gap);
            float offset = (-totalLength / 2);
            this.startLocations.Add(this.shapes[0].Location);
            Vector3 target = new SlimDX.Vector3(0f, 0f, offset);
            this.targetLocations.Add(target);
            // Each step vector is a hundredth of the distance to the target, so 100 times the
            // vector lands exactly on the target.
            Vector3 step = ((target - this.shapes[0].Location) / TotalSteps);
            this.stepVectors.Add(step);
            for (int i = 1; (i < this.shapes.Count); i++) {
                this.startLocations.Add(this.shapes[i].Location);
                // Each later target sits beyond the previous one by the span of the preceding
                // page.
                target = (this.targetLocations[(i - 1)] + new SlimDX.Vector3(0f, 0f, spans[(i - 1)]));
                this.targetLocations.Add(target);
                step = ((target - this.shapes[i].Location) / TotalSteps);
                this.stepVectors.Add(step);
            }
            // If every shape is already at its target, the method returns without moving anything
            // or raising LayoutComplete.
            if ((System.Math.Abs(this.stepVectors.Sum((vector) => vector.LengthSquared()) - 0f) < float.Epsilon)) {
                return;
            }
            if (smooth) {
                layoutTimer.Start();
            }
            else {
                // Updates are suspended while all shapes move, then the anchor is applied once and
                // the suspension is released. The two AdjustSuspendCount calls must stay paired.
                synchronizer.AdjustSuspendCount(true);
                for (int i = 0; (i < this.shapes.Count); i++) {
                    this.shapes[i].Location = this.targetLocations[i];
                }
                synchronizer.ApplyAnchorDevice();
                synchronizer.AdjustSuspendCount(false);
                if ((LayoutComplete != null)) {
                    LayoutComplete();
                }
            }
        }

        public event Bravoro.LayoutManagers.LayoutCompleteDelegate LayoutComplete;
        
        /// <summary>
        /// Creates the layout step.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnLayoutTimerTick(object sender, System.EventArgs e) {
            for (int i = 0; (i < this.shapes.Count); i++) {
                // At steps 25, 50, 75 and 100, each shape sits a quarter, a half, three quarters
                // and all of the way from its start to its target.
                this.shapes[i].Location = (this.startLocations[i] + (this.stepVectors[i] * currentStep));
            }
            currentStep = (currentStep + StepIncrement);
            // After the step-100 tick the counter reaches 125. The timer then stops, the counter
            // resets to 25 for the next run, and LayoutComplete fires.
            if ((currentStep > TotalSteps)) {
                layoutTimer.Stop();
                currentStep = StepIncrement;
                if ((LayoutComplete != null)) {
                    LayoutComplete();
                }
            }
            // Every tick reapplies the anchor and refreshes the windows, including the last tick,
            // which does so after LayoutComplete has been raised.
            synchronizer.ApplyAnchorDevice();
            synchronizer.RefreshWindows();
        }
    }
}
