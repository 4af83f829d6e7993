/*
 * Exposes a license record's fields as properties that keep a bit set, Flags, in step with the
 * stored values. Every setter except BindToMachine's first checks CanWrite and throws
 * InvalidOperationException when it is false. Most setters then store the value and set or clear
 * the matching StoreFlags bit, depending on whether the value counts as present. Most getters call
 * IsValid2 before reading, and several Has and Is properties answer from Flags rather than from
 * the value. Machine binding runs through GetMachineBytes, whose output MatchesMachine compares
 * with Certificate and GetMachineId renders as Base64.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace Licensing
{
    sealed partial class LicenseStore
    {
        public bool Activated
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Activated) != 0;
            }
            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                // Activated has no backing field of its own, so its bit in Flags is the stored
                // value. True ORs the bit in and false masks it out with its complement, leaving
                // all other bits as they were; Revoked and Offline work the same way.
                if (value == true)
                    Flags |= StoreFlags.Activated;
                else
                    Flags &= ~StoreFlags.Activated;
            }
        }

        public bool Revoked
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Revoked) != 0;
            }
            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                if (value == true)
                    Flags |= StoreFlags.Revoked;
                else
                    Flags &= ~StoreFlags.Revoked;
            }
        }

        public bool Offline
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Offline) != 0;
            }
            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                if (value == true)
                    Flags |= StoreFlags.Offline;
                else

                    Flags &= ~StoreFlags.Offline;

            }
        }

        /// <summary>
        /// Returns false before any signature check when ProductId or Identifier is null or empty.
        /// Only a record with both set reaches VerifySignedToken with Salt, and that result is
        /// returned unchanged.
        /// </summary>
        internal bool Verify()
        {
            // make sure all necessary variables are set.
            if (ByteHelper.IsNullOrEmpty(ProductId))
                return false;
            if (ByteHelper.IsNullOrEmpty(Identifier))
                return false;

            return SecurityHelper.VerifySignedToken(this, Salt);
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the runtime is told no finalizer run
            // is needed for this instance.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // With disposing false nothing happens; with true the mutex is released, both timers
            // are disposed, and Refresh runs last, in that order.
            if (disposing)
            {
                ReleaseMutex(true);
                DisposeFirstTimer();
                DisposeSecondTimer();
                Refresh();
            }
        }

        internal byte[] Hash
        {
            get
            {
                IsValid2();
                return UsageBits;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                // A null value passes this check and lengths 0 to 255 are accepted, so a 256-byte
                // array throws before UsageBits changes.
                if ((value != null) && (value.Length > 255))
                    throw new Exception("Licensed component ID can't be larger than 255 (1 byte length)");
                UsageBits = ByteHelper.Copy(value);

                // The LicensedComponent bit is set only when UsageBits holds at least one byte,
                // matching what HasHash computes directly from UsageBits.
                if (ByteHelper.IsNullOrEmpty(UsageBits) == false)
                    Flags |= StoreFlags.LicensedComponent;
                else
                    Flags &= ~StoreFlags.LicensedComponent;
            }
        }

        internal bool HasHash
        {
            get
            {
                IsValid2();
                if (UsageBits != null)
                    return UsageBits.Length > 0;
                return false;
            }
        }

        public LicenseTier Kind
        {
            get
            {
                IsValid2();
                return Tier;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                Tier = value;
                // LicenseTier.None counts as no kind and clears the Kind bit, while any other tier
                // sets it. HasKind below tests Tier itself rather than the bit.
                if (Tier != LicenseTier.None)
                    Flags |= StoreFlags.Kind;
                else
                    Flags &= ~StoreFlags.Kind;
            }
        }

        public bool HasKind
        {
            get
            {
                IsValid2();
                return Tier != LicenseTier.None;
            }
        }

        public DateTime Created
        {
            get
            {
                IsValid2();
                return CreatedTime;
            }
        }

        public long CreatedFileTime
        {
            get
            {
                IsValid2();
                // DateTime.MinValue stands for an unset creation time and maps to 0 instead of
                // being passed to ToFileTime.
                if (CreatedTime == DateTime.MinValue)
                    return 0;

                return CreatedTime.ToFileTime();
            }
            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                // The value is read as a file time and converted to local time, so 0 gives the
                // file-time epoch rather than DateTime.MinValue.
                CreatedTime = DateTime.FromFileTime(value);
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                IsValid2();
                return ExpiresOn;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                ExpiresOn = value;
                // DateTime.MaxValue means no expiry. Setting it stores MaxValue and clears
                // Expiration, while any earlier date sets the bit that IsTimeLimited reports.
                if (ExpiresOn < DateTime.MaxValue)
                    Flags |= StoreFlags.Expiration;
                else
                    Flags &= ~StoreFlags.Expiration;
            }
        }

        public TimeSpan GracePeriod
        {
            get
            {
                IsValid2();
                return GraceSpan;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                GraceSpan = value;
                // Only an exact zero span clears Grace; a negative span still sets it.
                if (GraceSpan.Ticks == 0)
                    Flags &= ~StoreFlags.Grace;
                else
                    Flags |= StoreFlags.Grace;
            }
        }

        public bool HasGrace
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Grace) != 0;
            }
        }

        public DateTime TrustedTime
        {
            get
            {
                IsValid2();
                // Backend.LastRun is returned only while TimeTracked is set, and DateTime.MinValue
                // otherwise.
                if ((Flags & StoreFlags.TimeTracked) != 0)
                    return Backend.LastRun;

                return DateTime.MinValue;
            }
        }

        public bool IsTimeLimited
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Expiration) != 0;
            }
        }

        public string Owner3
        {
            get
            {
                IsValid2();
                return Owner;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");

                Owner = value;

                // Null and empty strings both clear the Owner bit, but the field keeps whichever
                // was assigned, so the getter may return either.
                if ((Owner != null) && (Owner.Length > 0))
                    Flags |= StoreFlags.Owner;
                else
                    Flags &= ~StoreFlags.Owner;
            }
        }

        public bool HasOwner
        {
            get
            {
                IsValid2();
                return (Flags & StoreFlags.Owner) != 0;
            }
        }

        public byte[] Data
        {
            get
            {
                IsValid2();
                return Certificate;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                // Null and empty arrays both become a null Certificate with the Data bit cleared.
                // A non-empty array is stored as the caller's own array instance.
                if ((value == null) || (value.Length == 0))
                {
                    Certificate = null;
                    Flags &= ~StoreFlags.Data;
                    return;
                }
                Certificate = value;
                Flags |= StoreFlags.Data;

            }
        }

        public string DataText
        {
            get
            {
                IsValid2();
                // Returns String.Empty rather than null when the Data bit is clear.
                if (HasData)
                    return Convert.ToBase64String(Certificate);
                return String.Empty;
            }

            set
            {
                if (CanWrite == false) throw new InvalidOperationException("Read only");
                // Null or empty text returns without touching Data, so this setter never clears
                // it. Other text is Base64-decoded, where invalid input throws FormatException,
                // and goes through Data so the flag logic applies.
                if ((value == null) || (value.Length == 0))
                    return;
                byte[] decoded = Convert.FromBase64String(value);
                this.Data = decoded;
            }
        }

        public bool HasData
        {
            get
            {   
                IsValid2();
                return (Flags & StoreFlags.Data) != 0;
            }
        }

        public bool MatchesMachine()
        {
            try
            {
                byte[] calculated = GetMachineBytes();

                // Any difference in length or in a single byte returns false. An exception,
                // including the NullReferenceException from a null Certificate, is stored in
                // ErrorLog under StoreMode.MachineMismatch and also yields false.
                if (Certificate.Length != calculated.Length)
                    return false;

                for (int i = 0; i < Certificate.Length; ++i)
                    if (calculated[i] != Certificate[i])
                        return false;

                return true;
            }
            catch (Exception exc)
            {
                ErrorLog[StoreMode.MachineMismatch] = exc;
                return false;
            }
        }

        /// <summary>
        /// Neither accessor calls IsValid2 or checks CanWrite. The value only decides whether
        /// GetMachineBytes hashes the name.
        /// </summary>
        public Boolean BindToMachine
        {
            get
            {
                return bindToMachine;
            }

            set
            {
                bindToMachine = value;
            }
        }

        public byte[] GetMachineBytes()
        {
            String machineName = String.Empty;
            try
            {
                // If reading MachineName throws, the empty string stays in place, giving an empty
                // byte array when no hashing follows.
                machineName = Environment.MachineName;
            }
            catch { }

            byte[] bytes = Encoding.UTF8.GetBytes(machineName);
            if (bindToMachine)
            {
                // When bindToMachine is set, the UTF-8 name is replaced by
                // SecurityHelper.ComputeHash output for the 0x8003 argument. Otherwise the raw
                // UTF-8 bytes are returned.
                bytes = SecurityHelper.ComputeHash(bytes, 0x8003);
            }
            return bytes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public string GetMachineId()
        {
            String hwid = String.Empty;
            byte[] hardwareId = GetMachineBytes();

            // Empty machine bytes return the empty string at once.
            if (ByteHelper.IsNullOrEmpty(hardwareId))
                return hwid;

            // Base64 turns every 3 bytes into 4 characters, so a three-letter ASCII name without
            // hashing becomes a four-character id.
            hwid = Convert.ToBase64String(hardwareId);

            return hwid;
        }

    };
}
