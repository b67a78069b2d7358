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
        public const string unsupportedIdentifier = "n/a";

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
        public static string deviceModel => "StandIn Device";
        public static string deviceName => "stand-in";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 10 / API-29";
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Other;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "StandIn GPU";
        public static string graphicsDeviceVendor => "StandIn";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "OpenGL ES 3.0";
        public static int graphicsShaderLevel => 35;
        public static string processorType => "ARM64";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => true;
        public static bool supportsVibration => true;
        public static int maxTextureSize => 8192;
        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }
}
