using System;
using System.Collections.Generic;
using System.IO;

namespace GalvoNor
{
    /// <summary>
    /// The program's wrapper of the Silicon Labs USBXpress device (SDA, SDB, SDAP): device 0 of
    /// the USBXpress library, one Modbus ASCII frame out and its reply frame back per Transaction.
    /// </summary>
    internal class SI_USB : IUsbDriver
    {
        /// <summary>
        /// Thrown by Transaction when the device was closed for lack of power.
        /// </summary>
        public class PowerOffException : Exception
        {
            public PowerOffException(string message) : base(message) { }
        }

        /// <summary>Read and write timeouts of the device, in ms.</summary>
        private const uint TIMEOUT = 300;
        private const byte LF = (byte)'\n';

        private IntPtr handle = IntPtr.Zero;
        private bool forcedClose;
        private bool forceAvailable;

        /// <summary>
        /// Open, and the device still plugged in (powered by USB, it goes with the cable), unless
        /// ForceAvailable(true) holds it available.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                uint numDevices = 0;
                return handle != IntPtr.Zero && (forceAvailable || SiUsbXp.SI_GetNumDevices(ref numDevices) == SiUsbXp.SI_SUCCESS && numDevices > 0);
            }
        }

        /// <summary>
        /// Closed by the program (Close), not for lack of power.
        /// </summary>
        public bool ForcedClose
        {
            get { return forcedClose; }
        }

        public bool Open()
        {
            uint numDevices = 0;
            if (SiUsbXp.SI_GetNumDevices(ref numDevices) != SiUsbXp.SI_SUCCESS || numDevices == 0)
                return false;
            if (SiUsbXp.SI_Open(0, ref handle) != SiUsbXp.SI_SUCCESS)
            {
                handle = IntPtr.Zero;
                return false;
            }
            SiUsbXp.SI_SetTimeouts(TIMEOUT, TIMEOUT);
            forcedClose = false;
            return true;
        }

        public void Close()
        {
            if (handle != IntPtr.Zero)
                SiUsbXp.SI_Close(handle);
            handle = IntPtr.Zero;
            forcedClose = true;
        }

        public void ForceAvailable(bool available)
        {
            forceAvailable = available;
        }

        /// <summary>
        /// Writes request and reads the reply up to its LF into response.
        /// </summary>
        public void Transaction(byte[] request, byte[] response, bool flag)
        {
            uint count = 0;
            check(SiUsbXp.SI_FlushBuffers(handle, 1, 1));
            check(SiUsbXp.SI_Write(handle, request, (uint)request.Length, ref count, IntPtr.Zero));
            List<byte> reply = new List<byte>();
            byte[] buffer = new byte[response.Length + 1];
            while (reply.Count == 0 || reply[reply.Count - 1] != LF)
            {
                check(SiUsbXp.SI_Read(handle, buffer, (uint)buffer.Length, ref count, IntPtr.Zero));
                for (int i = 0; i < count; i++)
                    reply.Add(buffer[i]);
            }
            if (reply.Count != response.Length)
                throw new InvalidOperationException(GlobalVariable.MessageString[70] + reply.Count + " / " + response.Length + " bytes");
            reply.CopyTo(response);
        }

        private void check(int status)
        {
            switch (status)
            {
                case SiUsbXp.SI_SUCCESS:
                    return;
                case SiUsbXp.SI_READ_TIMED_OUT:
                case SiUsbXp.SI_WRITE_TIMED_OUT:
                    throw new TimeoutException();
                case SiUsbXp.SI_DEVICE_IO_FAILED:
                    // The device lost its power (the cable went): the handle is gone with it.
                    SiUsbXp.SI_Close(handle);
                    handle = IntPtr.Zero;
                    forcedClose = false;
                    throw new PowerOffException(GlobalVariable.MessageString[69]);
                default:
                    throw new IOException(GlobalVariable.MessageString[70] + "USBXpress 0x" + status.ToString("X2"));
            }
        }
    }
}
