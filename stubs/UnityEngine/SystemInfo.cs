// Stand-in of the Unity engine (SystemInfo), written for this project: the machine as .NET sees it
// (operating system, processor, memory) and, as there is no GPU here, a null graphics device.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		/// <summary>The model name that /proc/cpuinfo gives, else the architecture.</summary>
		public static string processorType {
			get {
				try {
					if (File.Exists("/proc/cpuinfo")) {
						var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"));
						if (line != null) return line.Substring(line.IndexOf(':') + 1).Trim();
					}
				}
				catch (IOException) { }
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}
		/// <summary>In MB: the memory this process may use, as the runtime reads it.</summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

		public static string graphicsDeviceName => "Null Device";
		public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
		public static string graphicsDeviceVersion => "NULL 1.0";
		public static int graphicsMemorySize => 0;
		public static int graphicsShaderLevel => 0;
		/// <summary>The stand-in's render textures hold any format.</summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
}
