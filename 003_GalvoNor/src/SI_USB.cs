using System;

namespace GalvoNor
{
    /// <summary>
    /// The program's wrapper of the Silicon Labs USBXpress device.
    /// </summary>
    internal class SI_USB
    {
        /// <summary>
        /// Thrown by Transaction when the device was closed for lack of power.
        /// </summary>
        public class PowerOffException : Exception
        {
            public PowerOffException(string message) : base(message) { }
        }
    }
}
