using System.Diagnostics;
using System.IO;

namespace VisStorage
{
    /// <summary>
    /// The process's own folder for temporary files, under the system's temp path.
    /// </summary>
    public static class Temp
    {
        public static string PrivateTempFolder
        {
            get { return Path.Combine(Path.GetTempPath(), "VisStorage-" + Process.GetCurrentProcess().Id); }
        }

        /// <summary>
        /// A new file name in the private folder, with the given extension (".png").
        /// </summary>
        public static string GetTempFileNameInTempPath(string extension)
        {
            Directory.CreateDirectory(PrivateTempFolder);
            return Path.Combine(PrivateTempFolder, Path.GetRandomFileName() + extension);
        }

        public static void DeletePrivateTempFolder()
        {
            if (Directory.Exists(PrivateTempFolder))
                Directory.Delete(PrivateTempFolder, true);
        }
    }
}
