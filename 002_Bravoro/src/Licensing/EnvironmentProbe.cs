namespace Licensing
{
    internal static class EnvironmentProbe
    {
        /// <summary>
        /// True when a debugger is attached to the process (StoreFlags.CheckEnvironment).
        /// </summary>
        internal static bool IsDetected()
        {
            return System.Diagnostics.Debugger.IsAttached;
        }
    }
}
