// Stand-in for the Unity engine's SystemInfo: facts about the device, taken from this machine where
// .NET can tell them (operating system, memory, processor); the graphics and sensor facts a machine
// without a GPU or sensors gives ("n/a", 0, false).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return "n/a"; } }
		// megabytes of memory available to the process
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "n/a"; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }

		// the processor's model name (from /proc/cpuinfo on Linux), else its architecture
		public static string processorType
		{
			get
			{
				try
				{
					if (File.Exists("/proc/cpuinfo"))
					{
						foreach (string line in File.ReadLines("/proc/cpuinfo"))
						{
							if (line.StartsWith("model name"))
							{
								int colon = line.IndexOf(':');
								if (colon >= 0)
									return line.Substring(colon + 1).Trim();
							}
						}
					}
				}
				catch (IOException)
				{
				}
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}
	}
}
