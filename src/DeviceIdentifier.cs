/*
 * Reads the device identifier from the kernel through KernelIoControl and turns it into text. The
 * text holds the preset part's bytes, a separator, then the platform part's bytes, each byte
 * passed through a format string from ResourceStrings. The call is retried with a larger buffer
 * until it succeeds or fails with any error other than insufficient buffer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Cylarel.Chart.CF.Licensing;

internal static class DeviceIdentifier
{
    private const int METHOD_BUFFERED = 0;
    private const int FILE_ANY_ACCESS = 0;
    private const int FILE_DEVICE_HAL = 257;
    private const int ERROR_NOT_SUPPORTED = 50;
    private const int ERROR_INSUFFICIENT_BUFFER = 122;
    private const int IOCTL_HAL_GET_DEVICEID = 16842836;

    [DllImport("coredll", EntryPoint = "GetSystemInfo", SetLastError = true)]
    public static extern void GetSystemInfo(out SystemInfo pSI);

    [DllImport("coredll.dll", EntryPoint = "KernelIoControl", SetLastError = true)]
    private static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

    public static string GetDeviceID()
    {
        byte[] outbuffer = new byte[20];
        int bytesReturned;
        bool done = false;
        int lastIndex = outbuffer.Length;
        // The first four bytes of the buffer carry its own length into the call.
        BitConverter.GetBytes(lastIndex).CopyTo(outbuffer, 0);
        bytesReturned = 0;
        int ret;

        while (!done)
        {
            if (KernelIoControl(IOCTL_HAL_GET_DEVICEID, System.IntPtr.Zero, 0, outbuffer, lastIndex, ref bytesReturned))
            {
                done = true;
            }
            else
            {
                ret = Marshal.GetLastWin32Error();
                switch (ret)
                {
                    case ERROR_NOT_SUPPORTED:
                        // An unsupported device raises NotSupportedException with the Win32 error
                        // as its inner exception. Any other error raises Win32Exception.
                        throw new NotSupportedException(ResourceStrings.DeviceIdNotSupported, new Win32Exception(ret));
                    case ERROR_INSUFFICIENT_BUFFER:
                        // On a buffer that is too small, the first four bytes are read back as the
                        // size needed. A new buffer of that size is made, and the size is written
                        // into it before the retry.
                        lastIndex = BitConverter.ToInt32(outbuffer, 0);
                        outbuffer = new byte[lastIndex];
                        BitConverter.GetBytes(lastIndex).CopyTo(outbuffer, 0);
                        break;
                    default:
                        throw new Win32Exception(ret, ResourceStrings.DeviceIdError);
                }
            }
        } /* while */
        // After the size come four ints: the offset and length of the preset ID, then the offset
        // and length of the platform ID, in bytes from the buffer start.
        int presetIdOffset = BitConverter.ToInt32(outbuffer, 4);
        int presetIdSize = BitConverter.ToInt32(outbuffer, 8);
        int platformIdOffset = BitConverter.ToInt32(outbuffer, 12);
        int platformIdSize = BitConverter.ToInt32(outbuffer, 16);
        StringBuilder sb = new StringBuilder();
        for (int i = presetIdOffset; i < presetIdOffset + presetIdSize; i++)
        {
            sb.Append(string.Format(ResourceStrings.DeviceIdPresetFormat, outbuffer[i]));
        }
        sb.Append(ResourceStrings.DeviceIdSeparator);
        for (int i = platformIdOffset; i < platformIdOffset + platformIdSize; i++)
        {
            sb.Append(string.Format(ResourceStrings.DeviceIdPlatformFormat, outbuffer[i]));
        }
        return sb.ToString();
    }
}
