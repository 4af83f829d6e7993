using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace Licensing
{
    sealed partial class LicenseStore
    {
        internal VerifyOptions verifyOptions;

        /// <summary>
        /// The kind of licence asked for; Load and Save keep the licence text under this name.
        /// </summary>
        internal LicenseKinds LicenseKind = LicenseKinds.Standard;

        /// <summary>
        /// Reads the licence text saved for this product (Identifier) and kind and makes it the
        /// LicenseKey, which resets every cached check. False when none is saved.
        /// </summary>
        internal bool Load()
        {
            string stored = null;
            using (RegistryKey key = OpenLicenseKey(false))
                if (key != null) stored = key.GetValue(LicenseKind.ToString()) as string;
            if (ByteHelper.IsNullOrEmpty(stored))
                return false;
            LicenseKey = stored;
            return true;
        }

        /// <summary>
        /// Saves LicenseKey for this product and kind, where Load finds it.
        /// </summary>
        internal void Save()
        {
            using (RegistryKey key = OpenLicenseKey(true))
                if (key != null) key.SetValue(LicenseKind.ToString(), ProductId ?? string.Empty);
        }

        /// <summary>
        /// Like OpenStateKey, but named after the product rather than the licence text: the classes
        /// root first, then the current user's hive; may return null.
        /// </summary>
        RegistryKey OpenLicenseKey(bool writable)
        {
            var keyName = ByteHelper.ToKeyName(Identifier); RegistryKey key = null;
            try { if (writable) key = Registry.ClassesRoot.CreateSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588)); else key = Registry.ClassesRoot.OpenSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588), false); }
            catch { }

            if (key == null) try { if (writable) key = Registry.CurrentUser.CreateSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588)); else key = Registry.CurrentUser.OpenSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588), false); } catch { }
            return key;
        }

        /// <summary>
        /// A licence that is not registered is a trial.
        /// </summary>
        internal bool IsTrialLicense()
        {
            return !IsRegistered;
        }

        /// <summary>
        /// The same test as the Expired check of Evaluate.
        /// </summary>
        public bool IsExpired
        {
            get { return IsTimeLimited && DateTime.Now > ExpiryDate; }
        }

        /// <summary>
        /// Read by UsageTracker while Evaluate runs, so it does not run the check itself.
        /// </summary>
        internal bool IsClockCheckEnabled
        {
            get { return (Flags & StoreFlags.CheckClock) != 0; }
        }

        private void ClearTimers()
        {
            DisposeFirstTimer();
            DisposeSecondTimer();
        }

        /// <summary>
        /// A text value for a form-encoded request; null is sent as empty.
        /// </summary>
        internal string EscapeValue(string value)
        {
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }

        /// <summary>
        /// The licence data as signed: Flags first (the low 32 bits are the first four bytes, as
        /// GetText expects), then the limits, tier, dates and the variable parts. ApplyPayload reads
        /// the same layout.
        /// </summary>
        internal byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write((long)Flags);
            writer.Write(MajorVersionValue);
            writer.Write(UserLimitValue);
            writer.Write(DeviceLimitValue);
            writer.Write(ProcessorLimitValue);
            writer.Write(EntryLimitValue);
            writer.Write(FeatureLimitValue);
            writer.Write(ExpiryLimitValue);
            writer.Write(TrialLimitValue);
            writer.Write((int)Tier);
            writer.Write(CreatedTime.ToBinary());
            writer.Write(ExpiresOn.ToBinary());
            writer.Write(GraceSpan.Ticks);
            // The component bits carry a one-byte length (see the Hash setter).
            byte[] bits = UsageBits ?? new byte[0];
            writer.Write((byte)bits.Length);
            writer.Write(bits);
            byte[] data = Certificate ?? new byte[0];
            writer.Write(data.Length);
            writer.Write(data);
            writer.Write(Owner ?? string.Empty);
            writer.Write(CachedText ?? string.Empty);
            writer.Write(CachedText2 ?? string.Empty);
            writer.Write(expectedAssemblyName == null ? string.Empty : expectedAssemblyName.FullName);
            writer.Write((int)verifyOptions);
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// Takes over the licence data of a verified token (SecurityHelper.VerifySignedToken).
        /// </summary>
        internal void ApplyPayload(byte[] payload)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
            Flags = (StoreFlags)reader.ReadInt64();
            MajorVersionValue = reader.ReadInt16();
            UserLimitValue = reader.ReadInt16();
            DeviceLimitValue = reader.ReadInt16();
            ProcessorLimitValue = reader.ReadInt16();
            EntryLimitValue = reader.ReadInt16();
            FeatureLimitValue = reader.ReadInt16();
            ExpiryLimitValue = reader.ReadInt16();
            TrialLimitValue = reader.ReadInt16();
            Tier = (LicenseTier)reader.ReadInt32();
            CreatedTime = DateTime.FromBinary(reader.ReadInt64());
            ExpiresOn = DateTime.FromBinary(reader.ReadInt64());
            GraceSpan = new TimeSpan(reader.ReadInt64());
            UsageBits = reader.ReadBytes(reader.ReadByte());
            Certificate = reader.ReadBytes(reader.ReadInt32());
            if (Certificate.Length == 0) Certificate = null;
            Owner = reader.ReadString();
            CachedText = reader.ReadString();
            CachedText2 = reader.ReadString();
            string assemblyName = reader.ReadString();
            expectedAssemblyName = assemblyName.Length == 0 ? null : new AssemblyName(assemblyName);
            verifyOptions = (VerifyOptions)reader.ReadInt32();
        }

        /// <summary>
        /// Keeps the secret part of an offline key, from which DecryptStoredKey rebuilds the key.
        /// </summary>
        internal void ApplyKeyData(byte[] data)
        {
            secretKeyPart = ByteHelper.Copy(data);
        }

        /// <summary>
        /// Takes over the licence text, licence data and check state of an activated store.
        /// </summary>
        internal void CopyFrom(LicenseStore other)
        {
            ApplyPayload(other.Serialize());
            ProductId = other.ProductId;
            State = other.State;
        }
    }
}
