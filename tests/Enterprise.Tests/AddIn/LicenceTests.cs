using Licensing;
using Xunit;

namespace Enterprise.Tests.AddIn
{
    public class LicenceTests
    {
        /// <summary>
        /// Reads the key through a new store that loads it again, so the assertions see what was
        /// saved, not what the manager holds.
        /// </summary>
        private static string StoredKey()
        {
            var store = new LicenseStore { Identifier = StringTable.GetString2(19488), LicenseKind = LicenseKinds.Standard };
            store.Load();
            return store.LicenseKey;
        }

        [Fact]
        public void WithNoLicenceTheTrialKeyIsStoredAndCancelLeavesTheAddInInactive()
        {
            Assert.NotNull(AddInHost.AddIn);
            // Set true first, so the false asserted after CheckLicense can only come from the
            // check itself.
            LicenseManager2.IsActivated = true;
            TestHost.WhenShown<LicenseDialog>(dialog => dialog.CancelChoiceButton.PerformClick());

            LicenseManager2.CheckLicense();

            Assert.False(LicenseManager2.IsActivated);
            Assert.Equal(StringTable.GetString2(19858), StoredKey());
        }

        [Fact]
        public void AKeyThatIsNotValidIsRefusedAndNotSavedAndTheTrialIsRefusedToo()
        {
            Assert.NotNull(AddInHost.AddIn);
            // Emptied first, so any module turned on afterwards would have to come from the
            // refused key or trial.
            LicenseManager2.ModuleStates.Clear();
            bool stillOpen = false;
            System.Func<string> refusedKey = null, refusedTrial = null;
            TestHost.WhenShown<LicenseDialog>(dialog =>
            {
                dialog.KeyBox.Text = "AAAAA-BBBBB-CCCCC";
                // Each message hook is armed before its click, because the message is shown during
                // the click.
                refusedKey = TestHost.WhenMessageShown();
                dialog.RegisterButton.PerformClick();
                stillOpen = dialog.Visible;
                refusedTrial = TestHost.WhenMessageShown();
                dialog.ContinueButton.PerformClick();
            });

            LicenseManager2.CheckLicense();

            Assert.True(stillOpen);
            Assert.Equal(UiResources.InvalidLicense, refusedKey());
            Assert.Equal(UiResources.InvalidLicense, refusedTrial());
            Assert.False(LicenseManager2.IsActivated);
            Assert.DoesNotContain(true, LicenseManager2.ModuleStates.Values);
            Assert.Equal(StringTable.GetString2(19858), StoredKey());
        }
    }
}
