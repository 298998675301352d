using LANBEVIO;
using Xunit;

namespace LANBEVIO.Tests
{
    public class PacketTests
    {
        [Fact]
        public void ControllerDatas_ReadsTheFixedWidthFieldsOfThe015Reply()
        {
            // Field widths are 15 + 4 + 4 + 17 + 1 + 2 + 1 + 1 + 1 = 46 characters. Name and
            // versions are padded with \0, and the expected values show the padding removed.
            string reply = "KVL-CTRL\0\0\0\0\0\0\0" + "1.2\0" + "3.4\0" + "00:11:22:33:44:55" + "A" + "02" + "1" + "0" + "1";

            var datas = new Packet.ControllerDatas(reply);

            Assert.Equal("KVL-CTRL", datas.TypeName);
            Assert.Equal("1.2", datas.HwVersion);
            Assert.Equal("3.4", datas.SwVersion);
            Assert.Equal("00:11:22:33:44:55", datas.MACAddress);
            Assert.Equal("A", datas.Type);
            Assert.Equal("02", datas.IOBlocksCount);
            Assert.Equal("1", datas.ScrewDriversCount);
            Assert.Equal("0", datas.BarcodeReader);
            Assert.Equal("1", datas.LightTower);
        }

        [Fact]
        public void ScrewDriverState_ReadsTheFieldsAfterTheVinOfItsOwnLength()
        {
            // The first two digits give the VIN length (05 takes "VIN42"). Then come two
            // one-character fields and four two-character fields.
            var state = new Packet.ScrewDriverState("05" + "VIN42" + "1" + "0" + "07" + "03" + "02" + "04" + "01");

            Assert.Equal("VIN42", state.VIN);
            Assert.Equal("1", state.FreeValue);
            Assert.Equal("0", state.Result);
            Assert.Equal("07", state.ScrewsCount);
            Assert.Equal("03", state.RequiredDialSwitchPosition);
            Assert.Equal("02", state.RequiredGearPosition);
            Assert.Equal("04", state.ActualDialSwitchPosition);
            Assert.Equal("01", state.ActualGearPosition);
        }

        [Fact]
        public void ScrewDriverState_EmptyReplyLeavesEveryFieldEmpty()
        {
            // An empty reply leaves every field empty instead of throwing.
            var state = new Packet.ScrewDriverState("");

            Assert.Equal("", state.VIN);
            Assert.Equal("", state.ActualGearPosition);
        }

        [Fact]
        public void SettingsReplies_ReadTheirOneCharacterFlags()
        {
            var settings = new Packet.ScrewDriverSettings("ST01\0\0\0\0" + "1" + "0");
            // Unlike TypeName, this eight-character field keeps its \0 padding.
            Assert.Equal("ST01\0\0\0\0", settings.UserStationID);
            Assert.Equal("1", settings.LockFunction);
            Assert.Equal("0", settings.ScrewLoosening);

            var logging = new Packet.ScrewDriverLoggingDatas("10110");
            Assert.Equal("1", logging.Documentation);
            Assert.Equal("0", logging.OKCount);
            Assert.Equal("1", logging.NGCount);
            Assert.Equal("1", logging.REVCount);
            Assert.Equal("0", logging.RESETCount);

            var status = new Packet.ScrewDriverStatusSettings("1010");
            Assert.Equal("1", status.ScrewDirection);
            Assert.Equal("0", status.WifiStatus);
            Assert.Equal("1", status.GpsLogging);
            Assert.Equal("0", status.SafetyTrigger);

            Assert.Equal("030", new Packet.ScrewDriverSleepTimerSettings("030").SleepTime);
        }

        /// <summary>
        /// Fields with no fixed size, such as UniqueCounter and None, give 0.
        /// </summary>
        [Theory]
        [InlineData(Packet.GET_DATA.TighteningsCounterSettings, 1)]
        [InlineData(Packet.GET_DATA.HWVersion, 2)]
        [InlineData(Packet.GET_DATA.Date, 3)]
        [InlineData(Packet.GET_DATA.SerialNumber, 8)]
        [InlineData(Packet.GET_DATA.TableRow15, 8)]
        [InlineData(Packet.GET_DATA.ndTighteningsRow15, 8)]
        [InlineData(Packet.GET_DATA.FWTool, 10)]
        [InlineData(Packet.GET_DATA.TestBolt, 20)]
        [InlineData(Packet.GET_DATA.Model, 40)]
        [InlineData(Packet.GET_DATA.UniqueCounter, 0)]
        [InlineData(Packet.GET_DATA.None, 0)]
        public void GetDataFiledLength_GivesTheFieldSizeTheReadChainsAskFor(Packet.GET_DATA field, byte length)
        {
            Assert.Equal(length, Packet.GetDataFiledLength(field));
        }

        [Fact]
        public void MessageIDCounter_AdvancesOnEachReadAndWrapsAfter999()
        {
            // Each read advances the counter before returning it, so setting 997 makes the next
            // read 998. After 999 it wraps to 0.
            Packet.MessageIDCounter = 997;

            Assert.Equal(998, Packet.MessageIDCounter);
            Assert.Equal(999, Packet.MessageIDCounter);
            Assert.Equal(0, Packet.MessageIDCounter);
            Assert.Equal(1, Packet.MessageIDCounter);
        }
    }
}
