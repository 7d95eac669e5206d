using UnityEngine;

/// <summary>
/// How capable the device is, as a grade from 1 to 10 made from its processor count and memory.
/// </summary>
public static class Device
{
	public static int Quality {
		get {
			int byCores = SystemInfo.processorCount * 2;
			int byMemory = SystemInfo.systemMemorySize / 512;
			return System.Math.Clamp(System.Math.Min(byCores, byMemory), 1, 10);
		}
	}
}
