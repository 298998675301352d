/*
 * Builds and parses framed text packets made of STX, a 24-character header of fixed-width fields,
 * a variable data field, a two-hex-digit additive checksum and ETX. Packets built with the public
 * constructor recompute their length and checksum through RefreshPacketProperties whenever a
 * refreshing setter runs. ParsePacket uses the protected constructor instead, so received field
 * values and bytes are kept exactly as they arrived. Message IDs come from a shared static counter
 * and are drawn lazily the first time MessageID is read. GetACK turns a packet into a reply frame,
 * and the nested types split a Data string into named fixed-width or length-prefixed fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace LANBEVIO
{
    public class Packet
    {
        /// <summary>
        /// Shared by every packet in the process. Reading MessageIDCounter advances it, but reading
        /// this field directly does not.
        /// </summary>
        public static ushort _messageIDCounter;
        /// <summary>
        /// Frame delimiters: STX is byte 0 and ETX is the last byte of every frame, and the
        /// checksum sum leaves both out.
        /// </summary>
        public const byte STX = 2;
        public const byte ETX = 3;

        /// <summary>
        /// Raw field values. The getters pad them to their wire widths, so an empty _length reads
        /// as "000".
        /// </summary>
        private string _length = "";
        private string _command = "";
        private string _revNumber = "1";
        private string _messageID = "";
        /// <summary>
        /// "1" makes CheckCRC compare checksums; any other value makes it report success without
        /// checking.
        /// </summary>
        private string _crcCheck = "1";
        private string _needACK = "1";
        /// <summary>
        /// Both initializers run in both constructors, so parsed packets also start with these
        /// values until ParsePacket overwrites them.
        /// </summary>
        private string _sender = MainWindow.SenderType;
        private string _receiver = MainWindow.ReceiverType;
        private string _reserved = "";
        private string _data = "";
        private string _crc = "";

        /// <summary>
        /// Set only by ParsePacket. While it is null, RawData rebuilds the frame from the fields on
        /// every read and does not store the result.
        /// </summary>
        private byte[] _rawData;
        private byte[] _rawData2;

        /// <summary>
        /// True only for packets made through the protected constructor. It stops the setters from
        /// recomputing Length and CRC, so received values are not replaced.
        /// </summary>
        private bool _parsedPacket = false;

        /// <summary>
        /// Gives the byte count for each GET_DATA member. UniqueCounter, None and any value not
        /// listed in the switch fall through to 0.
        /// </summary>
        public static byte GetDataFiledLength(GET_DATA data)
        {
            switch (data)
            {
                case GET_DATA.RadioID:
                    return 2;
                case GET_DATA.SerialNumber:
                    return 8;
                case GET_DATA.Model:
                    return 40;
                case GET_DATA.Date:
                    return 3;
                case GET_DATA.TestBed1:
                    return 10;
                case GET_DATA.TestBed2:
                    return 40;
                case GET_DATA.TestBolt:
                    return 20;
                case GET_DATA.TableRow1:
                case GET_DATA.TableRow2:
                case GET_DATA.TableRow3:
                case GET_DATA.TableRow4:
                case GET_DATA.TableRow5:
                case GET_DATA.TableRow6:
                case GET_DATA.TableRow7:
                case GET_DATA.TableRow8:
                case GET_DATA.TableRow9:
                case GET_DATA.TableRow10:
                case GET_DATA.TableRow11:
                case GET_DATA.TableRow12:
                case GET_DATA.TableRow13:
                case GET_DATA.TableRow14:
                case GET_DATA.TableRow15:
                    return 8;
                case GET_DATA.HWVersion:
                    return 2;
                case GET_DATA.FWVersion:
                    return 2;
                case GET_DATA.FWUpdateDate:
                    return 3;
                case GET_DATA.TELNENOServiceDate:
                    return 3;
                case GET_DATA.TELNENOServiceID:
                    return 10;
                case GET_DATA.TighteningsCounterSettings:
                    return 1;
                case GET_DATA.BatteryState:
                    return 1;
                case GET_DATA.DeviceState:
                    return 1;
                case GET_DATA.TigthteningsCountResetDate:
                    return 3;
                case GET_DATA.TighteningsRow1:
                case GET_DATA.TighteningsRow2:
                case GET_DATA.TighteningsRow3:
                case GET_DATA.TighteningsRow4:
                case GET_DATA.TighteningsRow5:
                case GET_DATA.TighteningsRow6:
                case GET_DATA.TighteningsRow7:
                case GET_DATA.TighteningsRow8:
                case GET_DATA.TighteningsRow9:
                case GET_DATA.TighteningsRow10:
                case GET_DATA.TighteningsRow11:
                case GET_DATA.TighteningsRow12:
                case GET_DATA.TighteningsRow13:
                case GET_DATA.TighteningsRow14:
                case GET_DATA.TighteningsRow15:
                case GET_DATA.ndTighteningsRow1:
                case GET_DATA.ndTighteningsRow2:
                case GET_DATA.ndTighteningsRow3:
                case GET_DATA.ndTighteningsRow4:
                case GET_DATA.ndTighteningsRow5:
                case GET_DATA.ndTighteningsRow6:
                case GET_DATA.ndTighteningsRow7:
                case GET_DATA.ndTighteningsRow8:
                case GET_DATA.ndTighteningsRow9:
                case GET_DATA.ndTighteningsRow10:
                case GET_DATA.ndTighteningsRow11:
                case GET_DATA.ndTighteningsRow12:
                case GET_DATA.ndTighteningsRow13:
                case GET_DATA.ndTighteningsRow14:
                case GET_DATA.ndTighteningsRow15:
                    return 8;
                case GET_DATA.TighteningsOKNumber:
                case GET_DATA.TighteningsREVNumber:
                    return 2;
                case GET_DATA.FWTool:
                    return 10;
            }
            return 0;
        }

        /// <summary>
        /// The getter pre-increments and wraps: 998 reads as 999, then the next read gives 1000,
        /// which becomes 0. The IDs therefore cycle 1..999, 0, and always fit the three-digit
        /// MessageID field.
        /// </summary>
        public static ushort MessageIDCounter
        {
            get 
            {
                ++_messageIDCounter;
                _messageIDCounter = (ushort)(_messageIDCounter > 999 ? 0 : _messageIDCounter);
                return _messageIDCounter;
            }
            set 
            {
                _messageIDCounter = value;
            }
        }

        /// <summary>
        /// Marks the packet as parsed, so assignments made by ParsePacket do not trigger
        /// RefreshPacketProperties.
        /// </summary>
        protected Packet()
        {
            _parsedPacket = true;
        }

        /// <summary>
        /// Command is set first because its setter does not refresh. The Data setter then
        /// recomputes Length and CRC with the command already in place.
        /// </summary>
        public Packet(string command, string data)
        {
            Command = command;
            Data = data;
            RefreshPacketProperties();
        }

        public string Length
        {
            get
            {
                // For example, a stored "31" is sent as "031". A value longer than three
                // characters is sent unpadded and shifts every later field.
                return _length.PadLeft(3, '0');
            }

            private set
            {
                _length = value;
            }
        }
        public string Command
        {
            get
            {
                return _command.PadLeft(3, '0');
            }

            // Unlike the setters from CRCCheck to Data, this one does not call
            // RefreshPacketProperties.
            set
            {
                _command = value;
            }
        }
        public string RevNumber
        {
            get
            {
                // PadLeft(1, '0') only changes an empty string, turning it into "0".
                return _revNumber.PadLeft(1, '0');
            }

            private set
            {
                _revNumber = value;
            }
        }
        public string MessageID
        {
            get
            {
                // The first read draws a new ID from the shared counter and keeps it, so later
                // reads and the checksum see the same value. In a built packet this happens during
                // the first RefreshPacketProperties call.
                if (_messageID == "")
                {
                    _messageID = MessageIDCounter.ToString();
                }
                return _messageID.PadLeft(3, '0');
            }

            private set
            {
                _messageID = value;
            }
        }
        public string CRCCheck
        {
            get
            {
                return _crcCheck.PadLeft(1, '0');
            }

            set
            {
                _crcCheck = value;
                // For built packets, each change here recomputes Length and CRC. Parsed packets
                // keep the received values.
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string NeedACK
        {
            get
            {
                return _needACK.PadLeft(1, '0');
            }

            set
            {
                _needACK = value;
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string Sender
        {
            get
            {
                return _sender.PadLeft(1, '0');
            }

            set
            {
                _sender = value;
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string Receiver
        {
            get
            {
                return _receiver.PadLeft(1, '0');
            }

            set
            {
                _receiver = value;
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string Reserved
        {
            get
            {
                // An empty value becomes ten spaces, which keeps Data starting at character 25 as
                // ParsePacket expects.
                return _reserved.PadLeft(10, ' ');
            }

            set
            {
                _reserved = value;
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string Data
        {
            get
            {
                // Not padded: its character count is what RefreshPacketProperties adds to the 28
                // fixed characters.
                return _data;
            }

            set
            {
                _data = value;
                if (!_parsedPacket)
                {
                    RefreshPacketProperties();
                }
            }
        }
        public string CRC
        {
            get
            {
                // Holds the two hex digits that CalculateCRC produces, or the two characters
                // received.
                return _crc.PadLeft(2, '0');
            }

            private set
            {
                _crc = value;
            }
        }

        /// <summary>
        /// A parsed packet returns the bytes it was parsed from. A built packet is reassembled from
        /// the property getters in frame order.
        /// </summary>
        public byte[] RawData
        {
            get
            {
                if (_rawData == null)
                {
                    List<byte> rawData_tmp = new List<byte>();

                    rawData_tmp.Add(STX);
                    // Each field is encoded with Encoding.Default. The fixed offsets in
                    // ParsePacket assume one byte per character.
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Length));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Command));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(RevNumber));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(MessageID));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(CRCCheck));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(NeedACK));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Sender));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Receiver));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Reserved));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Data));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(CRC));
                    rawData_tmp.Add(ETX);

                    return rawData_tmp.ToArray();
                }
                return _rawData;
            }
        }
        /// <summary>
        /// Same layout as RawData, except that Data is decoded from Base64 into raw bytes.
        /// Convert.FromBase64String throws FormatException if Data is not valid Base64. The header
        /// and CRC strings are the same ones RawData uses.
        /// </summary>
        public byte[] RawData2
        {
            get
            {
                if (_rawData2 == null)
                {
                    List<byte> rawData_tmp = new List<byte>();

                    rawData_tmp.Add(STX);
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Length));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Command));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(RevNumber));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(MessageID));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(CRCCheck));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(NeedACK));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Sender));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Receiver));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(Reserved));
                    // Only this field differs from RawData: its bytes are the Base64-decoded
                    // content of Data rather than its text.
                    rawData_tmp.AddRange(Convert.FromBase64String(Data));
                    rawData_tmp.AddRange(Encoding.Default.GetBytes(CRC));
                    rawData_tmp.Add(ETX);

                    return rawData_tmp.ToArray();
                }
                return _rawData2;
            }
        }

        /// <summary>
        /// Many consecutive members are spaced by the length that GetDataFiledLength returns for
        /// the earlier one. For example, TableRow1 115 + 8 gives TableRow2 123, and TestBolt 95 +
        /// 20 gives TableRow1 115.
        /// </summary>
        public enum GET_DATA:ushort
        {
            RadioID = 0,
            Model = 2,
            Date = 42,
            TestBed1 = 45,
            TestBed2 = 55,
            TestBolt = 95,
            TableRow1 = 115,
            TableRow2 = 123,
            TableRow3 = 131,
            TableRow4 = 139,
            TableRow5 = 147,
            TableRow6 = 155,
            TableRow7 = 163,
            TableRow8 = 171,
            TableRow9 = 179,
            TableRow10 = 187,
            TableRow11 = 195,
            TableRow12 = 203,
            TableRow13 = 211,
            TableRow14 = 219,
            TableRow15 = 227,
            HWVersion = 235,
            FWVersion = 237,
            FWUpdateDate = 240,
            TELNENOServiceDate = 243,
            TELNENOServiceID = 246,
            TighteningsCounterSettings = 256,
            BatteryState = 257,
            DeviceState = 258,
            TigthteningsCountResetDate = 260,
            SerialNumber = 263,

            TighteningsRow1 = 273,
            TighteningsRow2 = 281,
            TighteningsRow3 = 289,
            TighteningsRow4 = 297,
            TighteningsRow5 = 305,
            TighteningsRow6 = 313,
            TighteningsRow7 = 321,
            TighteningsRow8 = 329,
            TighteningsRow9 = 337,
            TighteningsRow10 = 345,
            TighteningsRow11 = 353,
            TighteningsRow12 = 361,
            TighteningsRow13 = 369,
            TighteningsRow14 = 377,
            TighteningsRow15 = 385,

            ndTighteningsRow1 = 400,
            ndTighteningsRow2 = 408,
            ndTighteningsRow3 = 416,
            ndTighteningsRow4 = 424,
            ndTighteningsRow5 = 432,
            ndTighteningsRow6 = 440,
            ndTighteningsRow7 = 448,
            ndTighteningsRow8 = 456,
            ndTighteningsRow9 = 464,
            ndTighteningsRow10 = 472,
            ndTighteningsRow11 = 480,
            ndTighteningsRow12 = 488,
            ndTighteningsRow13 = 496,
            ndTighteningsRow14 = 504,
            ndTighteningsRow15 = 512,

            TighteningsOKNumber = 524,
            TighteningsREVNumber = 526,
            UniqueCounter = 528,

            FWTool = 530,

            /// <summary>
            /// The largest ushort value. GetDataFiledLength returns 0 for it.
            /// </summary>
            None = 0x0FFFF
        }

        private void RefreshPacketProperties()
        {
            // 28 is the fixed part of a frame: STX 1, header 24, CRC 2 and ETX 1. For example,
            // Data "ABC" gives Length "031", counting every byte of the frame.
            _length = (28 + _data.Length).ToString();
            // CalculateCRC reads RawData, which still contains the previous CRC. Those two bytes
            // lie outside the summed range, so the old value does not affect the result. Building
            // RawData here also fixes the lazily assigned MessageID.
            _crc = CalculateCRC();
        }

        public override string ToString()
        {
            if (RawData != null)
            {
                // Strips the STX and ETX bytes and keeps the header, data and CRC as text.
                string tmpString = Encoding.Default.GetString(RawData);

                tmpString = tmpString.Remove(tmpString.Length - 1, 1);
                tmpString = tmpString.Remove(0, 1);

                return tmpString;
            }
            else
            {
                return base.ToString();
            }
        }

        public bool CheckCRC()
        {
            // With checking turned off, the packet is treated as valid without summing.
            if (CRCCheck != "1")
            {
                return true;
            }
            else
            {
                byte CRC_calculated = 0xFF;
                // Sums from the byte after STX up to the byte before the CRC, leaving out STX,
                // both CRC characters and ETX. This is the same range that CalculateCRC uses.
                for (int i = 1; i < RawData.Length - 3; ++i)
                {
                    CRC_calculated += RawData[i];
                }
                // The comparison is case-sensitive against the uppercase hex from "X2", so a
                // received "2f" would not match "2F".
                return CRC == CRC_calculated.ToString("X2");
            }
        }

        private string CalculateCRC()
        {
            return CalculateCRC(RawData);
        }

        /// <summary>
        /// The sum starts at 0xFF and wraps modulo 256 because it is a byte. For example, 0xFF plus
        /// '0' (0x30) gives 0x2F, formatted "2F". The array must include STX and the trailing CRC
        /// and ETX, because the loop skips the first byte and the last three.
        /// </summary>
        public string CalculateCRC(byte[] rawData)
        {
            byte CRC_calculated = 0xFF;
            for (int i = 1; i < rawData.Length - 3; ++i)
            {
                CRC_calculated += rawData[i];
            }
            return CRC_calculated.ToString("X2");
        }

        /// <summary>
        /// The reply echoes the MessageID, RevNumber, CRCCheck and Reserved of the received packet.
        /// Its length and checksum are computed on the assembled bytes, not taken from this
        /// packet's fields.
        /// </summary>
        public byte[] GetACK()
        {
            List<byte> ACKBytes = new List<byte>();

            ACKBytes.Add(STX);
            ACKBytes.AddRange(Encoding.Default.GetBytes("010"));
            ACKBytes.AddRange(Encoding.Default.GetBytes(RevNumber));
            ACKBytes.AddRange(Encoding.Default.GetBytes(MessageID));
            ACKBytes.AddRange(Encoding.Default.GetBytes(CRCCheck));
            ACKBytes.AddRange(Encoding.Default.GetBytes("0"));
            // Receiver and Sender are written in swapped order, so the reply is addressed back to
            // the original sender.
            ACKBytes.AddRange(Encoding.Default.GetBytes(Receiver));
            ACKBytes.AddRange(Encoding.Default.GetBytes(Sender));
            ACKBytes.AddRange(Encoding.Default.GetBytes(Reserved));
            // The two-character data is "01" when CheckCRC passes and "02" when it fails.
            ACKBytes.AddRange(CheckCRC() ? Encoding.Default.GetBytes("01") : Encoding.Default.GetBytes("02"));
            // Placeholder only: these two bytes are overwritten below, and they sit outside the
            // range that CalculateCRC sums.
            ACKBytes.AddRange(Encoding.Default.GetBytes(CRC));
            ACKBytes.Add(ETX);

            // Before this insert the list holds 27 bytes, so the length is 27 + 3 = 30. That
            // equals 28 + 2 data characters, the same rule RefreshPacketProperties uses. The
            // insert must come before the CRC is calculated, because the length digits are part of
            // the sum.
            ACKBytes.InsertRange(1, Encoding.Default.GetBytes((ACKBytes.Count + 3).ToString().PadLeft(3, '0')));

            string CRCCalculated = CalculateCRC(ACKBytes.ToArray());

            // Count - 3 and Count - 2 are the two CRC positions just before ETX.
            ACKBytes[ACKBytes.Count - 3] = (byte)CRCCalculated[0];
            ACKBytes[ACKBytes.Count - 2] = (byte)CRCCalculated[1];

            return ACKBytes.ToArray();
        }

        /// <summary>
        /// Splits a received frame by fixed character offsets. Frames shorter than 28 characters
        /// make Substring throw ArgumentOutOfRangeException. The Length field is stored but not
        /// checked against the array size.
        /// </summary>
        public static Packet ParsePacket(byte[] packetBytes)
        {
            Packet packet = new Packet();
            // Keeping the received bytes makes RawData, CheckCRC and ToString work on exactly what
            // arrived.
            packet._rawData = packetBytes;

            string packetString = Encoding.Default.GetString(packetBytes);

            // The private setters are reachable here, and _parsedPacket stops the public setters
            // from recomputing Length and CRC.
            packet.Length = packetString.Substring(1, 3);
            packet.Command = packetString.Substring(4, 3);
            packet.RevNumber = packetString.Substring(7, 1);
            packet.MessageID = packetString.Substring(8, 3);
            packet.CRCCheck = packetString.Substring(11, 1);
            packet.NeedACK = packetString.Substring(12, 1);
            packet.Sender = packetString.Substring(13, 1);
            packet.Receiver = packetString.Substring(14, 1);
            packet.Reserved = packetString.Substring(15, 10);
            // The data length comes from the frame size, not from the Length field. For example, a
            // 31-character frame gives 31 - 28 = 3 data characters, starting at index 25.
            packet.Data = packetString.Substring(25, packetString.Length - 24 - 4);
            packet.CRC = packetString.Substring(packetString.Length - 3, 2);

            return packet;
        }

        /// <summary>
        /// Runs the same steps as ParsePacket, field by field.
        /// </summary>
        public static Packet ParsePacket2(byte[] packetBytes)
        {
            Packet packet = new Packet();
            packet._rawData = packetBytes;

            string packetString = Encoding.Default.GetString(packetBytes);

            packet.Length = packetString.Substring(1, 3);
            packet.Command = packetString.Substring(4, 3);
            packet.RevNumber = packetString.Substring(7, 1);
            packet.MessageID = packetString.Substring(8, 3);
            packet.CRCCheck = packetString.Substring(11, 1);
            packet.NeedACK = packetString.Substring(12, 1);
            packet.Sender = packetString.Substring(13, 1);
            packet.Receiver = packetString.Substring(14, 1);
            packet.Reserved = packetString.Substring(15, 10);
            packet.Data = packetString.Substring(25, packetString.Length - 24 - 4);
            packet.CRC = packetString.Substring(packetString.Length - 3, 2);

            return packet;
        }

        /// <summary>
        /// Splits a Data string of at least 46 characters into fixed-width fields.
        /// </summary>
        public class ControllerDatas
        {
            public string TypeName;
            public string HwVersion;
            public string SwVersion;
            public string MACAddress;
            public string Type;
            public string IOBlocksCount;
            public string ScrewDriversCount;
            public string BarcodeReader;
            public string LightTower;

            public ControllerDatas(string dataString)
            {
                // NUL characters are removed, so fields padded with NUL become their shorter text.
                TypeName = dataString.Substring(0, 15).Replace("\0", "");
                HwVersion = dataString.Substring(15, 4).Replace("\0", "");
                SwVersion = dataString.Substring(19, 4).Replace("\0", "");
                MACAddress = dataString.Substring(23, 17).Replace("\0", "");
                Type = dataString.Substring(40, 1).Replace("\0", "");
                IOBlocksCount = dataString.Substring(41, 2).Replace("\0", "");
                ScrewDriversCount = dataString.Substring(43, 1).Replace("\0", "");
                BarcodeReader = dataString.Substring(44, 1).Replace("\0", "");
                LightTower = dataString.Substring(45, 1).Replace("\0", "");
            }

            public override string ToString()
            {
                // One "label: value" line per field, each ending in a newline.
                return "Type name: " + TypeName + Environment.NewLine +
                    "HW version: " + HwVersion + Environment.NewLine +
                    "SW version: " + SwVersion + Environment.NewLine +
                    "MAC address: " + MACAddress + Environment.NewLine +
                    "Type: " + Type + Environment.NewLine +
                    "IO blocks: " + IOBlocksCount + Environment.NewLine +
                    "Screw drivers: " + ScrewDriversCount + Environment.NewLine +
                    "Barcode reader: " + BarcodeReader + Environment.NewLine +
                    "Light tower: " + LightTower + Environment.NewLine;
            }
        }

        /// <summary>
        /// Splits a Data string with a two-digit VIN length followed by that many VIN characters.
        /// All later fields sit at offsets shifted by that length.
        /// </summary>
        public class ScrewDriverState
        {
            public string VINLength;
            public string VIN;
            public string FreeValue;
            public string Result;
            public string ScrewsCount;
            public string RequiredDialSwitchPosition;
            public string RequiredGearPosition;
            public string ActualDialSwitchPosition;
            public string ActualGearPosition;

            public ScrewDriverState(string dataString)
            {
                if (dataString == "")
                {
                    // An empty input gives every field an empty string instead of throwing from
                    // Substring.
                    VINLength = ActualGearPosition = ActualDialSwitchPosition = RequiredGearPosition = RequiredDialSwitchPosition = ScrewsCount = Result = FreeValue = VIN = "";
                }
                else
                {
                    VINLength = dataString.Substring(0, 2);
                    int vinLength;
                    // If the two characters are not a number, vinLength stays 0, VIN is empty and
                    // the later fields are read from index 2.
                    int.TryParse(VINLength, out vinLength);
                    VIN = dataString.Substring(2, vinLength);
                    // For example, with VIN length 5 the VIN is characters 2 to 6, FreeValue is at
                    // 7, and ActualGearPosition ends at 18. The input therefore needs at least 14
                    // + vinLength characters.
                    FreeValue = dataString.Substring(2 + vinLength, 1);
                    Result = dataString.Substring(3 + vinLength, 1);
                    ScrewsCount = dataString.Substring(4 + vinLength, 2);
                    RequiredDialSwitchPosition = dataString.Substring(6 + vinLength, 2);
                    RequiredGearPosition = dataString.Substring(8 + vinLength, 2);
                    ActualDialSwitchPosition = dataString.Substring(10 + vinLength, 2);
                    ActualGearPosition = dataString.Substring(12 + vinLength, 2);
                }
            }
        }

        /// <summary>
        /// Splits a Data string into a result flag, fixed-width NUL-padded address and port fields,
        /// then two length-prefixed strings and an optional final flag.
        /// </summary>
        public class ScrewDriverConnectionSettings
        {
            public string Result;
            public string LocalIP;
            public string Gateway;
            public string Mask;
            public string LocalPort;
            public string ServerIP;
            public string ServerPort;
            public string SSIDLength;
            public string SSID;
            public string PasswordLength;
            public string Password;
            public string AutomaticConnection;
            public ScrewDriverConnectionSettings(string dataString)
            {
                Result = dataString.Substring(0, 1);
                // The address fields are 15 characters wide and the ports are 5. NULs are stripped
                // from each.
                LocalIP = dataString.Substring(1, 15).Replace("\0", "");
                Gateway = dataString.Substring(16, 15).Replace("\0", "");
                Mask = dataString.Substring(31, 15).Replace("\0", "");
                LocalPort = dataString.Substring(46, 5).Replace("\0", "");
                ServerIP = dataString.Substring(51, 15).Replace("\0", "");
                ServerPort = dataString.Substring(66, 5).Replace("\0", "");
                SSIDLength = dataString.Substring(71, 2);
                int ssidLength;
                int.TryParse(SSIDLength, out ssidLength);
                // The SSID length is two digits. A value that does not parse counts as 0, so the
                // password length is then read from index 73.
                SSID = dataString.Substring(73, ssidLength);
                PasswordLength = dataString.Substring(73 + ssidLength, 2);
                int passwordLength;
                int.TryParse(PasswordLength, out passwordLength);
                Password = dataString.Substring(75 + ssidLength, passwordLength);
                AutomaticConnection = "0";
                // The flag is optional. For example, with SSID length 4 and password length 8 it
                // is read at 87. If the string ends first, Substring throws, the exception is
                // swallowed, and the value stays "0".
                try
                {
                    AutomaticConnection = dataString.Substring(75 + ssidLength + passwordLength, 1);
                }
                catch { }
            }
        }

        /// <summary>
        /// An 8-character station ID, kept with any NULs, followed by two one-character flags with
        /// NULs removed.
        /// </summary>
        public class ScrewDriverSettings
        {
            public string UserStationID;
            public string LockFunction;
            public string ScrewLoosening;
            public ScrewDriverSettings(string dataString)
            {
                UserStationID = dataString.Substring(0, 8);
                LockFunction = dataString.Substring(8, 1).Replace("\0", "");
                ScrewLoosening = dataString.Substring(9, 1).Replace("\0", "");
            }
        }

        /// <summary>
        /// Four one-character fields. Only the first keeps any NUL character.
        /// </summary>
        public class ScrewDriverStatusSettings
        {
            public string ScrewDirection;
            public string WifiStatus;
            public string GpsLogging;
            public string SafetyTrigger;
            public ScrewDriverStatusSettings(string dataString)
            {
                ScrewDirection = dataString.Substring(0, 1);
                WifiStatus = dataString.Substring(1, 1).Replace("\0", "");
                GpsLogging = dataString.Substring(2, 1).Replace("\0", "");
                SafetyTrigger = dataString.Substring(3, 1).Replace("\0", "");
            }
        }

        /// <summary>
        /// Five one-character fields. Only Documentation keeps any NUL character.
        /// </summary>
        public class ScrewDriverLoggingDatas
        {
            public string Documentation;
            public string OKCount;
            public string NGCount;
            public string REVCount;
            public string RESETCount;
            public ScrewDriverLoggingDatas(string dataString)
            {
                Documentation = dataString.Substring(0, 1);
                OKCount = dataString.Substring(1, 1).Replace("\0", "");
                NGCount = dataString.Substring(2, 1).Replace("\0", "");
                REVCount = dataString.Substring(3, 1).Replace("\0", "");
                RESETCount = dataString.Substring(4, 1).Replace("\0", "");

            }
        }

        /// <summary>
        /// Keeps the whole Data string unchanged.
        /// </summary>
        public class ScrewDriverSleepTimerSettings
        {
            public string SleepTime;
            public ScrewDriverSleepTimerSettings(string dataString)
            {
                SleepTime = dataString;
            }
        }

        /// <summary>
        /// Splits a Data string with a two-digit VIN length, the VIN, a one-character result and a
        /// one-character tightening count, followed by that many 6-character job states.
        /// </summary>
        public struct JobStateDatas
        {
            public string VINLength;
            public string VIN;
            public string Result;
            public string TighteningsCount;
            public JobState[] JobStates;

            public JobStateDatas(string dataString)
            {
                VINLength = dataString.Substring(0, 2).Replace("\0", "");
                int tmp_int;
                int.TryParse(VINLength, out tmp_int);
                VIN = dataString.Substring(2, tmp_int).Replace("\0", "");
                Result = dataString.Substring(2 + tmp_int, 1).Replace("\0", "");
                TighteningsCount = dataString.Substring(3 + tmp_int, 1).Replace("\0", "");
                // The offset must be computed here, before tmp_int is reused for the tightening
                // count.
                int state_offset = 4 + tmp_int;
                // The count is a single character, so at most 9 states. A NUL or non-digit count
                // gives 0 states.
                int.TryParse(TighteningsCount, out tmp_int);
                JobStates = new JobState[tmp_int];
                for (int i = 0; i < tmp_int; ++i)
                {
                    // State i starts at state_offset + 6i. For example, with VIN length 3 and
                    // count 2, the states are characters 7 to 12 and 13 to 18.
                    JobStates[i] = new JobState(dataString.Substring(state_offset + i * 6, 6));
                }
            }

            public override string ToString()
            {
                string stateString = "";
                for (int i = 0; i < JobStates.Length; i++)
                {
                    // Each state is preceded by a tab, but the inner lines of JobState.ToString
                    // are not indented.
                    stateString += "\t" + JobStates[i].ToString();
                }

                return "VIN: " + VIN + Environment.NewLine +
                    "Result: " + Result + Environment.NewLine +
                    "States: " + stateString;
            }

            /// <summary>
            /// Three two-character fields from one 6-character slice, with NULs removed.
            /// </summary>
            public struct JobState
            {
                public string TighteningID;
                public string DialSwitchPosition;
                public string GearPosition;
                public JobState(string dataString)
                {
                    TighteningID = dataString.Substring(0, 2).Replace("\0", "");
                    DialSwitchPosition = dataString.Substring(2, 2).Replace("\0", "");
                    GearPosition = dataString.Substring(4, 2).Replace("\0", "");
                }
                public override string ToString()
                {
                    return "Tightening ID: " + TighteningID + Environment.NewLine +
                        "Dial switch position: " + DialSwitchPosition + Environment.NewLine +
                        "Gear position: " + GearPosition;
                }
            }
        }
    }
}
