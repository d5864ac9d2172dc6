using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace GalvoNor
{
    /// <summary>
    /// Communication for SDH and SDAP. The forms pass SDA addresses (group &lt;&lt; 8 | command);
    /// each is looked up by address in the base (SDA) configuration file, and the item of that
    /// name in the current model's file gives the address sent. An address with no entry is sent
    /// unchanged. RS232 frames are CommunicationActivator's; USB frames are ModbusDataBuilder's.
    /// </summary>
    internal class CommunicationAdapter : ICommunication
    {
        private readonly CommunicationActivator activator = new CommunicationActivator();

        /// <summary>
        /// The current model's address for the SDA address group &lt;&lt; 8 | command.
        /// </summary>
        public static int TranslateAddress(int group, int command)
        {
            int address = group << 8 | command;
            // "=0x0301," matches the address field only, so 0x0301 cannot match 0x03010.
            string itemName = CommunicationUtility.GetConfigurationItemName(CommunicationUtility.GetBaseConfigurationFilePath(),
                string.Empty, CommunicationUtility.SPLITTER_CONFIG_ITEM + "0x" + address.ToString("X4") + CommunicationUtility.SPLITTER_CONFIG_ITEM_VALUE);
            string filePath = CommunicationUtility.GetConfigurationFilePath();
            if (itemName.Length == 0 || !File.Exists(filePath))
                return address;
            foreach (string line in File.ReadAllLines(filePath))
            {
                string section = line.Trim();
                if (!section.StartsWith(CommunicationUtility.MARK_CONFIG_SECTION_LEFT))
                    continue;
                section = section.Substring(1, section.Length - 2);
                string value = CommunicationUtility.GetConfigurationItemValue(filePath, section, itemName, CommunicationUtility.INDEX_CONFIG_ITEM_VALUE_ADDRESS);
                if (value.Length > 2)
                    return int.Parse(value.Substring(2), NumberStyles.HexNumber);
            }
            return address;
        }

        public bool ASCII_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg)
        {
            int address = TranslateAddress(group, command);
            return activator.ASCII_PCtoDSP(address >> 8, address & 0xFF, ref write_data, offset, count, out errMsg);
        }

        public bool RTU_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg)
        {
            int address = TranslateAddress(group, command);
            return activator.RTU_PCtoDSP(address >> 8, address & 0xFF, ref write_data, offset, count, out errMsg);
        }

        public bool ASCII_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg)
        {
            int address = TranslateAddress(group, command);
            return activator.ASCII_DSPtoPC(address >> 8, address & 0xFF, ref saveBuf, offset, count, out errMsg);
        }

        public bool RTU_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg)
        {
            int address = TranslateAddress(group, command);
            return activator.RTU_DSPtoPC(address >> 8, address & 0xFF, ref saveBuf, offset, count, out errMsg);
        }

        /// <summary>
        /// Four characters are one word; eight (a block write "000204" + low word + high word,
        /// as CommunicationActivator takes it) are the two-word write; other counts write N words.
        /// </summary>
        public bool USB_PCToDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg)
        {
            int address = TranslateAddress(group, command);
            byte[] request;
            if (count == 4)
                request = ModbusDataBuilder.ToWrite1WordPackage(address, toWords(write_data, offset, 1)[0]);
            else if (count == 8)
                request = ModbusDataBuilder.ToWrite2WordPackage(address, toWords(write_data, offset + 6, 2));
            else
                request = ModbusDataBuilder.ToWriteNWordPackage(address, toWords(write_data, offset, count / 4));
            // A single write is echoed; the two-word and block writes answer in 17 bytes.
            byte[] response = new byte[request[4] == '6' ? request.Length : 17];
            if (!usbTransaction(request, response, 70, "寫", out errMsg))
                return false;
            for (int i = 0; i < 13; i++)
            {
                if (request[i] != response[i])
                {
                    errMsg = GlobalVariable.MessageString[70] + "寫";
                    return false;
                }
            }
            return true;
        }

        public bool USB_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg)
        {
            byte[] request = ModbusDataBuilder.ToReadNWordPackage(TranslateAddress(group, command), count / 4);
            byte[] response = new byte[11 + count];
            if (!usbTransaction(request, response, 70, "讀", out errMsg))
                return false;
            byte[] lrc = ModbusDataBuilder.GetLrc(response, 1, response.Length - 4);
            if (response[0] != request[0] || response[3] != request[3] || response[4] != request[4]
                || lrc[0] != response[response.Length - 4] || lrc[1] != response[response.Length - 3])
            {
                errMsg = GlobalVariable.MessageString[70] + "讀";
                return false;
            }
            Array.Copy(response, 7, saveBuf, offset, count);
            return true;
        }

        private static short[] toWords(byte[] data, int offset, int wordsCount)
        {
            short[] words = new short[wordsCount];
            for (int i = 0; i < wordsCount; i++)
                words[i] = short.Parse(Encoding.ASCII.GetString(data, offset + 4 * i, 4), NumberStyles.HexNumber);
            return words;
        }

        /// <summary>
        /// One exchange through GlobalVariable.USB, tried three times on a timeout, with the
        /// messages CommunicationActivator gives.
        /// </summary>
        private static bool usbTransaction(byte[] request, byte[] response, int message, string direction, out string errMsg)
        {
            errMsg = string.Empty;
            if (!GlobalVariable.USB.IsOpen)
            {
                errMsg = GlobalVariable.MessageString[GlobalVariable.USB.ForcedClose ? 67 : 69];
                return false;
            }
            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 1);
            try
            {
                for (int retry = 0; retry < 3; retry++)
                {
                    try
                    {
                        GlobalVariable.USB.Transaction(request, response, true);
                        return true;
                    }
                    catch (TimeoutException)
                    {
                    }
                }
                errMsg = GlobalVariable.MessageString[message] + direction;
            }
            catch (InvalidOperationException ex)
            {
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            catch (SI_USB.PowerOffException ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 0);
            }
            return false;
        }
    }
}
