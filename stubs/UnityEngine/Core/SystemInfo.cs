// Stand-in for UnityEngine.SystemInfo and DeviceType (Unity engine), written from the calls src/ makes.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public sealed partial class SystemInfo
    {

        // Stable per persistentDataPath: derived from the folder's full path.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = SHA1.Create();
                var h = sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)));
                var sb = new StringBuilder();
                foreach (var b in h) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
        /// <summary>
        /// These device values are fixed in this stub (processorCount aside), whereas Unity reports
        /// those of the device it runs on.
        /// </summary>
        public static string deviceModel => "StandIn Device";
        public static string deviceName => "stand-in";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static string processorType => "ARM64";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
    }
}
