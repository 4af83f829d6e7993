/*
 * Keeps the add-in's licence state in static fields and maps licence bits to feature modules.
 * CheckLicense loads a LicenseStore and replaces its key with fixed string-table entries when
 * needed. For trial or time-limited licences it shows LicenseDialog, then passes the store to
 * ApplyLicense, which sets the activation and trial fields and fills ModuleStates. ActivateLicense
 * saves a validated key and runs CheckLicense again.
 */
using Microsoft.Office.Interop.Visio;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Licensing
{
	internal static class LicenseManager2
	{
		internal const string LicenseBlobOne = "LICENSE_BLOB_ONE_PLACEHOLDER";

		internal const string LicenseBlobTwo = "LICENSE_BLOB_TWO_PLACEHOLDER";

		internal const string LicenseBlobThree = "LICENSE_BLOB_THREE_PLACEHOLDER";

		internal static SortedDictionary<FeatureFlags, bool> ModuleStates = new SortedDictionary<FeatureFlags, bool>();

		internal static bool IsRegistrationPending = false;

		internal static bool IsActivated;

		internal static bool IsTrial;

		internal static int GraceDays = 14;

		internal static int TrialDaysLeft;

		internal static string ActivationCode = "";

		internal static bool IsModuleEnabled(FeatureFlags feature)
		{
			bool result;
			// A feature with no entry leaves result at false, so features stay disabled until
			// ApplyLicense has stored them.
			LicenseManager2.ModuleStates.TryGetValue(feature, out result);
			return result;
		}

		internal static bool ActivateLicense(string licenseKey)
		{
			LicenseStore store = new LicenseStore();
			store.Identifier = StringTable.GetString2(19488);
			store.LicenseKind = LicenseKinds.Standard;
			store.LicenseKey = licenseKey;
			// A non-zero Status means the key was rejected: nothing is saved and no licence state
			// changes.
			if (store.Status != 0)
			{
				DialogResult result = System.Windows.Forms.MessageBox.Show(UiResources.InvalidLicense, UiResources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			store.Save();
			LicenseManager2.CheckLicense();
			return true;
		}

		internal static void CheckLicense()
		{
			// While Visio is not visible, licence checks are skipped and the add-in is marked
			// inactive.
			if (!VisioSession.VisioApplication.Visible)
			{
				LicenseManager2.IsActivated = false;
				return;
			}
			LicenseStore store = new LicenseStore();
			store.Identifier = StringTable.GetString2(19488);
			store.LicenseKind = LicenseKinds.Standard;
			// If nothing could be loaded, or a trial store holds any other key, one fixed
			// string-table key is written back.
			if (!store.Load() || (store.IsTrialLicense() && store.LicenseKey != StringTable.GetString2(19858)))
			{
				store.LicenseKey = StringTable.GetString2(19858);
				store.Save();
			}
			// A pending registration whose ActivationCode differs from this machine's id
			// overwrites the key with a second fixed entry.
			if (LicenseManager2.IsRegistrationPending && store.GetMachineId() != LicenseManager2.ActivationCode)
			{
				store.LicenseKey = StringTable.GetString2(20036);
				store.Save();
			}
			// The store is reloaded so the checks below see any key just saved.
			store.Load();
			if (store.IsTimeLimited || store.IsTrialLicense())
			{
				LicenseDialog dialog = new LicenseDialog();
				dialog.ShowDialog();
				// Cancel returns with IsActivated false and before VisioSession.Initialized can be
				// set. Register reloads the store before applying it, and Continue applies it as
				// it is.
				switch (dialog.Choice)
				{
				case LicenseChoice.Cancel:
					LicenseManager2.IsActivated = false;
					return;
				case LicenseChoice.Register:
				{
					DialogResult result = System.Windows.Forms.MessageBox.Show(UiResources.ThanksForRegister + UiResources.ApplicationName + Environment.NewLine + UiResources.PleaseRestartVisio, UiResources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					store.Load();
					LicenseManager2.ApplyLicense(store);
					break;
				}
				case LicenseChoice.Continue:
					LicenseManager2.ApplyLicense(store);
					break;
				}
			}
			else
			{
				LicenseManager2.ApplyLicense(store);
			}
			// Initialized depends only on expiry, not on whether ApplyLicense accepted the status.
			if (!store.IsExpired)
			{
				VisioSession.Initialized = true;
			}
		}

		private static void ApplyLicense(LicenseStore store)
		{
			// An invalid status leaves every activation field and ModuleStates entry as it was.
			if (store.Status != 0)
			{
				DialogResult result = System.Windows.Forms.MessageBox.Show(UiResources.InvalidLicense, UiResources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			LicenseManager2.IsActivated = true;
			if (store.IsTrialLicense() || store.IsTimeLimited)
			{
				LicenseManager2.IsTrial = true;
				// Time-limited licences count whole days to ExpiryDate, dropping any partial day.
				// Otherwise the count includes the current use: a limit of 30 with 28 used gives
				// 3.
				LicenseManager2.TrialDaysLeft = (store.IsTimeLimited ? (store.ExpiryDate - DateTime.Now).Days : (store.ExpiryLimit - store.UsedExpiry + 1));
			}
			// Each module takes one bit, from LicenseFeature on bit 1 through ModuleSix on bit 6.
			// Entries are overwritten, never removed.
			LicenseManager2.ModuleStates[FeatureFlags.LicenseFeature] = store.IsBitSet(1);
			LicenseManager2.ModuleStates[FeatureFlags.ApplyAngles] = store.IsBitSet(2);
			LicenseManager2.ModuleStates[FeatureFlags.Synchronize] = store.IsBitSet(3);
			LicenseManager2.ModuleStates[FeatureFlags.ModuleFour] = store.IsBitSet(4);
			LicenseManager2.ModuleStates[FeatureFlags.ModuleFive] = store.IsBitSet(5);
			LicenseManager2.ModuleStates[FeatureFlags.ModuleSix] = store.IsBitSet(6);
		}

		internal static string GetLicenseSummary()
		{
			string text = "";
			// SortedDictionary yields keys in FeatureFlags order, so names appear in that fixed
			// order. ModuleFour and ModuleFive are skipped through the default branch, and every
			// name, including the last, is followed by the same separator entry.
			foreach (KeyValuePair<FeatureFlags, bool> current in LicenseManager2.ModuleStates)
			{
				if (current.Value)
				{
					string name = "";
					switch (current.Key)
					{
					case FeatureFlags.LicenseFeature:
						name = StringTable.GetString2(20246);
						break;
					case FeatureFlags.ApplyAngles:
						name = StringTable.GetString2(8788);
						break;
					case FeatureFlags.Synchronize:
						name = StringTable.GetString2(20257);
						break;
					case FeatureFlags.ModuleSix:
						name = StringTable.GetString2(20268);
						break;
					default:
						continue;
					}
					text = text + name + StringTable.GetString2(20295);
				}
			}
			return text;
		}
	}
}
