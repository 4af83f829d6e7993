/*
 * Declares the kernel32 timer-queue and semaphore functions that QueueTimer and SemaphoreHandle
 * call, together with a strong-name check from mscoree.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Licensing
{
    /// <summary>
    /// Функции Windows API для таймеров и семафоров.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    sealed class Win32Timers
    {
        /// <summary>
        /// Passed as the flags for every timer that QueueTimer creates.
        /// </summary>
        internal const uint TimerFlags = 32u;
        internal const int ExecuteLongFunctionFlag = 32768;
        internal const int CombinedTimerFlags = 24576;
        internal const int NoTimerFlags = 0;
        internal const int ExtraTimerFlag = 2048;
        internal const int ThreeValue = 3;
        internal const int FourValue = 4;
        internal const int OneValue = 1;
        internal const int ExtendedTimerFlag = 32771;
        internal const int ExtendedTimerFlagTwo = 32772;
        internal const int SpecialTimerFlag = 26625;

        /// <summary>
        /// A zero queue handle makes CreateTimerQueueTimer use the process's default timer queue.
        /// </summary>
        internal static IntPtr timerQueue = IntPtr.Zero;

        /// <summary>
        /// The callback delegate is marshalled to a native pointer, so the caller must keep it
        /// referenced while the timer lives, as QueueTimer does in its callback field.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateTimerQueueTimer", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool CreateTimerQueueTimer(ref IntPtr timerHandle, IntPtr queue, TimerCallback callback, IntPtr parameter, uint dueTime, uint period, uint flags);

        /// <summary>
        /// When the completion event is zero, as QueueTimer passes it, the call marks the timer for
        /// deletion and returns without waiting for running callbacks.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeleteTimerQueueTimer", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool DeleteTimerQueueTimer(IntPtr queue, IntPtr timer, IntPtr completionEvent);

        /// <summary>
        /// SetLastError lets SemaphoreHandle read the already-exists code after the call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateSemaphore", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr CreateSemaphore(IntPtr securityAttributes, int initialCount, int maximumCount, string name);

        [DllImport("kernel32.dll", EntryPoint = "ReleaseSemaphore", SetLastError = true)]
        internal static extern bool ReleaseSemaphore(IntPtr handle, int releaseCount, out int previousCount);

        /// <summary>
        /// Checks the strong-name signature of the assembly file; wasVerified reports whether
        /// verification was actually performed.
        /// </summary>
        [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = CharSet.Unicode)]
        internal static extern bool StrongNameSignatureVerificationEx(string filePath, bool forceVerification, ref bool wasVerified);
    }
}
