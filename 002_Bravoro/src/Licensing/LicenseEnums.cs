using System;

namespace Licensing
{
    /// <summary>
    /// The kind of licence LicenseManager2 asks the store for. It names the registry value under
    /// which Load and Save keep the licence text.
    /// </summary>
    internal enum LicenseKinds
    {
        Standard
    }

    /// <summary>
    /// Licence tier bits; HasTier tests them with '&amp;' and, for "or higher", with '&gt;'.
    /// </summary>
    [Flags]
    internal enum LicenseTier
    {
        None = 0,
        Default = 1
    }

    /// <summary>
    /// Which of Product, Version or Edition the two-string constructor fills.
    /// </summary>
    internal enum LicenseType
    {
        Product,
        Version,
        Edition
    }

    internal enum LicenseMode
    {
        Default
    }

    /// <summary>
    /// How DecodeValue reads a server reply: Plain as is, Encrypted as checksum plus block cipher,
    /// Default as scrambled Base64.
    /// </summary>
    internal enum EncryptionKind
    {
        Default,
        Plain,
        Encrypted
    }

    /// <summary>
    /// The cached outcome of IsValid2. Unchecked must be zero: IsValid2 verifies only while State is 0.
    /// </summary>
    internal enum StoreState
    {
        Unchecked = 0,
        Valid,
        Invalid,
        Error,
        Licensed
    }

    internal enum CheckResult
    {
        Success,
        Failure,
        InvalidInput
    }

    /// <summary>
    /// Which parts of the caller's assembly name MatchesAssemblyName compares.
    /// </summary>
    [Flags]
    internal enum VerifyOptions
    {
        Name = 1,
        Major = 2,
        Minor = 4,
        Build = 8,
        Revision = 16,
        PublicKeyToken = 32
    }

    /// <summary>
    /// Result bits of Evaluate (LicenseStore.Status); any bit set means the licence is not valid.
    /// Valid (= Completed) is 0. Unevaluated is the state before the first evaluation and after a
    /// new key; it is its own bit, so no combination of failure bits equals it. The members also key
    /// ErrorLog (Validation, MachineMismatch, Processing, ...).
    /// </summary>
    [Flags]
    internal enum StoreMode
    {
        Valid = 0,
        Completed = Valid,
        LoadFailed = 0x1,
        RegistryEntryFound = 0x2,
        MachineMismatch = 0x4,
        Expired = 0x8,
        UsageModeNotAllowed = 0x10,
        Blocked = 0x20,
        UsageLimitExceeded = 0x40,
        DayLimitExceeded = 0x80,
        RunLimitExceeded = 0x100,
        TooManyInstances = 0x200,
        FirstCheckElapsed = 0x400,
        SecondCheckElapsed = 0x800,
        CallerMismatch = 0x1000,
        LocationUntrusted = 0x2000,
        EnvironmentDetected = 0x4000,
        Pending = 0x8000,
        PatternNotMatched = 0x10000,
        ClockRolledBack = 0x20000,
        ExpiryCheckFailed = 0x40000,
        Processing = 0x80000,
        Offline = 0x100000,
        Validation = 0x200000,
        Unevaluated = 0x20000000,
        Error = 0x40000000
    }

    /// <summary>
    /// Licence record flags. A limit flag is also the switch for its check in Evaluate, so the
    /// check names are the same bits as the limits they enforce (CheckUsageCount = TrialLimit with
    /// TrialLimitValue, CheckDayCount = ExpiryLimit, CheckRunCount = FeatureLimit, LimitInstances =
    /// UserLimit, UseFirstTimer = DeviceLimit, UseSecondTimer = ProcessorLimit, CheckExpiryDate =
    /// Expiration, CheckClock = TimeTracked, CheckSession = TrackUsage = UsageTracking). Valid (8)
    /// and bit 2 are left out of the serialized copy (GetText); HasText is 0x8000000. The low 32
    /// bits come first when serialized.
    /// </summary>
    [Flags]
    internal enum StoreFlags : long
    {
        Perpetual = 0x1,
        Activated = 0x2,
        Encrypted = 0x4,
        Valid = 0x8,
        Standard = 0x10,
        Revoked = 0x20,
        Offline = 0x40,
        LicensedComponent = 0x80,
        Kind = 0x100,
        Expiration = 0x200,
        CheckExpiryDate = Expiration,
        Grace = 0x400,
        TimeTracked = 0x800,
        CheckClock = TimeTracked,
        Owner = 0x1000,
        Data = 0x2000,
        VersionLimit = 0x4000,
        UserLimit = 0x8000,
        LimitInstances = UserLimit,
        DeviceLimit = 0x10000,
        UseFirstTimer = DeviceLimit,
        ProcessorLimit = 0x20000,
        UseSecondTimer = ProcessorLimit,
        EntryLimit = 0x40000,
        FeatureLimit = 0x80000,
        CheckRunCount = FeatureLimit,
        ExpiryLimit = 0x100000,
        CheckDayCount = ExpiryLimit,
        TrialLimit = 0x200000,
        CheckUsageCount = TrialLimit,
        UsageTracking = 0x400000,
        TrackUsage = UsageTracking,
        CheckSession = UsageTracking,
        Checked2 = 0x800000,
        Registered = 0x1000000,
        TrialValid = 0x2000000,
        Prepare = 0x4000000,
        HasText = 0x8000000,
        RecordUse = 0x10000000,
        CheckUsageMode = 0x20000000,
        AllowDesignTime = 0x40000000,
        AllowRuntime = 0x80000000,
        VerifyCaller = 0x100000000,
        VerifyLocation = 0x200000000,
        CheckEnvironment = 0x400000000,
        CheckDenyPattern = 0x800000000,
        CheckExpiry = 0x1000000000,
        CheckMachine = 0x2000000000
    }
}
