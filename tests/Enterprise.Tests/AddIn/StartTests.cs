using System.Linq;
using Bravoro;
using Licensing;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace Enterprise.Tests.AddIn
{
    public class StartTests
    {
        [Fact]
        public void TheRibbonLoadsWithTheStoredSettingsAndTheLicencedModules()
        {
            Application app = AddInHost.App;
            Assert.Same(app, VisioSession.VisioApplication);
            Assert.NotNull(VisioSession.ShapeCache);
            // Saved before PerformLoad so the ribbon reads them; a spacing of 8 selects gallery
            // index 2, and viscosity 1 shows auto rotate as checked.
            RegistrySettings.DrawLabels = true;
            RegistrySettings.GlassWalls = false;
            RegistrySettings.TraceLinks = true;
            RegistrySettings.LayoutKind = 1;
            RegistrySettings.LayoutSpacing = 8;
            RegistrySettings.ArcBallViscosity = 1f;
            RegistrySettings.SaveAll();
            // Only Trace Links is licensed, so its group shows and the walls and model groups stay
            // hidden.
            AddInHost.Activate(FeatureFlags.TraceLinks);

            Ribbon ribbon = AddInHost.Ribbon;
            ribbon.PerformLoad();

            Assert.Same(ribbon, VisioSession.Ribbon);
            Assert.True(ribbon.DisplayLabelsButton.Checked);
            Assert.False(ribbon.GlassWallsButton.Checked);
            Assert.True(ribbon.AutoRotateButton.Checked);
            Assert.Equal(1, ribbon.StackLayoutGallery.SelectedItemIndex);
            Assert.Equal(2, ribbon.CloudSpacingGallery.SelectedItemIndex);
            Assert.True(ribbon.TraceLinksGroup.Visible);
            Assert.False(ribbon.WallsGroup.Visible);
            Assert.False(ribbon.ModelGroup.Visible);
            // With no document open the document controls are off; Hide Unselected follows Trace Links.
            Assert.False(ribbon.RefreshButton.Enabled);
            Assert.False(ribbon.HideUnselectedButton.Enabled);
        }

        [Fact]
        public void OpenedDocumentsAreFollowedAndTheRibbonsDocumentControlsWithThem()
        {
            Application app = AddInHost.App;
            AddInHost.Activate();
            RegistrySettings.OpenWithDocument = false;
            RegistrySettings.SaveAll();
            Document first = app.Documents.Open("first.vsdx");
            Document second = app.Documents.Open("second.vsdx");
            Assert.True(VisioSession.DocumentInfos.ContainsKey(first));
            Assert.Same(second, VisioSession.DocumentInfos[second].Document);
            Assert.True(AddInHost.Ribbon.RefreshButton.Enabled);

            // Closing one of two documents keeps Refresh enabled; only the last close empties the
            // map and disables it.
            first.Close();
            Assert.False(VisioSession.DocumentInfos.ContainsKey(first));
            Assert.True(AddInHost.Ribbon.RefreshButton.Enabled);
            second.Close();
            Assert.Empty(VisioSession.DocumentInfos);
            Assert.False(AddInHost.Ribbon.RefreshButton.Enabled);
        }
    }
}
