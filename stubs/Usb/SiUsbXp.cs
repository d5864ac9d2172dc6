// Stands in for the Silicon Labs USBXpress host library (SiUSBXp.dll) that SI_USB calls: the
// functions SI_USB uses, with the library's status codes. Device 0 is the pty of
// GALVONOR_USB_PORT (UsbLine): SI_Write sends to the servo simulator, SI_Read returns what it
// answered. A pty that went away (socat ended) reads as a device without power: SI_DEVICE_IO_FAILED.
using System;
using System.IO;
using System.IO.Ports;

namespace GalvoNor
{
    internal static class SiUsbXp
    {
        public const int SI_SUCCESS = 0x00;
        public const int SI_DEVICE_NOT_FOUND = 0xFF;
        public const int SI_INVALID_HANDLE = 0x01;
        public const int SI_READ_ERROR = 0x02;
        public const int SI_WRITE_ERROR = 0x04;
        public const int SI_DEVICE_IO_FAILED = 0x08;
        public const int SI_READ_TIMED_OUT = 0x0D;
        public const int SI_WRITE_TIMED_OUT = 0x0E;

        private static readonly IntPtr HANDLE = new IntPtr(1);
        private static SerialPort device;
        private static int readTimeout = 1000, writeTimeout = 1000;

        public static int SI_GetNumDevices(ref uint numDevices)
        {
            numDevices = UsbLine.IsPresent ? 1u : 0u;
            return SI_SUCCESS;
        }

        public static int SI_Open(uint deviceNum, ref IntPtr handle)
        {
            if (deviceNum != 0 || !UsbLine.IsPresent)
                return SI_DEVICE_NOT_FOUND;
            try
            {
                if (device == null)
                    device = UsbLine.Open(readTimeout);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return SI_DEVICE_IO_FAILED;
            }
            handle = HANDLE;
            return SI_SUCCESS;
        }

        public static int SI_Close(IntPtr handle)
        {
            if (handle != HANDLE || device == null)
                return SI_INVALID_HANDLE;
            device.Close();
            device = null;
            return SI_SUCCESS;
        }

        /// <summary>Timeouts of SI_Read and SI_Write, in ms.</summary>
        public static int SI_SetTimeouts(uint readTimeoutMs, uint writeTimeoutMs)
        {
            readTimeout = (int)readTimeoutMs;
            writeTimeout = (int)writeTimeoutMs;
            return SI_SUCCESS;
        }

        public static int SI_FlushBuffers(IntPtr handle, byte flushTransmit, byte flushReceive)
        {
            return call(handle, SI_DEVICE_IO_FAILED, SI_DEVICE_IO_FAILED, delegate
            {
                if (flushTransmit != 0)
                    device.DiscardOutBuffer();
                if (flushReceive != 0)
                    device.DiscardInBuffer();
            });
        }

        public static int SI_Write(IntPtr handle, byte[] buffer, uint numBytesToWrite, ref uint numBytesWritten, IntPtr overlapped)
        {
            numBytesWritten = 0;
            int status = call(handle, SI_WRITE_ERROR, SI_WRITE_TIMED_OUT, delegate
            {
                device.WriteTimeout = writeTimeout;
                device.Write(buffer, 0, (int)numBytesToWrite);
            });
            if (status == SI_SUCCESS)
                numBytesWritten = numBytesToWrite;
            return status;
        }

        /// <summary>
        /// Reads the bytes available, up to numBytesToRead, waiting up to the read timeout for the
        /// first; SI_READ_TIMED_OUT when none came.
        /// </summary>
        public static int SI_Read(IntPtr handle, byte[] buffer, uint numBytesToRead, ref uint numBytesReturned, IntPtr overlapped)
        {
            int read = 0;
            int status = call(handle, SI_READ_ERROR, SI_READ_TIMED_OUT, delegate
            {
                device.ReadTimeout = readTimeout;
                read = device.Read(buffer, 0, (int)numBytesToRead);
            });
            numBytesReturned = (uint)read;
            return status;
        }

        private static int call(IntPtr handle, int errorStatus, int timedOutStatus, Action action)
        {
            if (handle != HANDLE || device == null)
                return SI_INVALID_HANDLE;
            if (!UsbLine.IsPresent)
                return SI_DEVICE_IO_FAILED;
            try
            {
                action();
                return SI_SUCCESS;
            }
            catch (TimeoutException)
            {
                return timedOutStatus;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
            {
                return errorStatus;
            }
        }
    }
}
