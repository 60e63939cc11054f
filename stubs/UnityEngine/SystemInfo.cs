// Stand-in for UnityEngine (outside code): facts about this machine; there is no graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// deviceModel gives the OS description in this stub, the same text as operatingSystem;
        /// Unity reports the device's model here.
        /// </summary>
        public static string deviceModel { get { return RuntimeInformation.OSDescription; } }

        public static string deviceName { get { return Environment.MachineName; } }

        /// <summary>Megabytes of memory available to the process.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int graphicsMemorySize { get { return 0; } }

        public static string graphicsDeviceVersion { get { return "Null Device"; } }

        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static string graphicsDeviceVendor { get { return "None"; } }

        public static int graphicsDeviceID { get { return 0; } }

        public static int graphicsDeviceVendorID { get { return 0; } }

        public static int graphicsShaderLevel { get { return 0; } }

        public static bool graphicsMultiThreaded { get { return false; } }

        public static bool supportsShadows { get { return false; } }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }
}
