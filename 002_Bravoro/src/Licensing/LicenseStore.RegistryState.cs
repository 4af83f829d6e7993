/*
 * Keeps license state for LicenseStore: a byte blob stored as the default value of a registry key,
 * flag bits changed through property setters, and named values kept in Store.pages. Each state key
 * is tried first under HKEY_CLASSES_ROOT and then, if that fails or gives null, under
 * HKEY_CURRENT_USER. Property getters call IsValid2 before reading Flags or CachedText, and
 * setters throw InvalidOperationException when CanWrite is false. CheckExpiry asks a service for a
 * time and accepts it only near the local clock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Licensing
{
    sealed partial class LicenseStore
    {
        /// <summary>
        /// Sends expiryStamp as the single parameter to CallService, decodes the reply with
        /// DecodeValue and parses it as a Windows file time. Empty replies give false, and so does
        /// any exception, such as a non-numeric reply, after it is recorded in ErrorLog under
        /// ExpiryCheckFailed.
        /// </summary>
        bool CheckExpiry()
        {
            try
            {
                string[] keys = new string[] { StringTable.GetString2(23869) }; string[] values = new string[] { expiryStamp };
                string raw = CallService(StringTable.GetString2(25082), keys, values);
                if (!ByteHelper.IsNullOrEmpty(raw))
                {
                    raw = DecodeValue(raw);
                    if (!ByteHelper.IsNullOrEmpty(raw))
                    {
                        long fileTime = long.Parse(raw);
                        DateTime expiry = DateTime.FromFileTime(fileTime);
                        TimeSpan difference = expiry - DateTime.Now;
                        // The window is four hours either side of now: an expiry 3.5 hours ahead
                        // or 3.5 hours behind gives 3.5 <= 4 and returns true, while 5 hours
                        // either way returns false.
                        if (Math.Abs(difference.TotalHours) <= (4.0))
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog[StoreMode.ExpiryCheckFailed] = ex;
            }
            return false;
        }
        
        /// <summary>
        /// Null is stored as string.Empty, so expiryStamp cannot become null through this setter
        /// before CheckExpiry passes it on.
        /// </summary>
        public string ExpiryStamp { get { return expiryStamp; } set { expiryStamp = value; if (expiryStamp == null) expiryStamp = string.Empty; } }
        
        /// <summary>
        /// Returns null when no key can be opened, when the default value is absent, or when it is
        /// not binary data.
        /// </summary>
        protected internal byte[] ReadStateFromRegistry()
        {
            using (var key = OpenStateKey(false))
                if (key != null) { object value = key.GetValue(null); return value as byte[]; }
            return null;
        }
        
        /// <summary>
        /// Does nothing if no key can be opened or created in either hive.
        /// </summary>
        protected internal void WriteStateToRegistry(byte[] data)
        {
            using (var key = OpenStateKey(true))
                if (key != null) key.SetValue(null, data);
        }
        
        /// <summary>
        /// The key name comes from ProductId plus a fixed suffix, so it differs from the key used
        /// by OpenStateKeyAlternate. Writable mode creates the subkey and read mode opens it
        /// read-only. Exceptions such as access denied under HKEY_CLASSES_ROOT are swallowed and
        /// the code falls back to HKEY_CURRENT_USER with a different prefix. The caller must
        /// dispose the returned key, which may be null.
        /// </summary>
        Microsoft.Win32.RegistryKey OpenStateKey(bool writable)
        {
            var keyName = ByteHelper.ToKeyName(ProductId + StringTable.GetString2(1968)); RegistryKey key = null;
            try { if (writable) key = Registry.ClassesRoot.CreateSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588)); else key = Registry.ClassesRoot.OpenSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588), false); }
            catch { }
            
            if (key == null) try { if (writable) key = Registry.CurrentUser.CreateSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588)); else key = Registry.CurrentUser.OpenSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588), false); } catch { }
            return key;
        }
        
        /// <summary>
        /// Same lookup as ReadStateFromRegistry, but the key is named from ProductId alone, with no
        /// suffix.
        /// </summary>
        protected internal byte[] ReadStateAlternate()
        {
            using (var key = OpenStateKeyAlternate(false))
                if (key != null) { object value = key.GetValue(null); return value as byte[]; }
            return null;
        }
        
        protected internal void WriteStateAlternate(byte[] data)
        {
            // The try/finally does the same job as a using block, disposing the key even when
            // SetValue throws.
            var key = OpenStateKeyAlternate(true);
            try { if (key != null) key.SetValue(null, data); }
            finally { if (key != null) ((IDisposable)key).Dispose(); }
        }
        
        Microsoft.Win32.RegistryKey OpenStateKeyAlternate(bool writable)
        {
            var keyName = ByteHelper.ToKeyName(ProductId); RegistryKey key = null;
            try { if (writable) key = Registry.ClassesRoot.CreateSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588)); else key = Registry.ClassesRoot.OpenSubKey(StringTable.GetString2(24882) + keyName + StringTable.GetString2(24588), false); }
            catch { }
            
            if (key == null) try { if (writable) key = Registry.CurrentUser.CreateSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588)); else key = Registry.CurrentUser.OpenSubKey(StringTable.GetString2(24895) + keyName + StringTable.GetString2(24588), false); } catch { }
            return key;
        }
        
        /// <summary>
        /// The getter runs IsValid2 first and ignores its result. The setter keeps the HasText flag
        /// in step with the text: non-empty text sets it, and null or empty text clears it.
        /// </summary>
        public string StoredText
        {
            get { bool loaded = IsValid2(); return CachedText;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }
                CachedText = value;
                if (CachedText != null && CachedText.Length > 0)
                {
                    Flags |= StoreFlags.HasText;
                }
                else
                {
                    Flags &= ~StoreFlags.HasText;
                }
            }
        }
        
        public bool HasText
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.HasText) != 0;
            }
        }
        
        /// <summary>
        /// IsRegistered and IsTrialValid share one pattern: the getter reads one bit of Flags, and
        /// the setter sets or clears that bit after the CanWrite check.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                bool loaded = IsValid2();
                return (Flags & StoreFlags.Registered) != 0;
            }
            
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }
                if (value)
                {
                    Flags |= StoreFlags.Registered;
                }
                else
                {
                    Flags &= ~StoreFlags.Registered;
                }
            }
        }
        
        public bool IsTrialValid
        {
            get
            {
                bool loaded = IsValid2();
                return (Flags & StoreFlags.TrialValid) != 0;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }
                if (value)
                {
                    Flags |= StoreFlags.TrialValid;
                }
                else
                {
                    Flags &= ~StoreFlags.TrialValid;
                }
            }
        }
        
        /// <summary>
        /// A null name throws, but a null value is allowed. An existing entry is overwritten, and
        /// Commit runs right away.
        /// </summary>
        public void StoreValue(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException(StringTable.GetString2(25109));
            Store.pages[name] = value;
            Store.Commit();
        }
        
        /// <summary>
        /// Returns true whenever the name exists. If the stored object is not a string, value is
        /// still null.
        /// </summary>
        public bool TryGetValue(string name, out string value)
        {
            if (name == null)
                throw new ArgumentNullException(StringTable.GetString2(25109));
            value = null;
            if (Store.pages.ContainsKey(name))
            {
                value = Store.pages[name] as string;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Changes Store.pages without calling Commit.
        /// </summary>
        public void RemoveValue(string name)
        {
            if (name == null)
                throw new ArgumentNullException(StringTable.GetString2(25109));
            Store.pages.Remove(name);
        }
        
        public void ClearValues()
        {
            Store.pages.Clear();
            Store.Commit();
        }
    }
}
