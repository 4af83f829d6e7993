/*
 * Holds the terms of one license: an identifier, a key, numeric limits, usage counters and a
 * StoreFlags bit set, exposed as COM-visible properties. Every limit, counter and flag getter
 * first calls IsValid2, which runs Verify and caches the outcome in State, so the first such read
 * triggers validation. Each numeric limit has a matching flag in Flags that its setter sets or
 * clears, and the Has* properties report that flag instead of comparing the value. Setters require
 * CanWrite. Assigning a key or calling Reset puts State and Mode back to the constructor's
 * starting values and drops cached settings, the resolver and the timers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Licensing
{
    [Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    internal sealed partial class LicenseStore
    {
        #region Constants

        private const string ReadOnlyMessage = "Setting a license property is not allowed.";
        internal const int KeyLength = 37;

        #endregion

        #region Fields

        /// <summary>
        /// Two handler and timer pairs; ClearTimers is called whenever the key is assigned or Reset
        /// runs.
        /// </summary>
        private EventHandler firstElapsedHandler;
        private QueueTimer firstTimer;
        private EventHandler secondElapsedHandler;
        private QueueTimer secondTimer;
        private SemaphoreHandle instanceSemaphore;

        /// <summary>
        /// Backing field of LicenseKey; the setter writes it only after CheckKey returns false.
        /// </summary>
        internal string ProductId;
        internal StoreMode Mode;
        internal string BaseUrl;
        internal byte[] Salt;
        internal StoreFlags Flags;
        /// <summary>
        /// Holds the cached validation result; IsValid2 reads and writes it, and the LicenseKey
        /// setter and Reset set it back to Unchecked.
        /// </summary>
        internal StoreState State;
        /// <summary>
        /// Set to null together with resolver whenever the key is assigned or Reset runs.
        /// </summary>
        private UsageTracker cachedSettings;
        /// <summary>
        /// Each limit below has a neutral value at which its setter clears the matching flag:
        /// short.MaxValue for all of them except MajorVersionValue, whose neutral value is 1. The
        /// constructor starts every limit at its neutral value.
        /// </summary>
        internal short MajorVersionValue;
        internal short UserLimitValue;
        internal short DeviceLimitValue;
        internal short ProcessorLimitValue;
        internal short EntryLimitValue;
        internal short FeatureLimitValue;
        internal short ExpiryLimitValue;
        internal short TrialLimitValue;
        internal byte[] UsageBits;
        internal LicenseTier Tier;
        internal DateTime CreatedTime;
        internal DateTime ExpiresOn;
        internal TimeSpan GraceSpan;
        internal string Owner;
        internal byte[] Certificate;
        private ShapeDataCache resolver;
        private byte[] secretKeyPart = null;
        internal byte[] EncryptionKey = null;
        internal string CachedText2;
        /// <summary>
        /// Every limit and flag setter throws InvalidOperationException while this is false, and it
        /// starts false.
        /// </summary>
        internal bool CanWrite = false;
        private bool bindToMachine = true;
        /// <summary>
        /// Keyed by StoreMode; IsValid2 stores the exception it catches under StoreMode.Validation.
        /// </summary>
        internal Hashtable ErrorLog = new Hashtable();
        private bool isDirty = false;
        internal LicenseMode Mode2 =
            LicenseMode.Default;
        /// <summary>
        /// Set by the kind constructors to decide which one of Product, Version or Edition receives
        /// the constructor's value.
        /// </summary>
        internal LicenseType KindValue =
            LicenseType.Product;
        /// <summary>
        /// These three start empty, so any of them that no constructor fills reads as an empty
        /// string rather than null.
        /// </summary>
        internal string Product = string.Empty;
        internal string Version = string.Empty;
        internal string Edition = string.Empty;
        internal string Identifier = string.Empty;
        private EncryptionKind encryptionKind =
            EncryptionKind.Default;
        private string expiryStamp = string.Empty;
        internal AssemblyName expectedAssemblyName;
        internal Assembly callerAssembly;
        internal string KeyName;
        internal string CachedText;

        #endregion

        #region Constructors

        /// <summary>
        /// Because every limit starts at its neutral value, no limit flag is set at first. Flags
        /// starts with Perpetual, Encrypted and Standard, so IsPerpetual and Encrypted read true
        /// until a writer clears them.
        /// </summary>
        public LicenseStore()
        {
            Tier = LicenseTier.Default;
            UsageBits = null;
            CreatedTime = DateTime.MinValue;
            ExpiresOn = DateTime.MaxValue;
            Certificate = null;
            Owner = string.Empty;
            Mode = StoreMode.Unevaluated;
            State = StoreState.Unchecked;
            EntryLimitValue = short.MaxValue;
            FeatureLimitValue = short.MaxValue;
            ExpiryLimitValue = short.MaxValue;
            TrialLimitValue = short.MaxValue;
            UserLimitValue = short.MaxValue;
            DeviceLimitValue = short.MaxValue;
            ProcessorLimitValue = short.MaxValue;
            // 1 is the value at which the MajorVersion setter clears VersionLimit, so this default
            // agrees with that flag being off.
            MajorVersionValue = 1;
            Flags = StoreFlags.Perpetual
                | StoreFlags.Encrypted
                | StoreFlags.Standard;
            BaseUrl = string.Empty;
        }

        /// <summary>
        /// Chains to the default constructor, so all defaults are in place before Identifier is
        /// set.
        /// </summary>
        public LicenseStore(string identifier) :
            this()
        {
            Identifier = identifier;
        }

        /// <summary>
        /// Goes through the LicenseKey setter rather than the field, so CheckKey runs and a
        /// rejected key makes construction throw.
        /// </summary>
        public LicenseStore(string productId,
            string identifier) :
            this(identifier)
        {
            LicenseKey = productId;
        }

        /// <summary>
        /// Passes an empty value, so even the string that matches the kind stays empty.
        /// </summary>
        public LicenseStore(LicenseType kind,
            string identifier) :
            this(kind, string.Empty, identifier) { }

        public LicenseStore(LicenseType kind,
            string value, string identifier) :
            this()
        {
            KindValue = kind;
            // At most one of the three strings is filled. For example, LicenseType.Version with
            // value "2" sets only Version, and a kind matching none of the three leaves all of
            // them empty.
            if (kind == LicenseType.Product)
                Product = value;
            if (kind == LicenseType.Version)
                Version = value;
            if (kind == LicenseType.Edition)
                Edition = value;
            Identifier = identifier;
        }

        #endregion

        #region Properties

        public string LicenseKey
        {
            get
            {
                return ProductId;
            }
            set
            {
                // A true result from CheckKey throws before any field changes, so the previous key
                // and its cached state survive a rejected assignment.
                if (CheckKey(value))
                {
                    throw new Exception(StringTable.GetString2(22997));
                }

                ProductId = value;
                // After the key is stored, everything derived from the old key is dropped:
                // KeyName, Mode, State, cached settings, the resolver and the timers.
                KeyName = null;
                Mode = StoreMode.Unevaluated;
                State = StoreState.Unchecked;
                cachedSettings = null;
                resolver = null;
                ClearTimers();
            }
        }

        /// <summary>
        /// Repeats the LicenseKey setter's clearing steps but keeps the current key. New cached
        /// state should be cleared in both places.
        /// </summary>
        public void Reset()
        {
            KeyName = null;
            Mode = StoreMode.Unevaluated;
            State = StoreState.Unchecked;
            cachedSettings = null;
            resolver = null;
            ClearTimers();
        }

        /// <summary>
        /// Reads and writes BaseUrl directly, with no CanWrite check and no reset of State.
        /// </summary>
        public string Data2
        {
            get
            {
                return BaseUrl;
            }
            set
            {
                BaseUrl = value;
            }
        }

        /// <summary>
        /// Public wrapper over IsValid2. Callers get a true or false answer, and a thrown exception
        /// ends up in ErrorLog instead of reaching them.
        /// </summary>
        public bool CheckLicense()
        {
            return IsValid2();
        }

        /// <summary>
        /// Verify runs only while State is zero. Its outcome is stored in State, so every later
        /// call returns the cached answer without checking again. An exception counts as a failed
        /// check: State becomes Error, this returns false, and the exception is kept in ErrorLog
        /// under StoreMode.Validation, replacing any earlier entry under that key.
        /// </summary>
        internal bool IsValid2()
        {
            if (State == 0)
            {
                try
                {
                    State = Verify() ? StoreState.Valid : StoreState.Invalid;
                }
                catch (Exception e)
                {
                    State = StoreState.Error;
                    ErrorLog[StoreMode.Validation] = e;
                }
            }
            return State == StoreState.Valid;
        }

        public short MajorVersion
        {
            get
            {
                // The result is discarded. The call only makes sure the check has run before the
                // field is read, so any value Verify assigns is visible here. Every getter below
                // follows the same pattern.
                bool b = IsValid2();
                return MajorVersionValue;
            }
            set
            {
                // Setters check CanWrite but do not call IsValid2, and they leave State as it is.
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                MajorVersionValue = value;
                // VersionLimit marks a version other than 1. Setting 3 sets the flag and setting 1
                // clears it, and HasMajorVersion reports that flag.
                if (MajorVersionValue == 1)
                {
                    Flags &= ~StoreFlags.VersionLimit;
                }
                else
                {
                    Flags |= StoreFlags.VersionLimit;
                }
            }
        }

        public bool HasMajorVersion
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.VersionLimit)
                    != 0;
            }
        }

        public short UserLimit
        {
            get
            {
                bool b = IsValid2();
                return UserLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                UserLimitValue = value;
                // A short can never exceed short.MaxValue, so this test only matches equality and
                // behaves like the == test in the entry, feature, expiry and trial setters. For
                // example, 32767 clears UserLimit and 100 sets it.
                if (UserLimitValue >= short.MaxValue)
                {
                    Flags &= ~StoreFlags.UserLimit;
                }
                else
                {
                    Flags |= StoreFlags.UserLimit;
                }
            }
        }

        public bool HasUserLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.UserLimit)
                    != 0;
            }
        }

        public short DeviceLimit
        {
            get
            {
                bool b = IsValid2();
                return DeviceLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                DeviceLimitValue = value;
                // Same rule as UserLimit: only short.MaxValue clears DeviceLimit.
                if (DeviceLimitValue >= short.MaxValue)
                {
                    Flags &= ~StoreFlags.DeviceLimit;
                }
                else
                {
                    Flags |= StoreFlags.DeviceLimit;
                }
            }
        }

        public bool HasDeviceLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.DeviceLimit)
                    != 0;
            }
        }

        public short ProcessorLimit
        {
            get
            {
                bool b = IsValid2();
                return ProcessorLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                ProcessorLimitValue = value;
                // Same rule again: only short.MaxValue clears ProcessorLimit.
                if (ProcessorLimitValue >= short.MaxValue)
                {
                    Flags &= ~StoreFlags.ProcessorLimit;
                }
                else
                {
                    Flags |= StoreFlags.ProcessorLimit;
                }
            }
        }

        public short UsedProcessors
        {
            get
            {
                bool b = IsValid2();
                // Counters come from Backend only while UsageTracking is set; otherwise this
                // returns 0. For example, with ProcessorLimit 10 and no tracking,
                // AvailableProcessors is 10.
                return (Flags & StoreFlags.UsageTracking)
                    != 0
                    ? (short)Backend.Strikes
                    : (short)0;
            }
            set
            {
                bool b = IsValid2();
                // When UsageTracking is clear, the write is ignored without any error.
                if ((Flags & StoreFlags.UsageTracking)
                    != 0)
                {
                    Backend.Strikes = value;
                }
            }
        }

        public short AvailableProcessors
        {
            get
            {
                // Both operands are promoted to int, subtracted, then cast back to short, and a
                // negative result is clamped to 0. For example, limit 5 with 7 used gives -2,
                // which is returned as 0. Reading this runs the cached check through both getters.
                short v = (short)(ProcessorLimit - UsedProcessors);
                if (v < 0)
                {
                    v = 0;
                }
                return v;
            }
        }

        public bool HasProcessorLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.ProcessorLimit)
                    != 0;
            }
        }

        public short EntryLimit
        {
            get
            {
                bool b = IsValid2();
                return EntryLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                EntryLimitValue = value;
                // The comparison is == here, and with short values it picks the same flag state as
                // the >= used in the earlier setters.
                if (EntryLimitValue == short.MaxValue)
                {
                    Flags &= ~StoreFlags.EntryLimit;
                }
                else
                {
                    Flags |= StoreFlags.EntryLimit;
                }
            }
        }

        public bool HasEntryLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.EntryLimit)
                    != 0;
            }
        }

        public short FeatureLimit
        {
            get
            {
                bool b = IsValid2();
                return FeatureLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                FeatureLimitValue = value;
                // Only short.MaxValue clears FeatureLimit; any other value, including 0, sets it.
                if (FeatureLimitValue == short.MaxValue)
                {
                    Flags &= ~StoreFlags.FeatureLimit;
                }
                else
                {
                    Flags |= StoreFlags.FeatureLimit;
                }
            }
        }

        public short UsedFeatures
        {
            get
            {
                bool b = IsValid2();
                // Backend.DaysSinceFirstRun backs this counter, so AvailableFeatures shrinks as
                // that value grows.
                return (Flags & StoreFlags.UsageTracking)
                    != 0
                    ? (short)Backend.DaysSinceFirstRun
                    : (short)0;
            }
            set
            {
                bool b = IsValid2();
                if ((Flags & StoreFlags.UsageTracking)
                    != 0)
                {
                    Backend.DaysSinceFirstRun = value;
                }
            }
        }

        public short AvailableFeatures
        {
            get
            {
                // Same clamping as AvailableProcessors: FeatureLimit 20 with 25 used returns 0,
                // not -5.
                short v = (short)(FeatureLimit - UsedFeatures);
                if (v < 0)
                {
                    v = 0;
                }
                return v;
            }
        }

        public bool HasFeatureLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.FeatureLimit)
                    != 0;
            }
        }

        public short ExpiryLimit
        {
            get
            {
                bool b = IsValid2();
                return ExpiryLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                ExpiryLimitValue = value;
                // Only short.MaxValue clears ExpiryLimit.
                if (ExpiryLimitValue == short.MaxValue)
                {
                    Flags &= ~StoreFlags.ExpiryLimit;
                }
                else
                {
                    Flags |= StoreFlags.ExpiryLimit;
                }
            }
        }

        public short UsedExpiry
        {
            get
            {
                bool b = IsValid2();
                // Backend.DaysUsed backs this counter. With ExpiryLimit 30 and DaysUsed 12,
                // AvailableExpiry is 18.
                return (Flags & StoreFlags.UsageTracking)
                    != 0
                    ? (short)Backend.DaysUsed
                    : (short)0;
            }
            set
            {
                bool b = IsValid2();
                if ((Flags & StoreFlags.UsageTracking)
                    != 0)
                {
                    Backend.DaysUsed = value;
                }
            }
        }

        public short AvailableExpiry
        {
            get
            {
                // Without UsageTracking, UsedExpiry is 0 and this returns ExpiryLimit unchanged.
                short v = (short)(ExpiryLimit - UsedExpiry);
                if (v < 0)
                {
                    v = 0;
                }
                return v;
            }
        }

        public bool HasExpiryLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.ExpiryLimit)
                    != 0;
            }
        }

        public short TrialLimit
        {
            get
            {
                bool b = IsValid2();
                return TrialLimitValue;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                TrialLimitValue = value;
                // Only short.MaxValue clears TrialLimit.
                if (TrialLimitValue == short.MaxValue)
                {
                    Flags &= ~StoreFlags.TrialLimit;
                }
                else
                {
                    Flags |= StoreFlags.TrialLimit;
                }
            }
        }

        public short UsedTrials
        {
            get
            {
                bool b = IsValid2();
                // Backend.LaunchCount backs this counter. TrialLimit 5 with LaunchCount 5 leaves
                // AvailableTrials at 0.
                return (Flags & StoreFlags.UsageTracking)
                    != 0
                    ? (short)Backend.LaunchCount
                    : (short)0;
            }
            set
            {
                bool b = IsValid2();
                if ((Flags & StoreFlags.UsageTracking)
                    != 0)
                {
                    Backend.LaunchCount = value;
                }
            }
        }

        public short AvailableTrials
        {
            get
            {
                // A count beyond the limit still clamps to 0: limit 5 with 8 launches returns 0.
                short v = (short)(TrialLimit - UsedTrials);
                if (v < 0)
                {
                    v = 0;
                }
                return v;
            }
        }

        public bool HasTrialLimit
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.TrialLimit)
                    != 0;
            }
        }

        public bool IsPerpetual
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.Perpetual)
                    != 0;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                // Only the Perpetual bit changes; ExpiresOn and the limit values are left as they
                // are.
                if (value)
                {
                    Flags |= StoreFlags.Perpetual;
                }
                else
                {
                    Flags &= ~StoreFlags.Perpetual;
                }
            }
        }

        public bool Encrypted
        {
            get
            {
                bool b = IsValid2();
                return (Flags & StoreFlags.Encrypted)
                    != 0;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                // Only the Encrypted bit changes; encryptionKind and EncryptionKey are not touched
                // here.
                if (value)
                {
                    Flags |= StoreFlags.Encrypted;
                }
                else
                {
                    Flags &= ~StoreFlags.Encrypted;
                }
            }
        }

        public bool Checked
        {
            get
            {
                bool b = IsValid2();
                // Reports the StoreFlags.Checked2 bit, which is separate from State. Setting it
                // does not change State or run validation.
                return (Flags & StoreFlags.Checked2)
                    != 0;
            }
            set
            {
                if (!CanWrite)
                {
                    throw new InvalidOperationException(StringTable.GetString2(23185));
                }

                if (value)
                {
                    Flags |= StoreFlags.Checked2;
                }
                else
                {
                    Flags &= ~StoreFlags.Checked2;
                }
            }
        }

        #endregion
    }
}
