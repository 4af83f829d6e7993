/*
 * Wraps a Win32 semaphore in a WaitHandle, so it can be waited on like any other wait handle, and
 * releases it through ReleaseSemaphore.
 */
using System;
using System.Runtime.InteropServices;

namespace Licensing {

    sealed class SemaphoreHandle : System.Threading.WaitHandle {

        private const int ErrorAlreadyExists = 183;
        
        internal SemaphoreHandle(int dwSemCount, int dwSemMax) : this(dwSemCount, dwSemMax, null) {
            
        }
        
        internal SemaphoreHandle(int dwSemCount, int dwSemMax, string semName) {
            IntPtr result = Win32Timers.CreateSemaphore(IntPtr.Zero, dwSemCount, dwSemMax, semName);
            this.Handle = result;
        }
        /// <summary>
        /// If a semaphore with this name already exists, CreateSemaphore opens it and sets the last
        /// error to 183, so createdNew becomes false. An unnamed call always reports true.
        /// </summary>
        internal SemaphoreHandle(int dwSemCount, int dwSemMax, string semName, out bool createdNew) {
            createdNew = false;
            IntPtr result = Win32Timers.CreateSemaphore(IntPtr.Zero, dwSemCount, dwSemMax, semName);
            int errCode = Marshal.GetLastWin32Error();
            createdNew = errCode != ErrorAlreadyExists;
            this.Handle = result;
        }
        
        internal int Release() {
            return Release(1);
        }
        
        /// <summary>
        /// Returns the count before the release; ReleaseSemaphore fails, and this throws, if the
        /// count would exceed the maximum.
        /// </summary>
        internal int Release(int releaseCount) {
            int prevCount = 0;
            bool success = Win32Timers.ReleaseSemaphore(Handle, releaseCount, out prevCount);
            if ((success == false)) {
                throw new System.Exception();
            }
            return prevCount;
        }
    }
}
