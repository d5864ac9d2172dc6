using System;
using System.IO;
using System.IO.USB;

namespace GalvoNor
{
    /// <summary>
    /// The TRC servo's USB device (SDH) over PrivaraUsb: one Modbus ASCII frame out and its reply
    /// frame back per Transaction.
    /// </summary>
    internal class TRC_USB : IUsbDriver
    {
        private bool forcedClose;
        private bool forceAvailable;

        public bool IsOpen
        {
            get { return PrivaraUsb.IsInitialized && (forceAvailable || PrivaraUsb.PrivaraUsb_IsAvailable()); }
        }

        /// <summary>
        /// Closed by the program (Close), not by the device going away.
        /// </summary>
        public bool ForcedClose
        {
            get { return forcedClose; }
        }

        public bool Open()
        {
            forcedClose = false;
            return PrivaraUsb.PrivaraUsb_Initialize() && PrivaraUsb.PrivaraUsb_Connect();
        }

        public void Close()
        {
            if (PrivaraUsb.IsInitialized)
            {
                PrivaraUsb.PrivaraUsb_Disconnect();
                PrivaraUsb.PrivaraUsb_Disposed();
            }
            forcedClose = true;
        }

        public void ForceAvailable(bool available)
        {
            forceAvailable = available;
        }

        /// <summary>
        /// Reads (functions 03, 04) go as read frames, writes as write frames. PrivaraUsb gives the
        /// reply's length, 0 when it failed; the cause is then the exception it caught by this call.
        /// </summary>
        public void Transaction(byte[] request, byte[] response, bool flag)
        {
            Exception before = PrivaraUsb.Exception;
            int length = request[3] == '0' && (request[4] == '3' || request[4] == '4') ? PrivaraUsb.PrivaraUsb_ReadFrame(request, response)
                : PrivaraUsb.PrivaraUsb_WriteFrame(request, response);
            if (length == response.Length)
                return;
            Exception cause = PrivaraUsb.Exception == before ? null : PrivaraUsb.Exception;
            if (cause is TimeoutException || (length == 0 && cause == null))
                throw new TimeoutException();
            // A longer reply does not fit in response (ArgumentException), a shorter one comes back short.
            if (cause == null || cause is ArgumentException)
                throw new InvalidOperationException(GlobalVariable.MessageString[70] + (cause == null ? length + " / " + response.Length + " bytes" : cause.Message));
            throw new IOException(GlobalVariable.MessageString[70] + cause.Message, cause);
        }
    }
}
