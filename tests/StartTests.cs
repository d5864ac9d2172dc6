/*
 * Checks that MainForm passes ContinuingCommunicationFlag changes to its function children, that
 * ModbusDataBuilder builds ASCII frames, and that CommunicationUtility finds items in
 * data/Sample.ini.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using GalvoNor;
using Xunit;

namespace GalvoNor.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Each hook appends a token, so both the order and the number of calls show in one string.
        /// </summary>
        private class RecordingForm : FunctionForm
        {
            public readonly StringBuilder Calls = new StringBuilder();
            public override void ContinuingCommunicationFlagIsSet() { Calls.Append("set;"); }
            public override void ContinuingCommunicationFlagIsCleared() { Calls.Append("cleared;"); }
        }

        [Fact]
        public void ContinuingCommunicationFlagNotifiesEachFunctionChild()
        {
            using (MainForm mainForm = new MainForm())
            {
                // Making the form an MDI child of mainForm puts it among the children the flag
                // setter reaches.
                RecordingForm child = new RecordingForm { MdiParent = mainForm };
                mainForm.Show();
                child.Show();
                mainForm.ContinuingCommunicationFlag = true;
                mainForm.ContinuingCommunicationFlag = false;
                // Exactly one notification for each change, in the order the flag was changed.
                Assert.Equal("set;cleared;", child.Calls.ToString());
                Assert.False(mainForm.ContinuingCommunicationFlag);
            }
        }

        [Fact]
        public void ModbusDataBuilderFramesCarryTheirLrc()
        {
            // The expected frame is ':', station 01, function 03, address 0100, count 0002, a
            // check byte and CRLF.
            Assert.Equal(":010301000002F9\r\n", Encoding.ASCII.GetString(ModbusDataBuilder.ToReadNWordPackage(0x0100, 2)));
            // -1 is sent in two's complement
            Assert.Equal(":01060100FFFFFA\r\n", Encoding.ASCII.GetString(ModbusDataBuilder.ToWrite1WordPackage(0x0100, -1)));
            // A write of three words uses function 10 with byte count 06, followed by the words
            // 0001, 0002 and 0003.
            Assert.Equal(":01100100000306000100020003DF\r\n", Encoding.ASCII.GetString(ModbusDataBuilder.ToWriteNWordPackage(0x0100, new short[] { 1, 2, 3 })));
        }

        [Fact]
        public void CommunicationUtilityFindsItemNameAndValue()
        {
            string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "Sample.ini");
            // The lookup works both ways: the address 0x030A gives the name PA10, and that name
            // gives back its address and word length.
            Assert.Equal("PA10", CommunicationUtility.GetConfigurationItemName(file, "PA", "0x030A"));
            Assert.Equal("0x030A", CommunicationUtility.GetConfigurationItemValue(file, "PA", "PA10", CommunicationUtility.INDEX_CONFIG_ITEM_VALUE_ADDRESS));
            Assert.Equal("2", CommunicationUtility.GetConfigurationItemValue(file, "PA", "PA10", CommunicationUtility.INDEX_CONFIG_ITEM_VALUE_WORDS_LENGTH));
            // An item that is missing yields an empty string, not null.
            Assert.Equal(string.Empty, CommunicationUtility.GetConfigurationItemValue(file, "PA", "PA99", 0));
        }
    }
}
