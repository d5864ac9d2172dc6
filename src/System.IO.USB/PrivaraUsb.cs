using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;

namespace System.IO.USB
{
    /// <summary>
    /// 專為TRC servo提供給外部使用的USB driver程式
    /// </summary>
    [Serializable()]
    public class PrivaraUsb : Component
    {
        /// <summary>
        /// The Vendor ID for USB device in en5600v3
        /// </summary>
        private static readonly Int32 PRIVARA_SERVO_USB_VID = 0x07a5;

        /// <summary>
        /// The Product ID for USB device in en5600v3
        /// </summary>
        private static readonly Int32 PRIVARA_SERVO_USB_PID = 0x1210;

        /// <summary>
        /// The interface GUID for USB device in en5600v3
        /// </summary>
        private static readonly Guid PRIVARA_SERVO_USB_GUID = new Guid("b0244c35-dac0-45be-8767-a168a2c049b2");

        /// <summary>
        /// Delay time in ms to wait for data ready
        /// </summary>
        private const int MILLISECONDS_TIMEOUT = 100;

        /// <summary>
        /// MODBUS index
        /// </summary>
        private const int MODBUS_INDEX_STX = 0;
        private const int MODBUS_INDEX_CMD = 3;
        private const int MODBUS_INDEX_DATA = 5;

        /// <summary>
        /// MODBUS section length
        /// </summary>
        private const int MODBUS_LENGTH_STX = 1;
        private const int MODBUS_LENGTH_ADR = 2;
        private const int MODBUS_LENGTH_CMD = 2;
        private const int MODBUS_LENGTH_LRC = 2;
        private const int MODBUS_LENGTH_CRLF = 2;
        /// <summary>
        /// The shortest frame is STX 1 + address 2 + command 2 + LRC 2 + CR LF 2, which is 9 bytes.
        /// </summary>
        private const int MODBUS_MIN_LENGTH_PACKAGE = 9;

        /// <summary>
        /// Minus one marks a missing value.
        /// </summary>
        private const int NULL_VALUE = -1;

        /// <summary>
        /// Servo section length
        /// </summary>
        private const int SERVO_LENGTH_ADDRESS = 4;
        private const int SERVO_LENGTH_DATA_COUNT_WORDS = 4;
        private const int SERVO_LENGTH_DATA_COUNT_BYTES = 2;
        private const int SERVO_LENGTH_WORD_BYTES = 2;
        private const int SERVO_LENGTH_DATA_BYTES = 4;

        private const int SERVO_STEP_ADDRESS = 2;

        /// <summary>
        /// The STX for MODBUS package
        /// </summary>
        private const byte MODBUS_STX = 0x3A;

        /// <summary>
        /// The CR for MODBUS package
        /// </summary>
        private const byte MODBUS_CR = 0x0D;

        /// <summary>
        /// The LF for MODBUS package
        /// </summary>
        private const byte MODBUS_LF = 0x0A;

        /// <summary>
        /// The address for MODBUS package
        /// </summary>
        private const string MODBUS_ADR = "01";

        /// <summary>
        /// Command for read N words
        /// </summary>
        private const string MODBUS_CMD_READ_N_WORD = "03";

        /// <summary>
        /// Command for read-only
        /// </summary>
        private const string MODBUS_CMD_READ_ONLY = "04";

        /// <summary>
        /// Command for write one word
        /// </summary>
        private const string MODBUS_CMD_WRITE_1_WORD = "06";

        /// <summary>
        /// Command for write N words
        /// </summary>
        private const string MODBUS_CMD_WRITE_N_WORD = "10";

        private const string SPACE = "    ";

        private const string CR = "CR";

        private const string LF = "LF";

        #region Property
        public static bool IsInitialized
        {
            get { return isInitialized; }
        }

        public static int WordsCount
        {
            get { return wordsCount; }
            set { wordsCount = value; }
        }

        /// <summary>
        /// Holds the last exception caught by any call. A later successful call does not clear it.
        /// </summary>
        public static Exception Exception
        {
            get { return exception; }
        }

        #endregion Property

        #region Construction

        /// <summary>
        /// USB EN5600v3 device handler
        /// </summary>
        static WinUsbHandler winUsb = null;

        /// <summary>
        /// Whether the USB driver is initialized
        /// </summary>
        static bool isInitialized = false;

        /// <summary>
        /// Words count to read
        /// </summary>
        static int wordsCount = 1;

        static Exception exception = null;

        #endregion Construction

        #region Methods

        /// <summary>
        /// Builds a read request as ASCII hex: ':' then "01" (address), "03" (command), four
        /// address digits, four count digits, two LRC digits, then CR LF. For address 0 and one
        /// word the frame is ":010300000001FB" followed by CR LF.
        /// </summary>
        static byte[] getModbusReadNWordsPackage(int address, int wordsCount)
        {
            List<byte> package = new List<byte>();
            package.Add(MODBUS_STX);

            package.Add((byte)MODBUS_ADR[0]);
            package.Add((byte)MODBUS_ADR[1]);

            package.Add((byte)MODBUS_CMD_READ_N_WORD[0]);
            package.Add((byte)MODBUS_CMD_READ_N_WORD[1]);

            // Only the first four hex digits are sent, so the address must fit in 0..0xFFFF. A
            // larger value such as 0x12345 formats as "12345" and sends "1234".
            byte[] data = Encoding.ASCII.GetBytes(address.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
            package.AddRange(data);

            // The count is formatted with the same four-digit width as the address.
            data = Encoding.ASCII.GetBytes(wordsCount.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
            package.AddRange(data);

            data = getLrcBytes(package.ToArray());
            package.AddRange(data);

            package.Add(MODBUS_CR);
            package.Add(MODBUS_LF);

            return package.ToArray();
        }

        static byte[] getModbusWrite1WordPackage(int address, short word)
        {
            List<byte> package = new List<byte>();
            package.Add(MODBUS_STX);

            package.Add((byte)MODBUS_ADR[0]);
            package.Add((byte)MODBUS_ADR[1]);

            package.Add((byte)MODBUS_CMD_WRITE_1_WORD[0]);
            package.Add((byte)MODBUS_CMD_WRITE_1_WORD[1]);

            byte[] data = Encoding.ASCII.GetBytes(address.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
            package.AddRange(data);

            // X4 on a short always gives exactly four digits; a negative word is written in two's
            // complement, so -1 becomes "FFFF".
            data = Encoding.ASCII.GetBytes(word.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
            package.AddRange(data);

            data = getLrcBytes(package.ToArray());
            package.AddRange(data);

            package.Add(MODBUS_CR);
            package.Add(MODBUS_LF);

            return package.ToArray();
        }

        static byte[] getModbusWrite2WordPackage(int address, short[] words)
        {
            List<byte> package = new List<byte>();
            package.Add(MODBUS_STX);

            package.Add((byte)MODBUS_ADR[0]);
            package.Add((byte)MODBUS_ADR[1]);

            package.Add((byte)MODBUS_CMD_WRITE_N_WORD[0]);
            package.Add((byte)MODBUS_CMD_WRITE_N_WORD[1]);

            byte[] data = Encoding.ASCII.GetBytes(address.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
            package.AddRange(data);

            // The frame always carries exactly two data words. A shorter array is padded with
            // zeros and a longer one loses its extra words.
            if(words.Length != 2) Array.Resize(ref words, 2);
            // Write N words names the word count and then the byte count: "0002" "04".
            data = Encoding.ASCII.GetBytes(words.Length.ToString("X4").ToCharArray(), 0, SERVO_LENGTH_DATA_COUNT_WORDS);
            package.AddRange(data);
            data = Encoding.ASCII.GetBytes((words.Length * SERVO_LENGTH_WORD_BYTES).ToString("X2").ToCharArray(), 0, SERVO_LENGTH_DATA_COUNT_BYTES);
            package.AddRange(data);
            for (int i = 0; i < words.Length; i++)
            {
                data = Encoding.ASCII.GetBytes(words[i].ToString("X4").ToCharArray(), 0, SERVO_LENGTH_ADDRESS);
                package.AddRange(data);
            }

            data = getLrcBytes(package.ToArray());
            package.AddRange(data);

            package.Add(MODBUS_CR);
            package.Add(MODBUS_LF);

            return package.ToArray();
        }

        /// <summary>
        /// Computes the Modbus ASCII LRC, returned as two ASCII hex digits. A leading ':' is
        /// skipped, each following pair of characters is read as one hex byte and the bytes are
        /// summed modulo 256, and the two's complement of the sum is taken. For ":010300000001" the
        /// sum is 01+03+00+00+00+01 = 5, ~5 = 0xFA, +1 = 0xFB, giving "FB".
        /// </summary>
        static byte[] getLrcBytes(byte[] package)
        {
            byte[] lrc = new byte[MODBUS_LENGTH_LRC];

            // A null package, or one of two bytes or fewer, returns two zero bytes rather than
            // digits.
            if (package != null && package.Length > 2)
            {
                byte checkSum = 0, data = 0;
                int startIndex = package[MODBUS_INDEX_STX] == MODBUS_STX ? MODBUS_LENGTH_STX : 0;
                // 每兩碼解析為一個byte並加總
                for (int i = startIndex; i < package.Length; i += SERVO_LENGTH_WORD_BYTES)
                {
                    // A pair that is not valid hex is left out of the sum instead of failing.
                    if (byte.TryParse(Encoding.ASCII.GetString(package, i, SERVO_LENGTH_WORD_BYTES), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data))
                        checkSum += data;
                }

                // 取得驗證碼(2's Complement)
                checkSum = (byte)~checkSum;
                // The byte addition wraps, so a sum of 0 yields an LRC of 0 ("00").
                checkSum++;

                // 兩碼為一個byte的hex string
                lrc = Encoding.ASCII.GetBytes((((byte)(checkSum & 0XFF)).ToString("X" + SERVO_LENGTH_WORD_BYTES)).ToCharArray(), 0, SERVO_LENGTH_WORD_BYTES);
            }

            return lrc;
        }

        /// <summary>
        /// Reads a function-03 reply, ':' 01 03 NN followed by NN/2 words of four hex digits each.
        /// Any reply that is null, shorter than 13 bytes or not starting with ':' gives an empty
        /// array.
        /// </summary>
        static short[] getModbusReadNWordsResponseData(byte[] package)
        {
            if (package == null) return new short[0];
            // Thirteen is the size of the smallest reply: STX 1 + address 2 + command 2 + byte
            // count 2 + one word 4 + LRC 2.
            if (package.Length < 13) return new short[0];
            if (package[MODBUS_INDEX_STX] != MODBUS_STX) return new short[0];

            int dataBytes = 0;
            if (!int.TryParse(Encoding.ASCII.GetString(package, MODBUS_INDEX_DATA, SERVO_LENGTH_DATA_COUNT_BYTES), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dataBytes))
                return new short[0];

            // The byte count is given in data bytes, and each word has two bytes, so "04" means
            // two words.
            int count = dataBytes / SERVO_LENGTH_WORD_BYTES;

            short[] responseData = new short[count];
            for (int i = 0; i < count; i++)
            {
                // Word i starts after STX, address, command and the two count digits, that is at 7
                // + 4*i. Reply ":01030212 34…" yields one word, 0x1234.
                int index = SERVO_LENGTH_WORD_BYTES * 2 * i + MODBUS_INDEX_DATA + SERVO_LENGTH_DATA_COUNT_BYTES;
                string word = Encoding.ASCII.GetString(package, index, SERVO_LENGTH_WORD_BYTES * 2);

                short value = 0;
                // With HexNumber, "FFFF" parses to -1. A word that does not parse stays 0 and does
                // not stop the loop.
                if (short.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                    responseData[i] = value;
            }

            return responseData;
        }

        /// <summary>
        /// The reply to a one-word write echoes the address and then the value. The value is read
        /// from the four digits after the echoed address, at index 9.
        /// </summary>
        static short getModbusWrite1WordsResponseData(byte[] package)
        {
            if (package == null) return 0;
            if (package.Length < 13) return 0;
            if (package[MODBUS_INDEX_STX] != MODBUS_STX) return 0;

            int index = MODBUS_INDEX_DATA + SERVO_LENGTH_ADDRESS;
            string word = Encoding.ASCII.GetString(package, index, SERVO_LENGTH_ADDRESS);
            
            short value = 0;
            if (short.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return value;

            return 0;
        }

        /// <summary>
        /// Reads eight hex digits, two words, after the echoed address, as a single int. The first
        /// word forms the high half.
        /// </summary>
        static int getModbusWrite2WordsResponseData(byte[] package)
        {
            if (package == null) return 0;
            if (package.Length < 13) return 0;
            if (package[MODBUS_INDEX_STX] != MODBUS_STX) return 0;

            int index = MODBUS_INDEX_DATA + SERVO_LENGTH_ADDRESS;
            string word = Encoding.ASCII.GetString(package, index, SERVO_LENGTH_DATA_BYTES * 2);

            int value = 0;
            if (int.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return value;

            return 0;
        }

        /// <summary>
        /// Splits the 64-bit value into 16-bit words in the byte order of BitConverter, which on
        /// little-endian Windows puts the lowest word first. For 0x0000000200000001 the result is
        /// {1, 0, 2, 0}.
        /// </summary>
        static short[] toWords(ulong data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            if (bytes.Length % SERVO_LENGTH_WORD_BYTES != 0)
                return new short[0];

            List<short> words = new List<short>();
            for (int startIndex = 0; startIndex < bytes.Length; startIndex += SERVO_LENGTH_WORD_BYTES)
            {
                words.Add(BitConverter.ToInt16(bytes, startIndex));
            }

            return words.ToArray();
        }
        
        /// <summary>
        /// 執行USB data transaction
        /// </summary>
        /// <param name="requestData">欲發送的資料</param>
        /// <param name="responseData">接收回應的資料</param>
        /// <returns>回應的資料長度(byte)</returns>
        static int dataTransaction(byte[] requestData, byte[] responseData)
        {
            if (requestData == null || requestData.Length == 0) return 0;
            if (responseData == null || responseData.Length == 0) return 0;

            try
            {
                // This throws NullReferenceException, which is caught and stored, if no handler
                // has been created by PrivaraUsb_Initialize.
                byte[] data = winUsb.DataTransaction(requestData, 0, requestData.Length);
                if (data == null || data.Length == 0) return 0;

                int length = data.Length;
                Array.Copy(data, responseData, length);

                return length;
            }
            catch (Exception e)
            {
                exception = e;
                return 0;
            }
        }
        
        /// <summary>
        /// 初始化USB driver
        /// </summary>
        /// <returns>初始化成功時回傳</returns>
        public static bool PrivaraUsb_Initialize()
        {
            try
            {
                if (winUsb == null) winUsb = new WinUsbHandler(PRIVARA_SERVO_USB_GUID);
                isInitialized = winUsb.Initialize();
                return isInitialized;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// 連接USB
        /// </summary>
        /// <returns></returns>
        public static bool PrivaraUsb_Connect()
        {
            try
            {
                // Connecting before initializing first runs initialization here, so callers can
                // connect directly.
                if (!isInitialized) PrivaraUsb_Initialize();
                return winUsb.Connect();
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// 中斷USB
        /// </summary>
        /// <returns></returns>
        public static bool PrivaraUsb_Disconnect()
        {
            try
            {
                // Before initialization the handler is null; the resulting exception is caught and
                // reported as false.
                return winUsb.Disconnect();
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// 重設USB
        /// </summary>
        /// <returns></returns>
        public static bool PrivaraUsb_Disposed()
        {
            try
            {
                // After this the handler is dropped, and the next Initialize or Connect builds a
                // new one.
                winUsb.Disposed();
                winUsb = null;
                isInitialized = false;
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// 讀取資料
        /// </summary>
        /// <param name="address">資料位址</param>
        /// <param name="data">讀取的資料內容</param>
        /// <returns></returns>
        public static bool PrivaraUsb_ReadData(int address, out ulong data)
        {
            data = 0;

            // The request asks for WordsCount words; the first word read is the lowest 16 bits of
            // data, as the two-word write sends it.
            byte[] requestData = getModbusReadNWordsPackage(address, wordsCount);
            if (requestData == null || requestData.Length == 0) return false;
            try
            {
                byte[] responseData = winUsb.DataTransaction(requestData, 0, requestData.Length);
                if (responseData == null || responseData.Length == 0) return false;

                short[] words = getModbusReadNWordsResponseData(responseData);
                if (words == null || words.Length == 0) return false;
                
                for (int i = words.Length - 1; i >= 0; i--)
                    data = data << 16 | (ushort)words[i];
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// 寫入資料
        /// </summary>
        /// <param name="address">資料位址</param>
        /// <param name="data">寫入的資料</param>
        /// <returns></returns>
        public static bool PrivaraUsb_WriteData(int address, ulong data)
        {
            byte[] requestData = null;
            short[] words = toWords(data);
            
            if (data > ushort.MaxValue)
                requestData = getModbusWrite2WordPackage(address, words);
            else
                requestData = getModbusWrite1WordPackage(address, words[0]);

            if (requestData == null || requestData.Length == 0) return false;
            try
            {
                byte[] responseData = winUsb.DataTransaction(requestData, 0, requestData.Length);
                // Any non-empty reply counts as success; the reply is not parsed or checked.
                if (responseData == null || responseData.Length == 0) return false;
                
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// USB是否可用
        /// </summary>
        /// <returns></returns>
        public static bool PrivaraUsb_IsAvailable()
        {
            // This throws if called before PrivaraUsb_Initialize, because the handler is then
            // null and there is no catch here.
            return winUsb.IsUsbAvailable;
        }

        /// <summary>
        /// 讀取資料
        /// </summary>
        /// <param name="requestData">欲發送的資料</param>
        /// <param name="responseData">接收回應的資料</param>
        /// <returns></returns>
        public static int PrivaraUsb_ReadFrame(byte[] requestData, byte[] responseData)
        {
            // Passes the caller's whole frame through unchanged; the caller supplies STX, LRC and
            // CR LF.
            return dataTransaction(requestData, responseData);
        }

        /// <summary>
        /// 寫入資料
        /// </summary>
        /// <param name="requestData">欲發送的資料</param>
        /// <param name="responseData">接收回應的資料</param>
        /// <returns></returns>
        public static int PrivaraUsb_WriteFrame(byte[] requestData, byte[] responseData)
        {
            return dataTransaction(requestData, responseData);
        }

        #endregion Methods
    }
}
