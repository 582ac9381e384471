using System.IO;
using System.Threading.Tasks;

namespace ScanToPDF.Core
{
    /// <summary>
    /// File system checks bounded in time, so that an unreachable network folder does not hang
    /// the program.
    /// </summary>
    internal static class IOHelper
    {
        public static bool FolderExists(string path, int timeoutMilliseconds)
        {
            bool timedOut;
            return FolderExists(path, timeoutMilliseconds, out timedOut);
        }

        public static bool FolderExists(DirectoryInfo folder, int timeoutMilliseconds, out bool timedOut)
        {
            return FolderExists(folder == null ? null : folder.FullName, timeoutMilliseconds, out timedOut);
        }

        /// <summary>
        /// Whether the folder exists; with a timeout above zero, false (and timedOut) when the
        /// answer takes longer.
        /// </summary>
        public static bool FolderExists(string path, int timeoutMilliseconds, out bool timedOut)
        {
            timedOut = false;
            if (string.IsNullOrEmpty(path))
                return false;
            if (timeoutMilliseconds <= 0)
                return Directory.Exists(path);
            Task<bool> check = Task.Run(() => Directory.Exists(path));
            if (check.Wait(timeoutMilliseconds))
                return check.Result;
            timedOut = true;
            return false;
        }
    }
}
