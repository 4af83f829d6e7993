/*
 * Keeps trial-usage records (first and last launch time, days used, launch count and strikes),
 * loaded lazily from a LicenseStore and written back as a 28-byte block after each change. Each
 * count and date property calls EnsureLoaded, so the first access runs Load, which also stores
 * initial values when nothing is saved yet. RecordLaunch raises the counters for one start-up and
 * flags what it changed, so RollBackLaunch can undo exactly those steps. IsActive runs the clock
 * check once and caches the result. When it holds, Load pins the counters at 32767 and
 * RecordLaunch does nothing.
 */
using System;

namespace Licensing
{
    // 起動状況の記録データ
    internal sealed class UsageTracker
    {
        // 日付の初期値
        private static DateTime defaultDate;

        // インスタンス
        internal LicenseStore stateStore;

        // ----- ここから保存データ -----
        // 初回起動日
        private DateTime firstRun = DateTime.Now;
        // 最終起動日
        private DateTime lastRun = defaultDate;
        // 起動日数
        private int daysUsed = 0;
        // 起動回数
        private int launchCount = 0;
        // ストライク数
        private int strikes = 0;
        // ----- ここまで保存データ -----
        
        private bool loaded = false;
        /// <summary>
        /// Set by RecordLaunch when it counted a new calendar day, so RollBackLaunch knows to undo
        /// that day.
        /// </summary>
        internal bool dayIncrementPending = false;
        internal bool launchIncremented = false;
        /// <summary>
        /// Cached IsActive result: -1 means not checked yet, 1 means flagged and 0 means clear.
        /// </summary>
        internal int activeState = -1;



        public UsageTracker(LicenseStore stateStore)
        {
            this.stateStore = stateStore;
        }

        /// <summary>
        /// Loads once per instance. Load also sets the flag before its own clock check, so that
        /// check can call back here without loading again.
        /// </summary>
        private void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            Load();
            loaded = true;
        }

        internal DateTime FirstRun
        {
            get
            {
                EnsureLoaded();
                return firstRun;
            }
        }

        internal DateTime LastRun
        {
            get
            {
                EnsureLoaded();
                return lastRun;
            }
        }

        internal int DaysUsed
        {
            get
            {
                EnsureLoaded();
                return daysUsed;
            }
            set
            {
                EnsureLoaded();
                daysUsed = value;
                Save();
            }
        }

        internal int LaunchCount
        {
            get
            {
                EnsureLoaded();
                return launchCount;
            }
            set
            {
                EnsureLoaded();
                launchCount = value;
                bool saved = Save();
            }
        }

        internal int DaysSinceFirstRun
        {
            get
            {
                EnsureLoaded();
                // Only dates are compared, so the first day counts as 1. A first run yesterday
                // gives 1 elapsed day and a result of 2, and a first run after today yields 32767.
                TimeSpan elapsed = DateTime.Now.Date - this.FirstRun.Date;
                int days = 0;
                if (0 > elapsed.Days)
                {
                    days = 32767;
                }
                else
                {
                    days = elapsed.Days + 1;
                }
                return days;
            }
            set
            {
                EnsureLoaded();
                // Moves the first run back by value days from now, so setting 3 makes the getter
                // return 4 afterwards.
                firstRun = DateTime.Now.AddDays(-value);
                bool saved = Save();
            }
        }

        internal int Strikes
        {
            get
            {
                EnsureLoaded();
                return strikes;
            }
            set
            {
                EnsureLoaded();
                strikes = value;
                bool saved = Save();
            }
        }

        /// <summary>
        /// Restores the start values and saves them. The cached activeState is left unchanged.
        /// </summary>
        public void Reset()
        {
            firstRun = DateTime.Now;
            lastRun = defaultDate;
            daysUsed = 0;
            launchCount = 0;
            strikes = 0;
            bool saved = Save();
        }

        internal bool Save()
        {
            byte[] data = ToBytes();
            if (data != null)
            {
                stateStore.WriteStateAlternate(data);
            }
            return false;
        }

        internal void Load()
        {
            loaded = true;
            // A null result means nothing is stored yet, so Save writes the initial field values.
            byte[] data = this.stateStore.ReadStateAlternate();
            if (data != null)
            {
                FromBytes(data);
            }
            else
            {
                bool saved = Save();
            }
            // When the clock check flags a problem, the loaded values are replaced in memory by
            // the 32767 ceiling and the default date, without saving.
            if (IsActive)
            {
                this.launchCount = 32767;
                this.daysUsed = 32767;
                this.strikes = 32767;
                this.firstRun = defaultDate;
            }
        }

        /// <summary>
        /// Undoes only the increments that the last RecordLaunch flagged, clearing each flag so a
        /// repeated call leaves the counters alone. It saves in either case.
        /// </summary>
        internal void RollBackLaunch()
        {
            if (dayIncrementPending)
            {
                dayIncrementPending = false;
                this.daysUsed--;
                // Placing lastRun a day before firstRun usually makes its date differ from
                // today's, so the next RecordLaunch counts the day again.
                this.lastRun = this.firstRun.AddDays(-1.0);
            }
            if (launchIncremented)
            {
                launchIncremented = false;
                this.launchCount--;
            }
            bool saved = this.Save();
        }

        internal void RecordLaunch()
        {
            if (!IsActive)
            {
                DateTime now = DateTime.Now;
                // Both counters stop at 32767, the same ceiling that Load uses for a flagged
                // clock.
                if (this.launchCount < 32767)
                {
                    this.launchCount++;
                    this.launchIncremented = true;
                }
                // Days are counted by calendar date. A second launch on the same day leaves
                // daysUsed unchanged and keeps the earlier lastRun.
                if (now.Date != this.lastRun.Date)
                {
                    if (this.daysUsed < 32767)
                    {
                        this.dayIncrementPending = true;
                        this.daysUsed++;
                    }
                    this.lastRun = now;
                }
                bool saved = this.Save();
            }
        }

        internal bool IsActive
        {
            get
            {
                if (this.activeState == -1)
                {
                    this.activeState = (this.IsClockTampered() ? 1 : 0);
                }
                return this.activeState == 1;
            }
        }

        internal bool IsClockTampered()
        {
            EnsureLoaded();
            if (!stateStore.IsClockCheckEnabled)
            {
                return false;
            }
            DateTime now = DateTime.Now;
            // Any stored time later than the current clock is treated as tampering, while equal
            // times pass.
            if (firstRun <= now && this.lastRun <= now)
            {
                return false;
            }
            return true;
        }

        // Byte配列に変換
        private byte[] ToBytes()
        {
            // The layout is firstRun and lastRun as 8-byte file times, then daysUsed, launchCount
            // and strikes as 4-byte ints, 28 bytes in total in the machine's byte order.
            byte[] array = new byte[28];
            int num = 0;
            byte[] bytes = BitConverter.GetBytes(this.firstRun.ToFileTime());
            bytes.CopyTo(array, num);
            num += 8;
            bytes = BitConverter.GetBytes(this.lastRun.ToFileTime());
            bytes.CopyTo(array, num);
            num += 8;
            bytes = BitConverter.GetBytes(daysUsed);
            bytes.CopyTo(array, num);
            num += 4;
            bytes = BitConverter.GetBytes(launchCount);
            bytes.CopyTo(array, num);
            num += 4;
            bytes = BitConverter.GetBytes(strikes);
            bytes.CopyTo(array, num);
            num += 4;
            return array;
        }

        // Byte配列から変換
        private void FromBytes(byte[] data)
        {
            int num = 0;
            // Reads the same offsets that ToBytes writes, so data must hold at least 28 bytes. The
            // file times are converted back to local time.
            long fileTime = BitConverter.ToInt64(data, num);
            this.firstRun = DateTime.FromFileTime(fileTime);
            num += 8;
            fileTime = BitConverter.ToInt64(data, num);
            this.lastRun = DateTime.FromFileTime(fileTime);
            num += 8;
            this.daysUsed = BitConverter.ToInt32(data, num);
            num += 4;
            this.launchCount = BitConverter.ToInt32(data, num);
            num += 4;
            this.strikes = BitConverter.ToInt32(data, num);
            num += 4;
        }
    }
}
