using System;
using System.Security;

namespace Licensing
{
    /// <summary>
    /// Таймер из очереди таймеров Windows.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    sealed class QueueTimer : IDisposable
    {
        private IntPtr timerHandle;
        /// <summary>
        /// The delegate is kept in a field so the GC cannot collect it while native code still
        /// calls it.
        /// </summary>
        private TimerCallback callback;
        private EventHandler elapsed;

        /// <summary>
        /// Создает таймер и запускает его.
        /// </summary>
        /// <param name="dueTime">Задержка до первого срабатывания, мс.</param>
        /// <param name="period">Период срабатывания, мс.</param>
        /// <param name="elapsed">Обработчик срабатывания.</param>
        internal QueueTimer(uint dueTime, uint period, EventHandler elapsed)
        {
            this.elapsed = elapsed;
            callback = new TimerCallback(OnTimer);
            // A zero queue handle means the default process timer queue. Failure throws before any
            // handle is stored.
            if (!Win32Timers.CreateTimerQueueTimer(ref timerHandle, Win32Timers.timerQueue, callback, IntPtr.Zero, dueTime, period, Win32Timers.TimerFlags))
                throw new Exception();
        }

        /// <summary>
        /// Runs on a thread-pool or timer thread, not the UI thread, so handlers must marshal any
        /// UI work themselves.
        /// </summary>
        private void OnTimer(IntPtr parameter, int timerOrWaitFired)
        {
            if (elapsed != null)
                elapsed.Invoke(this, EventArgs.Empty);
        }

        void IDisposable.Dispose()
        {
            DeleteTimer();
        }

        /// <summary>
        /// Останавливает и удаляет таймер.
        /// </summary>
        internal void DeleteTimer()
        {
            // Zeroing the handle makes repeated DeleteTimer or Dispose calls no-ops.
            if (timerHandle != IntPtr.Zero)
            {
                // With no completion event the call does not wait for a callback that is already
                // running, so elapsed may still fire once after this.
                Win32Timers.DeleteTimerQueueTimer(IntPtr.Zero, timerHandle, IntPtr.Zero);
                timerHandle = IntPtr.Zero;
            }
        }
    }
}
