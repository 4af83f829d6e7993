using System;

namespace Licensing
{
    /// <summary>
    /// WAITORTIMERCALLBACK of kernel32's CreateTimerQueueTimer, as QueueTimer and Win32Timers use it.
    /// </summary>
    internal delegate void TimerCallback(IntPtr parameter, int timerOrWaitFired);
}
