/*
 * Each transfer between the PC and the drive's DSP goes through an ICommunication object for the
 * current servo type. The USB, RTU or ASCII call is chosen from the saved settings at the moment
 * of each call, so a settings change applies to the next transfer. Both directions finish in
 * report, which turns a failure into a warning box only when the caller asks.
 */
using System.Windows.Forms;
using GalvoNor.Properties;

namespace GalvoNor
{
    /// <summary>
    /// What the forms call: the current servo type's communication over the device and Modbus
    /// mode of the settings (CommunicationDevice 1 = USB, ModbusMode 1 = RTU, else ASCII).
    /// </summary>
    internal static class Communication
    {
        public static bool PCtoDSP(int group, int command, ref byte[] data, int offset, int count, out string errMsg, bool showMessage = false)
        {
            // The object is requested on every call from GlobalVariable.ServoType, so the servo
            // type in force at that moment decides which protocol class handles the transfer.
            ICommunication communication = CommunicationManager.CreateNewCommunication(GlobalVariable.ServoType);
            // The device setting is checked first: with device 1 the Modbus mode is never
            // consulted.
            bool succeeded = Settings.Default.CommunicationDevice == 1 ? communication.USB_PCToDSP(group, command, ref data, offset, count, out errMsg)
                : Settings.Default.ModbusMode == 1 ? communication.RTU_PCtoDSP(group, command, ref data, offset, count, out errMsg)
                : communication.ASCII_PCtoDSP(group, command, ref data, offset, count, out errMsg);
            return report(succeeded, errMsg, showMessage);
        }

        public static bool DSPtoPC(int group, int command, ref byte[] data, int offset, int count, out string errMsg, bool showMessage = false)
        {
            ICommunication communication = CommunicationManager.CreateNewCommunication(GlobalVariable.ServoType);
            bool succeeded = Settings.Default.CommunicationDevice == 1 ? communication.USB_DSPtoPC(group, command, ref data, offset, count, out errMsg)
                : Settings.Default.ModbusMode == 1 ? communication.RTU_DSPtoPC(group, command, ref data, offset, count, out errMsg)
                : communication.ASCII_DSPtoPC(group, command, ref data, offset, count, out errMsg);
            return report(succeeded, errMsg, showMessage);
        }

        /// <summary>
        /// The result passes through unchanged. When showMessage is false, a failure is silent and
        /// the caller must read errMsg itself.
        /// </summary>
        private static bool report(bool succeeded, string errMsg, bool showMessage)
        {
            if (!succeeded && showMessage)
                MessageBox.Show(errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return succeeded;
        }
    }
}
