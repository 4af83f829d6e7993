/*
 * Checks the license tier and usage bits held by a LicenseStore, and makes the remote service
 * calls that activate a key or fetch settings and status for the current product and machine. Most
 * remote methods follow one path: build parallel arrays of parameter names and values, pass them
 * to CallService, run the reply through DecodeValue, then parse it as a bool, an int or key text.
 * Failures in these calls are caught and replaced by a fixed default for each method. Stored key
 * text is derived from secretKeyPart and Salt with a chained hash. Registry keys named after
 * KeyName, which EnsureKeyName fills lazily from ProductId, are kept under two roots.
 */
namespace Licensing {
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using Microsoft.Win32;

    internal sealed partial class LicenseStore {
        // Methods
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string DecodeValue(string value) {
            // Plain mode returns the input unchanged, even when it is null, before any base64
            // handling.
            if (this.encryptionKind == EncryptionKind.Plain) {
                return value;
            }
            // Null or empty input yields an empty string here, so Convert.FromBase64String is
            // never given nothing to parse.
            if (ByteHelper.IsNullOrEmpty(value)) {
                return string.Empty;
            }
            string text = null;
            // Malformed base64 throws a FormatException at this point; every caller in this file
            // wraps the call in a try/catch.
            byte[] data = Convert.FromBase64String(value);
            if (this.encryptionKind == EncryptionKind.Encrypted) {
                byte[] checksum;
                byte[] payload;
                // The decoded bytes are split at offset 16 into a checksum part and a payload
                // part, and the payload is decrypted with Salt.
                ByteHelper.SplitAt(data, out checksum, out payload, 16);
                byte[] decrypted = BlockCipher.Decrypt(payload, this.Salt);
                byte[] hash = SecurityHelper.ComputeHash(decrypted, 32771u);
                // If the 16 checksum bytes do not match the hash of the decrypted payload, text
                // stays null, so Encrypted mode returns null for a value that fails the check.
                if (ByteHelper.BytesEqual(checksum, 0, hash, 0, 16)) {
                    text = Encoding.ASCII.GetString(decrypted, 0, decrypted.Length);
                }
                return text;
            }
            // Any mode other than Plain and Encrypted ends up here: the bytes are unscrambled in
            // place and read as ASCII, with no integrity check.
            ByteHelper.Unscramble(data);
            return Encoding.ASCII.GetString(data, 0, data.Length);
        }

        /// <summary>
        /// A key passes when it is non-null, exactly KeyLength characters long, and
        /// ByteHelper.ToBytes can convert it. No checksum is verified here, unlike in TryImportKey.
        /// </summary>
        internal static bool IsValidKeyFormat(string key) {
            if (key == null) {
                return false;
            }
            if (key.Length != KeyLength) {
                return false;
            }
            byte[] bytes = ByteHelper.ToBytes(key);
            return bytes != null;
        }

        public static bool CheckKey(string key) {
            return IsValidKeyFormat(key);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool HasTier(LicenseTier tier, bool orHigher) {
            // Access needs either CanWrite or a passing IsValid2. Because of short-circuiting,
            // IsValid2 is not called when CanWrite is true.
            if (!this.CanWrite && !this.IsValid2()) {
                return false;
            }
            // A tier of zero counts as no license, so the method returns false even when orHigher
            // is set.
            if (this.Tier == 0) {
                return false;
            }
            // Tier is tested as a set of flags, and any shared bit is a match. With no shared bit
            // and orHigher set, the numeric values are compared instead: for example, a Tier of 4
            // asked about tier 2 shares no bit, but 4 > 2 gives true.
            if ((this.Tier & tier) == 0) {
                if (orHigher) {
                    return this.Tier > tier;
                }
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsBitSet(int bit) {
            // Asks about the exact bit only, without the higher-bit fallback.
            return this.IsBitSet(bit, false);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsBitSet(int bit, bool orHigher) {
            // Uses the same access gate as HasTier.
            if (!this.CanWrite && !this.IsValid2()) {
                return false;
            }
            if (this.UsageBits == null) {
                return false;
            }
            try {
                // Bit numbers start at 1, and bit 1 is the lowest bit of UsageBits[0]. For
                // example, bit 10 becomes 9, which gives byteIndex 1 and bitIndex 1, so the test
                // uses mask 2 on the second byte.
                bit--;
                int byteIndex = bit / 8;
                int bitIndex = bit % 8;
                if (byteIndex >= this.UsageBits.Length) {
                    return false;
                }
                bool result = (this.UsageBits[byteIndex] & 1 << bitIndex) > 0;
                if (result) {
                    return result;
                }
                if (orHigher) {
                    int mask = 1 << bitIndex;
                    // The target bit is known to be clear at this point, so a byte value above the
                    // mask means a higher bit in the same byte is set. For example, with mask 2
                    // the byte 5 passes because of bit value 4, while the byte 1 does not.
                    if (this.UsageBits[byteIndex] > mask) {
                        result = true;
                        return result;
                    }
                    int i;
                    // Any nonzero later byte holds a higher-numbered bit, which satisfies
                    // orHigher.
                    i = byteIndex + 1;
                    while (i < this.UsageBits.Length) {
                        if (this.UsageBits[i] != 0) {
                            result = true;
                            return result;
                        }
                        i++;
                    }
                }
            } catch {
                // Index or shift errors from unusual bit numbers end here and report the bit as
                // not set.
                return false;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool TryActivate(string licenseKey, string owner) {
            // A null key throws instead of returning false, whereas a null owner is sent as an
            // empty string.
            if (licenseKey == null) {
                throw new ArgumentNullException(StringTable.GetString2(24730));
            }
            if (owner == null) {
                owner = string.Empty;
            }
            bool result = false;
            try {
                // names and values are parallel arrays that CallService pairs up by position, so
                // both arrays must stay in the same order.
                string[] names = new string[] {
                    StringTable.GetString2(24730),
                    StringTable.GetString2(24047),
                    StringTable.GetString2(23834),
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    EscapeValue(licenseKey),
                    EscapeValue(owner),
                    GetMachineId(),
                    this.expiryStamp
                };
                // The reply is decoded with DecodeValue. In Encrypted mode a failed checksum turns
                // it into null, so LicenseKey is left unchanged.
                string text = CallService(StringTable.GetString2(24753), names, values);
                text = this.DecodeValue(text);
                if (text != null && text.Length > 0) {
                    // LicenseKey takes the decoded server reply, not the key that was submitted.
                    this.LicenseKey = text;
                    result = true;
                }
                return result;
            } catch {
            }
            // Any exception, including one from CallService, leaves result false.
            return result;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string ToBase64(byte[] data) {
            return Convert.ToBase64String(data);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] FromBase64(string value) {
            return Convert.FromBase64String(value);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string BytesToText(byte[] data) {
            return ByteHelper.ToText(data);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] TextToBytes(string value) {
            return ByteHelper.ToBytes(value);
        }

        /// <summary>
        /// Returns null, not an empty string, when the input is not valid base64 or when the
        /// conversion throws.
        /// </summary>
        public string DecodeOrEmpty(string encoded) {
            string result = null;
            try {
                byte[] data = Convert.FromBase64String(encoded);
                if (data != null) {
                    result = ByteHelper.ToText(data);
                }
            } catch {
            }
            return result;
        }

        /// <summary>
        /// Does the reverse of DecodeOrEmpty: ToBytes, then base64. It returns null when ToBytes
        /// returns null or throws.
        /// </summary>
        public string EncodeSafe(string text) {
            string result = null;
            try {
                byte[] array = ByteHelper.ToBytes(text);
                if (array != null) {
                    result = Convert.ToBase64String(array);
                }
            } catch {
            }
            return result;
        }

        [ComVisible(false)]
        public Hashtable GetSettingsTable(string separator) {
            this.IsValid2();
            // The Owner text is read as a list of key=value entries joined by separator.
            return LicenseStore.ParseKeyValues(this.Owner, separator);
        }

        public static Hashtable ParseKeyValues(string value, string separator) {
            Hashtable result;
            try {
                Hashtable hashtable = new Hashtable();
                if (ByteHelper.IsNullOrEmpty(value)) {
                    result = hashtable;
                    return result;
                }
                // For example, "a=1;b=2;c;x=1=2" with separator ";" gives {a:1, b:2}. Here "c" and
                // "x=1=2" are dropped because they do not split into exactly two parts. For a
                // repeated key, the later entry wins through the indexer.
                string[] entries = ByteHelper.Split(value, new string[] {
                    separator
                });
                for (int i = 0; i < entries.Length; i++) {
                    string text = entries[i];
                    string[] pair = text.Split(new char[] {
                        '='
                    });
                    if (pair.Length == 2) {
                        hashtable[pair[0]] = pair[1];
                    }
                }
                result = hashtable;
                return result;
            } catch {
            }
            // An exception during parsing returns null, while an empty input returns an empty
            // table.
            result = null;
            return result;
        }

        public void Flush() {
            this.IsValid2();
            // The backend is reset only when the TrackUsage flag is set.
            if ((this.Flags & StoreFlags.TrackUsage) != 0) {
                this.Backend.Reset();
            }
        }

        public bool IsEnabled() {
            this.IsValid2();
            // Both the TrackUsage flag and an active backend are needed.
            return (this.Flags & StoreFlags.TrackUsage) != 0 && this.Backend.IsActive;
        }

        public bool LoadBoolSetting() {
            // Defaults to true when the reply is missing or fails to decode. bool.Parse throws on
            // any text other than true or false, and the catch keeps that default.
            bool result = true;
            try {
                string[] names = new string[] {
                    StringTable.GetString2(23811),
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    EscapeValue(this.ProductId),
                    this.expiryStamp
                };
                string text = CallService(StringTable.GetString2(24796), names, values);
                if (!ByteHelper.IsNullOrEmpty(text)) {
                    text = this.DecodeValue(text);
                    if (!ByteHelper.IsNullOrEmpty(text)) {
                        result = bool.Parse(text);
                    }
                }
            } catch {
            }
            return result;
        }

        public int LoadIntSetting() {
            // Defaults to int.MaxValue. Unlike LoadBoolSetting, this call also sends the machine
            // bytes as base64.
            int result = int.MaxValue;
            try {
                string[] names = new string[] {
                    StringTable.GetString2(23811),
                    StringTable.GetString2(23834),
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    EscapeValue(this.ProductId),
                    Convert.ToBase64String(this.GetMachineBytes()),
                    this.expiryStamp
                };
                string text = CallService(StringTable.GetString2(24831), names, values);
                if (!ByteHelper.IsNullOrEmpty(text)) {
                    text = this.DecodeValue(text);
                    if (!ByteHelper.IsNullOrEmpty(text)) {
                        result = int.Parse(text);
                    }
                }
            } catch {
            }
            return result;
        }

        public string LoadLicenseKey() {
            bool flag = false;
            try {
                this.IsValid2();
                // The remote query is made only when a registry key could be opened or created. A
                // decoded reply of true returns the derived key, and anything else returns null.
                if (this.CreateRegistryKeys()) {
                    string[] names = new string[] {
                        StringTable.GetString2(23811),
                        StringTable.GetString2(23834),
                        StringTable.GetString2(23869)
                    };
                    string[] values = new string[] {
                        EscapeValue(this.ProductId),
                        Convert.ToBase64String(this.GetMachineBytes()),
                        this.expiryStamp
                    };
                    string text = CallService(StringTable.GetString2(24013), names, values);
                    if (!ByteHelper.IsNullOrEmpty(text)) {
                        text = this.DecodeValue(text);
                        if (!ByteHelper.IsNullOrEmpty(text)) {
                            flag = bool.Parse(text);
                        }
                    }
                }
            } catch {
            }
            if (flag) {
                // DecryptStoredKey is outside the try because it catches its own failures.
                return this.DecryptStoredKey();
            }
            return null;
        }

        public string GetStoredKey() {
            try {
                this.IsValid2();
                // Returns the derived key without the remote permission check that LoadLicenseKey
                // makes.
                if (this.CreateRegistryKeys()) {
                    return this.DecryptStoredKey();
                }
            } catch {
            }
            return null;
        }

        internal string DecryptStoredKey() {
            try {
                byte[][] parts = new byte[][] {
                    this.secretKeyPart,
                    this.Salt
                };
                // The key bytes are a shortened chained hash of secretKeyPart and Salt, followed
                // by secretKeyPart itself. This matches the layout TryImportKey checks: leading
                // hash bytes of payload and Salt, then the payload.
                byte[] hash = SecurityHelper.ComputeHashChain(parts, 32771u);
                hash = ByteHelper.Shorten(hash);
                parts = new byte[][] {
                    hash,
                    this.secretKeyPart
                };
                byte[] combined = ByteHelper.Concat(parts);
                string text = ByteHelper.ToText(combined);
                // The text form is split into groups, with a table separator inserted at a group
                // size of 5.
                text = ByteHelper.InsertSeparator(text, StringTable.GetString2(22649), 5);
                return text;
            } catch {
            }
            return null;
        }

        internal bool TryImportKey(string key) {
            try {
                byte[] data = ByteHelper.ToBytes(key);
                // A key that is unconvertible or shorter than 8 bytes makes BlockCopy or the array
                // allocation throw, and the catch returns false.
                byte[] checksum = new byte[8];
                Buffer.BlockCopy(data, 0, checksum, 0, 8);
                byte[] payload = new byte[data.Length - 8];
                Buffer.BlockCopy(data, 8, payload, 0, payload.Length);
                byte[] hash = SecurityHelper.ComputeHashChain(new byte[][] {
                    payload,
                    this.Salt
                }, 32771u);
                hash = ByteHelper.Shorten(hash);
                // Only the first 8 bytes of the shortened hash are compared.
                if (!ByteHelper.BytesEqual(checksum, 0, hash, 0, checksum.Length)) {
                    return false;
                }
                // On success the payload is applied, ProductId is cleared, and the store switches
                // to Offline mode and Licensed state.
                ApplyKeyData(payload);
                this.ProductId = string.Empty;
                this.Mode = StoreMode.Offline;
                this.State = StoreState.Licensed;
                bool result = true;
                return result;
            } catch {
            }
            return false;
        }

        void EnsureKeyName() {
            // KeyName is computed once, so a later change to ProductId does not rename the
            // registry keys.
            if (this.KeyName == null) {
                this.KeyName = ByteHelper.ToIdentifier(this.ProductId, true);
            }
        }

        internal bool ExistsInRegistry() {
            this.EnsureKeyName();
            try {
                // The classes root is checked first, then the current user. A key under either
                // root counts, and exceptions such as denied access fall through to the next
                // check.
                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(StringTable.GetString2(24882) + this.KeyName);
                if (registryKey != null) {
                    registryKey.Close();
                    bool result = true;
                    return result;
                }
            } catch {
            }
            try {
                RegistryKey registryKey2 = Registry.CurrentUser.OpenSubKey(StringTable.GetString2(24895) + this.KeyName);
                if (registryKey2 != null) {
                    registryKey2.Close();
                    bool result = true;
                    return result;
                }
            } catch {
            }
            return false;
        }

        internal bool CreateRegistryKeys() {
            this.EnsureKeyName();
            try {
                // CreateSubKey opens an existing key or makes a new one. The current-user key is
                // only touched when the classes-root attempt fails or returns null.
                RegistryKey registryKey = Registry.ClassesRoot.CreateSubKey(StringTable.GetString2(24882) + this.KeyName);
                if (registryKey != null) {
                    registryKey.Close();
                    bool result = true;
                    return result;
                }
            } catch {
            }
            try {
                RegistryKey registryKey2 = Registry.CurrentUser.CreateSubKey(StringTable.GetString2(24895) + this.KeyName);
                if (registryKey2 != null) {
                    registryKey2.Close();
                    bool result = true;
                    return result;
                }
            } catch {
            }
            return false;
        }

        public bool DeleteRegistryKeys() {
            this.EnsureKeyName();
            bool result = false;
            bool result2 = false;
            try {
                // Each root is deleted on its own. With throwOnMissingSubKey false, an absent key
                // still counts as success, so the method returns true if either call did not
                // throw.
                Registry.ClassesRoot.DeleteSubKey(StringTable.GetString2(24882) + this.KeyName, false);
                result = true;
            } catch {
            }
            try {
                Registry.CurrentUser.DeleteSubKey(StringTable.GetString2(24895) + this.KeyName, false);
                result2 = true;
            } catch {
            }
            return result || result2;
        }

        public Exception GetLastError() {
            Exception result = null;
            try {
                string[] names = new string[] {
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    this.expiryStamp
                };
                string text = CallService(StringTable.GetString2(24942), names, values);
                if (ByteHelper.IsNullOrEmpty(text)) {
                    result = new Exception(StringTable.GetString2(24979));
                }
                // The reply is compared with two fixed table strings: one maps to null, meaning no
                // error, and the other maps to a standard error. Any other text becomes the
                // exception message. Exceptions are returned, not thrown.
                if (text == StringTable.GetString2(25006)) {
                    result = new Exception(StringTable.GetString2(24979));
                } else {
                    if (text == StringTable.GetString2(25017)) {
                        result = null;
                    } else {
                        result = new Exception(text);
                    }
                }
            } catch (Exception ex) {
                result = ex;
            }
            return result;
        }

        public bool IsRemoteValid() {
            try {
                string[] names = new string[] {
                    StringTable.GetString2(23811),
                    StringTable.GetString2(23834),
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    EscapeValue(this.ProductId),
                    Convert.ToBase64String(this.GetMachineBytes()),
                    this.expiryStamp
                };
                // Returns false on a failed call, an empty reply, or a reply that does not parse
                // as a bool.
                string text = CallService(StringTable.GetString2(25026), names, values);
                if (!ByteHelper.IsNullOrEmpty(text)) {
                    text = this.DecodeValue(text);
                    if (!ByteHelper.IsNullOrEmpty(text)) {
                        return bool.Parse(text);
                    }
                }
            } catch {
            }
            return false;
        }

        public bool IsRemoteEnabled() {
            try {
                string[] names = new string[] {
                    StringTable.GetString2(23811),
                    StringTable.GetString2(23834),
                    StringTable.GetString2(23869)
                };
                string[] values = new string[] {
                    EscapeValue(this.ProductId),
                    Convert.ToBase64String(this.GetMachineBytes()),
                    this.expiryStamp
                };
                // Same request shape as IsRemoteValid, but sent to a different service name, with
                // the same false default.
                string text = CallService(StringTable.GetString2(25053), names, values);
                if (!ByteHelper.IsNullOrEmpty(text)) {
                    text = this.DecodeValue(text);
                    if (!ByteHelper.IsNullOrEmpty(text)) {
                        return bool.Parse(text);
                    }
                }
            } catch {
            }
            return false;
        }
    }
}
