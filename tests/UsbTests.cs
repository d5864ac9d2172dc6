using System;
using System.IO.USB;
using System.Text;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    /// <summary>
    /// Communication over USB: the device stand-ins carry the frames over the fixture's second pty
    /// pair (PortNames[1]) to the simulator.
    /// </summary>
    [Collection(ServoSimulatorFixture.Collection)]
    public class UsbTests : IDisposable
    {
        private readonly ServoSimulatorFixture drive;
        private readonly bool online = Settings.Default.Online;

        public UsbTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
            Environment.SetEnvironmentVariable(UsbLine.PortVariable, drive.PortNames[1]);
            Settings.Default.CommunicationDevice = 1;
            Settings.Default.Station = 1;
        }

        public void Dispose()
        {
            GlobalVariable.USB?.Close();
            Settings.Default.CommunicationDevice = 0;
            Settings.Default.Online = online;
            GlobalVariable.ServoType = ServoTypes.SDH;
        }

        // Servo type, the driver going online gives, and the frames the simulator must log: the
        // one-word write (echoed) and the two-word write with its reply (SDH: the adapter's
        // ModbusDataBuilder frames; SDA: CommunicationActivator's block write).
        [Theory]
        [InlineData("SDH", typeof(TRC_USB), ":0106041112349E", ":0110035400020456780009BB", ":01100354000296")]
        [InlineData("SDA", typeof(SI_USB), ":0106041112349E", ":0110035400020456780009BB", ":01100354000296")]
        public void OnlineOverUsbWritesAWordAndATwoWordValueAndReadsThemBack(string servoType, Type driver, params string[] frames)
        {
            GlobalVariable.ServoType = (ServoTypes)Enum.Parse(typeof(ServoTypes), servoType);
            using (MainForm mainForm = new MainForm())
            {
                Assert.True(mainForm.SetOnline(true));
                Assert.IsType(driver, GlobalVariable.USB);
                drive.TakeLog();
                CommunicationTests.WriteAWordAndATwoWordValueAndReadThemBack(drive);
                // The simulator logs its commands' answers after the frames it logged before them.
                drive.Get(0x0355);
                string log = drive.TakeLog();
                foreach (string frame in new[] { "< " + frames[0], "> " + frames[0], "< " + frames[1], "> " + frames[2], "< :010303540002A3" })
                    Assert.True(log.Contains(drive.DrivePortNames[1] + " " + frame), frame + " not in\n" + log);

                // A read the drive leaves unanswered fails and ends the manual communication.
                byte[] read = new byte[4];
                drive.StopSimulator();
                Assert.False(Communication.DSPtoPC(4, 0x11, ref read, 0, 4, out string errMsg));
                Assert.Equal(0, GlobalVariable.ReadyCommunicationFlag);
                drive.StartSimulator();

                // Offline closes the device; a call then says it was closed.
                Assert.True(mainForm.SetOnline(false));
                Assert.False(GlobalVariable.USB.IsOpen);
                Assert.False(Communication.DSPtoPC(4, 0x11, ref read, 0, 4, out errMsg));
                Assert.Equal(GlobalVariable.MessageString[67], errMsg);
            }
        }

        [Fact]
        public void AUsbDeviceThatCannotBeOpenedStaysOffline()
        {
            Environment.SetEnvironmentVariable(UsbLine.PortVariable, drive.PortNames[1] + "-missing");
            using (MainForm mainForm = new MainForm())
            {
                foreach (ServoTypes servoType in new[] { ServoTypes.SDH, ServoTypes.SDA })
                {
                    GlobalVariable.ServoType = servoType;
                    Assert.False(mainForm.SetOnline(true));
                    Assert.False(Settings.Default.Online);
                    Assert.False(GlobalVariable.USB.IsOpen);
                }
            }
        }

        [Fact]
        public void PrivaraUsbCallsReachTheDriveAndReportFalseWithTheCauseWhenItIsStopped()
        {
            Assert.True(PrivaraUsb.PrivaraUsb_Initialize());
            Assert.True(PrivaraUsb.PrivaraUsb_Connect());
            Assert.True(PrivaraUsb.PrivaraUsb_IsAvailable());
            // A 16-bit value goes out as one word and leaves the next register alone; a larger one
            // in the two-word write (function 10), low word first, and reads back whole.
            drive.Set(0x0412, 0x0055);
            drive.TakeLog();
            Assert.True(PrivaraUsb.PrivaraUsb_WriteData(0x0411, 0x1234));
            Assert.True(PrivaraUsb.PrivaraUsb_WriteData(0x0354, 0x0009F678));
            Assert.Equal(0x1234, drive.Get(0x0411));
            Assert.Equal(0x0055, drive.Get(0x0412));
            Assert.Equal(0xF678, drive.Get(0x0354));
            Assert.Equal(0x0009, drive.Get(0x0355));
            Assert.Contains("< :011003540002" + "04F67800091B", drive.TakeLog());
            PrivaraUsb.WordsCount = 2;
            Assert.True(PrivaraUsb.PrivaraUsb_ReadData(0x0354, out ulong data));
            PrivaraUsb.WordsCount = 1;
            Assert.Equal(0x0009F678UL, data);

            byte[] response = new byte[15];
            Assert.Equal(15, PrivaraUsb.PrivaraUsb_ReadFrame(ModbusDataBuilder.ToReadNWordPackage(0x0355, 1), response));
            Assert.Equal(":01030200 09F1\r\n".Replace(" ", ""), Encoding.ASCII.GetString(response));
            byte[] request = ModbusDataBuilder.ToWrite1WordPackage(0x0356, 0x0042);
            response = new byte[request.Length];
            Assert.Equal(request.Length, PrivaraUsb.PrivaraUsb_WriteFrame(request, response));
            Assert.Equal(request, response);
            Assert.Equal(0x0042, drive.Get(0x0356));

            drive.StopSimulator();
            try
            {
                Assert.False(PrivaraUsb.PrivaraUsb_ReadData(0x0354, out data));
                Exception cause = PrivaraUsb.Exception;
                Assert.IsType<TimeoutException>(cause);
                Assert.False(PrivaraUsb.PrivaraUsb_WriteData(0x0354, 1));
                Assert.NotSame(cause, PrivaraUsb.Exception);
                Assert.IsType<TimeoutException>(PrivaraUsb.Exception);
                Assert.Equal(0, PrivaraUsb.PrivaraUsb_ReadFrame(ModbusDataBuilder.ToReadNWordPackage(0x0355, 1), new byte[15]));
                Assert.Equal(0, PrivaraUsb.PrivaraUsb_WriteFrame(request, response));
            }
            finally
            {
                drive.StartSimulator();
            }
            Assert.True(PrivaraUsb.PrivaraUsb_Disconnect());
            Assert.False(PrivaraUsb.PrivaraUsb_IsAvailable());
            Assert.True(PrivaraUsb.PrivaraUsb_Disposed());
            Assert.False(PrivaraUsb.IsInitialized);
            // Disposed drops the handle: a call now fails and keeps its cause.
            Assert.False(PrivaraUsb.PrivaraUsb_Disconnect());
            Assert.IsType<NullReferenceException>(PrivaraUsb.Exception);
        }

        // A reply longer or shorter than response is refused; a drive that stays silent (bad LRC)
        // times out.
        [Theory]
        [InlineData(ServoTypes.SDH)]
        [InlineData(ServoTypes.SDA)]
        public void TransactionRefusesAReplyOfAnotherLengthAndTimesOutOnSilence(ServoTypes servoType)
        {
            IUsbDriver usb = UsbDriverManager.CreateNewUsbDriver(servoType);
            Assert.True(usb.Open());
            try
            {
                drive.Set(0x0411, 0x1234);
                byte[] request = ModbusDataBuilder.ToReadNWordPackage(0x0411, 2);
                byte[] response = new byte[19];
                usb.Transaction(request, response, true);
                Assert.StartsWith(":010304" + "1234", Encoding.ASCII.GetString(response));
                Assert.Throws<InvalidOperationException>(() => usb.Transaction(request, new byte[15], true));
                Assert.Throws<InvalidOperationException>(() => usb.Transaction(request, new byte[23], true));
                request[request.Length - 3] ^= 1;
                Assert.Throws<TimeoutException>(() => usb.Transaction(request, response, true));
            }
            finally
            {
                usb.Close();
            }
        }
    }
}
