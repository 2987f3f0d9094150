/*
 * Reads the device's hardware identifier through a kernel I/O control call and turns it into an
 * upper-case hex string made of two byte ranges joined by a dash. GetDeviceID grows its output
 * buffer and retries when the call reports the buffer as too small. It then reads offsets and
 * lengths from the buffer's header to pick out the two ranges.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Cylarel.Chart.CF.Licensing
{
	public static class WCE
	{
		[DllImport("coredll", SetLastError = true)]
		public static extern void GetSystemInfo(out SystemInfo pSI);

		[DllImport("coredll.dll", SetLastError=true)]
		static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf,
			int nInBufSize,
			byte[] lpOutBuf,
			int nOutBufSize,
			ref int lpBytesReturned);

		// Define the DeviceIoControl function code.
		private const int METHOD_BUFFERED = 0;
		private const int FILE_ANY_ACCESS = 0;
		private const int FILE_DEVICE_HAL = 0x00000101;

		private const int ERROR_NOT_SUPPORTED = 50;
		private const int ERROR_INSUFFICIENT_BUFFER = 122;

		// Define the device I/O control code.
		private const int IOCTL_HAL_GET_DEVICEID = (((FILE_DEVICE_HAL) << 16) |
			((FILE_ANY_ACCESS) << 14) | ((21) << 2) | (METHOD_BUFFERED));

		public static string GetDeviceID()
		{
			// Twenty bytes hold exactly the five 32-bit header fields read below: the size at 0,
			// then offsets and sizes at 4, 8, 12 and 16. A call that needs more room falls into
			// the ERROR_INSUFFICIENT_BUFFER branch of the loop.
			byte[] oRawDeviceIdBuffer = new byte[20];

			int iActualDeviceIdSize;
			bool completed = false;
			int deviceIdSize = oRawDeviceIdBuffer.Length;
			// The first int of the output buffer carries the buffer's length into the call, and it
			// is written again after every reallocation.
			BitConverter.GetBytes(deviceIdSize).CopyTo(oRawDeviceIdBuffer, 0);
			iActualDeviceIdSize = 0;

			while (!completed)
			{
				if (KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0,
						oRawDeviceIdBuffer, deviceIdSize, ref iActualDeviceIdSize))
				{
					completed = true;
				}
				else
				{
					int error = Marshal.GetLastWin32Error();
					switch (error)
					{
						case ERROR_NOT_SUPPORTED:
							throw new NotSupportedException(
								"IOCTL_HAL_GET_DEVICEID is not supported on this device",
								new Win32Exception(error));

						case ERROR_INSUFFICIENT_BUFFER:
							// The API told you how much space you need. Go reallocate your buffer
							//  and retry.
							deviceIdSize = BitConverter.ToInt32(oRawDeviceIdBuffer, 0);
							// The reported size becomes the new buffer length and is written back
							// into the first four bytes, as at the start, before the loop calls
							// again.
							oRawDeviceIdBuffer = new byte[deviceIdSize];
							BitConverter.GetBytes(deviceIdSize).CopyTo(oRawDeviceIdBuffer, 0);
							break;
						default:
							throw new Win32Exception(error, "Unexpected error");
					}
				}
			}

			// The header says where each ID lies in the buffer and how many bytes it has. For
			// example, a preset ID of bytes 0A FF and a platform ID of byte 01 produce "0AFF-01".
			int dwPresetIDOffset = BitConverter.ToInt32(oRawDeviceIdBuffer, 4);
			int dwPresetIDSize = BitConverter.ToInt32(oRawDeviceIdBuffer, 8);
			int dwPlatformIDOffset = BitConverter.ToInt32(oRawDeviceIdBuffer, 12);
			int dwPlatformIDSize = BitConverter.ToInt32(oRawDeviceIdBuffer, 16);

			StringBuilder oSB = new StringBuilder();
			for (int i = dwPresetIDOffset; i < (dwPresetIDOffset+dwPresetIDSize); i++)
			{
				oSB.Append(String.Format("{0:X2}", oRawDeviceIdBuffer[i]));
			}
			oSB.Append("-");
			for (int i = dwPlatformIDOffset; i < (dwPlatformIDOffset + dwPlatformIDSize); i++)
			{
				oSB.Append(String.Format("{0:X2}", oRawDeviceIdBuffer[i]));
			}

			return oSB.ToString();
		}
	}
}
