using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string operatingSystem { get; set; }
		public static string deviceModel { get; set; }
		public static int systemMemorySize { get; set; }
		public static int graphicsMemorySize { get; set; }
		public static int graphicsDeviceID { get; set; }
		public static int graphicsDeviceVendorID { get; set; }
		public static string graphicsDeviceVersion { get; set; }
		public static int graphicsPixelFillrate { get; set; }
		public static int graphicsShaderLevel { get; set; }
		public static bool supportsComputeShaders { get; set; }
		public static bool supportsRenderTextures { get; set; }
		public static string processorType { get; set; }
		public static int processorCount { get; set; }
		public static bool supportsAccelerometer { get; set; }
		public static bool supportsGyroscope { get; set; }
		public static bool supportsLocationService { get; set; }
	}
}
