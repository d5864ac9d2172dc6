using System.Text;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    [Collection(ServoSimulatorFixture.Collection)]
    public class CommunicationTests
    {
        private readonly ServoSimulatorFixture drive;

        public CommunicationTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
        }

        [Fact]
        public void AsciiSdhWritesAndReadsThroughTheAdapter()
        {
            drive.Online(0);
            GlobalVariable.ServoType = ServoTypes.SDH;
            byte[] data = Encoding.ASCII.GetBytes("1234");
            Assert.True(Communication.PCtoDSP(4, 0x11, ref data, 0, 4, out string errMsg), errMsg);
            Assert.Equal(0x1234, drive.Get(0x0411));
        }
    }
}
