/*
 * Runs xUnit facts against the analyzer wrappers for several module types, expecting one device to
 * be found: connection, ping, monitors, I2C settings, module and target memory, signal pins,
 * pull-ups and capture decoding. Connected opens the port, CaptureMasterRead performs a known
 * master read and records the bus in volts, and Decode runs that record through the edge, bit,
 * packet and optional clock-stretching calls. Each fact builds its own wrapper.
 */
using System;
using System.Linq;
using AnalyzerAPIWrapper;
using Xunit;

namespace AnalyzerAPIWrapper.Tests
{
    public class WrapperTests
    {
        /// <summary>
        /// Generic so the caller keeps its concrete wrapper type; the same instance comes back
        /// already open.
        /// </summary>
        private static T Connected<T>(T wrapper) where T : AnalyzerWrapper
        {
            Assert.True(wrapper.OpenUSBPort());
            return wrapper;
        }

        /// <summary>
        /// X holds sample times and Scl and Sda hold volts, all of one length; Period is the sample
        /// spacing.
        /// </summary>
        private class Capture
        {
            public double Period;
            public double[] X, Scl, Sda;
        }

        // A master read of byte 3 as the program does it, then an I2C capture in volts over time.
        private static Capture CaptureMasterRead(AnalyzerWrapper w)
        {
            // Writing 0x06 to byte 3 gives the read a known value, which decodes as A1 06 00.
            Assert.True(w.I2C_Master_Write(0xA0, 3, 0x06));
            byte[] buf = new byte[2];
            Assert.True(w.I2C_Master_Read(0xA0, 3, ref buf));

            var c = new Capture();
            // Config receives the status value by ref and may replace it; the sample times use
            // whatever remains.
            Assert.True(w.I2C_Monitor_Config_Status(ref c.Period));
            Assert.True(w.I2C_Monitor_Config(1, ref c.Period));
            const uint n = 2400;
            var scl = new ushort[n];
            var sda = new ushort[n];
            Assert.True(w.I2C_Monitor(false, n, scl, sda));
            c.X = Enumerable.Range(0, (int)n).Select(i => i * c.Period).ToArray();
            // Counts scale linearly: 4095 gives 3.3 V and 2048 about 1.65 V.
            c.Scl = scl.Select(v => v * 3.3 / 4095).ToArray();
            c.Sda = sda.Select(v => v * 3.3 / 4095).ToArray();
            return c;
        }

        // The decode chain of the capture button: edges, bits at 2.4 V, packets; returns the text.
        private static string Decode(AnalyzerWrapper w, Capture c, double[] stretching = null)
        {
            int n = c.X.Length, nbEdge = 0;
            double[] starts = new double[n], stops = new double[n], xAt1 = new double[n], ySDAat1 = new double[n];
            Assert.True(w.I2C_Get_Edges(c.X, c.Scl, c.Sda, n, starts, stops, xAt1, ySDAat1, ref nbEdge));
            // Counting stops at the first zero, so the arrays' zero tails mark the ends; the count
            // of stop times becomes nbBits.
            int nbrOfPackets = starts.TakeWhile(s => s != 0).Count();
            int nbBits = stops.TakeWhile(s => s != 0).Count();
            int[] binary = new int[n];
            // nbEdge goes by ref again, so this call may change the edge count that
            // I2C_Get_Packets receives.
            Assert.True(w.I2C_ConvertYdataToBinary(xAt1, starts, ySDAat1, ref nbEdge, nbrOfPackets, 2.4, binary));
            string packets = "";
            double[] packetStarts = new double[100];
            Assert.True(w.I2C_Get_Packets(starts, nbrOfPackets, stops, nbBits, xAt1, binary, nbEdge, ref packets, packetStarts));
            // Each decoded packet must begin at the matching start time.
            Assert.Equal(starts.Take(nbrOfPackets), packetStarts.Take(nbrOfPackets));
            if (stretching != null)
                Assert.True(w.I2C_ClockStretching(c.Period, starts, nbrOfPackets, stops, nbBits, xAt1, nbEdge, stretching));
            // Trailing NUL characters are dropped before any comparison.
            return packets.TrimEnd('\0');
        }

        [Fact]
        public void OpenAndCloseTrackTheConnection()
        {
            var w = new WrapperQSFP(AnalyzerType.QSFP_ANA);
            Assert.Equal(1, w.GetDeviceCount());
            Assert.True(w.OpenUSBPort());
            Assert.True(w.isConnected);
            Assert.True(w.CloseUSBPort());
            Assert.False(w.isConnected);
        }

        [Fact]
        public void PingFillsFirmwareInfoWithTheDeviceType()
        {
            var w = Connected(new WrapperOSFP(AnalyzerType.OSFP_ANA));
            var info = new FWInfo();
            Assert.True(w.Ping(ref info));
            // The device ID must equal the AnalyzerType given to the constructor.
            Assert.Equal((int)AnalyzerType.OSFP_ANA, info.FWDeviceID);
            Assert.True(info.FWRev > 0);
            Assert.Equal(19, info.DateAndTime.Length);
        }

        [Fact]
        public void PingKeepsOnlyTheLastDateInAReusedStruct()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            var info = new FWInfo();
            Assert.True(w.Ping(ref info));
            string first = info.DateAndTime;
            Assert.True(w.Ping(ref info));
            Assert.Equal(first, info.DateAndTime);
        }

        [Fact]
        public void VccMonitorIsConfiguredThenSampled()
        {
            var w = Connected(new WrapperSFP(AnalyzerType.SFP_ANA));
            double period = 0;
            // Config reports the period by ref, and status must report the same positive value.
            Assert.True(w.VCC_Monitor_Config(2, ref period));
            double status = 0;
            Assert.True(w.VCC_Monitor_Config_Status(ref status));
            Assert.Equal(period, status);
            Assert.True(period > 0);
            var data = new ushort[2000];
            Assert.True(w.VCC_Monitor(0, (ushort)data.Length, data));
            // This monitor scales by 2.5/4095, so 4095 counts read as 2.5 V.
            Assert.All(data, v => Assert.InRange(v * 2.5 / 4095, 0.1, 2.5));
        }

        [Fact]
        public void I2CCaptureRecordsTheLastMasterTransaction()
        {
            var w = Connected(new WrapperQDD(AnalyzerType.QDD_ANA));
            Capture c = CaptureMasterRead(w);
            Assert.True(c.Period > 0);
            Assert.Contains(c.Scl, v => v < 1);
            Assert.Contains(c.Sda, v => v < 1);
            // Three-decimal equality with 3.3 needs a last SDA count of 4095, since 4094 gives
            // about 3.2992 V.
            Assert.Equal(3.3, c.Sda.Last(), 3);
        }

        [Fact]
        public void DecodedCaptureListsAddressAndRegisterBytes()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            Assert.Equal("A0 03,A1 06 00", Decode(w, CaptureMasterRead(w)));
        }

        [Fact]
        public void DirectDecodeGivesTwoHexDigitsForEachByteWithTheCounts()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            Capture c = CaptureMasterRead(w);
            int n = c.X.Length, edges = 0, nStarts = 0, nStops = 0;
            double[] xAt1 = new double[n], starts = new double[n], stops = new double[n];
            string packet = "";
            // With 2400 samples the packet holds 4800 hex digits: 10 for the five bytes used and
            // 4790 zeros.
            Assert.True(w.I2C_GetDirectPacket(c.X, c.Scl, c.Sda, n, xAt1, ref edges, starts, ref nStarts, stops, ref nStops, ref packet));
            // Two starts and one stop: a repeated start precedes the read and a single stop ends
            // it; the times are in X units.
            Assert.Equal((47, 2, 1), (edges, nStarts, nStops));
            Assert.Equal(new[] { 20, 212.5 }, starts.Take(2));
            Assert.Equal(492.5, stops[0]);
            // A0 03, then A1 06 00: two hex digits a byte, then 00 for every unused byte.
            Assert.Equal("A003A10600" + new string('0', 2 * (n - 5)), packet);
        }

        [Fact]
        public void ClockStretchingIsMeasuredOnAStretchedCapture()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            Capture c = CaptureMasterRead(w);
            var clean = new double[c.X.Length];
            Decode(w, c, clean);
            Assert.Equal(0, clean[0]);

            // Hold SCL low for 40 more samples inside the register byte, as a stretching module would.
            int fall = Enumerable.Range(400, 400).First(i => c.Scl[i - 1] > 2 && c.Scl[i] < 1);
            // fall is the first index from 400 to 799 where SCL drops from above 2 V to below 1 V;
            // if there is none, First throws.
            var scl = c.Scl.ToList();
            var sda = c.Sda.ToList();
            scl.InsertRange(fall, Enumerable.Repeat(0.0, 40));
            // SDA repeats its level at the edge, so the data line holds still through the
            // 40-sample stretch.
            sda.InsertRange(fall, Enumerable.Repeat(c.Sda[fall], 40));
            // Truncating keeps both lines aligned with X, dropping the last 40 samples.
            c.Scl = scl.Take(c.X.Length).ToArray();
            c.Sda = sda.Take(c.X.Length).ToArray();
            var stretched = new double[c.X.Length];
            Assert.Equal("A0 03,A1 06 00", Decode(w, c, stretched));
            // The stretch must equal 40 sample periods to six decimals, and the second entry must
            // stay zero.
            Assert.Equal(40 * c.Period, stretched[0], 6);
            Assert.Equal(0, stretched[1]);
        }

        [Fact]
        public void BusDirectionIsSetAndReadBack()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            Assert.True(w.I2C_Bus_Direction((byte)I2CMode.INTERNAL_SLAVE));
            // Starting at 0xFF, the comparison passes only if the status call writes the mode.
            byte mode = 0xFF;
            Assert.True(w.I2C_Bus_Direction_Status(ref mode));
            Assert.Equal((byte)I2CMode.INTERNAL_SLAVE, mode);
        }

        [Fact]
        public void MasterAndTargetConfigurationsAreKept()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            Assert.True(w.I2C_Master_Config(400, 1, 3000));
            ushort speed = 0, max = 0;
            byte en = 0;
            Assert.True(w.I2C_Master_Config_Status(ref speed, ref en, ref max));
            // Only bit 0 of the enable byte is compared; the target status call below reuses en
            // and max.
            Assert.Equal((400, 1, 3000), (speed, en & 1, max));

            Assert.True(w.I2C_Slave_Config(1, 225));
            Assert.True(w.I2C_Slave_Config_Status(ref en, ref max));
            Assert.Equal((1, 225), (en & 1, max));
        }

        [Fact]
        public void MasterWritesAndReadsModuleMemoryAcrossAPageSelect()
        {
            var w = Connected(new WrapperQDD(AnalyzerType.QDD_ANA));
            // Byte 127 selects the page: byte 200 gets 0x11 on page 0 and 0x22 on page 1, and byte
            // 10 is written under page 1.
            Assert.True(w.I2C_Master_Write(0xA0, 127, 0));
            Assert.True(w.I2C_Master_Write(0xA0, 200, 0x11));
            Assert.True(w.I2C_Master_Write(0xA0, 127, 1));
            Assert.True(w.I2C_Master_Write(0xA0, 200, 0x22));
            Assert.True(w.I2C_Master_Write(0xA0, 10, 0x33));

            byte[] one = new byte[1];
            Assert.True(w.I2C_Master_Read(0xA0, 200, ref one));
            Assert.Equal(0x22, one[0]);
            Assert.True(w.I2C_Master_Write(0xA0, 127, 0));
            Assert.True(w.I2C_Master_Read(0xA0, 200, ref one));
            Assert.Equal(0x11, one[0]);

            byte[] block = new byte[32];
            // Byte 10 reads back under page 0, so unlike byte 200 it is shared by both pages.
            Assert.True(w.I2C_Master_Read(0xA0, 0, ref block));
            Assert.Equal(0x33, block[10]);
        }

        [Fact]
        public void MasterReadFailsWhenTheWriteOrTheReadFails()
        {
            var w = Connected(new WrapperSFP(AnalyzerType.SFP_ANA));
            byte[] buf = new byte[1];
            Assert.False(w.I2C_Master_Read(0xB0, 0, ref buf));
            byte[] none = new byte[0];
            // 0xA2 fails with an empty buffer yet succeeds with one byte, so that failure comes
            // from the length.
            Assert.False(w.I2C_Master_Read(0xA2, 0, ref none));
            Assert.True(w.I2C_Master_Read(0xA2, 0, ref buf));
        }

        [Fact]
        public void TargetEepromIsSeparateFromModuleMemory()
        {
            var w = Connected(new WrapperSFP(AnalyzerType.SFP_ANA));
            Assert.True(w.I2C_Slave_EEPROM_Write(20, 0x5A, 0xA2));
            // This master write to byte 20 of 0xA2 must leave the target EEPROM value unchanged.
            Assert.True(w.I2C_Master_Write(0xA2, 20, 0x01));
            byte[] data = new byte[1];
            Assert.True(w.I2C_Slave_EEPROM_Read(20, ref data, 0xA2));
            Assert.Equal(0x5A, data[0]);
            // Without the address argument byte 20 reads 0, so that call reaches a different table
            // from the 0xA2 one.
            Assert.True(w.I2C_Slave_EEPROM_Read(20, ref data));
            Assert.Equal(0, data[0]);
        }

        [Fact]
        public void DrivenSignalIsReadAndMonitored()
        {
            var w = Connected(new WrapperSFPDD(AnalyzerType.SFP_DD_ANA));
            Assert.True(w.Sig_Mode(9, (byte)SignalMode.DRIVE));
            byte mode = 0;
            Assert.True(w.Sig_Mode_Status(9, ref mode));
            Assert.Equal((byte)SignalMode.DRIVE, mode);

            Assert.True(w.Sig_Drive(9, 1));
            byte level = 0;
            Assert.True(w.Sig_Read(9, ref level));
            Assert.Equal(1, level & 1);
            var samples = new ushort[1000];
            Assert.True(w.Sig_Monitor(9, 1000, samples));
            // Above 3 V means at least 3723 counts; below 0.3 V later means at most 372.
            Assert.All(samples, v => Assert.True(v * 3.3 / 4095 > 3));

            Assert.True(w.Sig_Drive(9, 0));
            Assert.True(w.Sig_Monitor(9, 1000, samples));
            Assert.All(samples, v => Assert.True(v * 3.3 / 4095 < 0.3));

            var analog = new ushort[1500];
            Assert.True(w.Sig_Analogue_Monitor(0, 1500, analog));
            Assert.All(analog, v => Assert.InRange(v * 3.3 / 4095, 0.1, 3.3));
        }

        [Fact]
        public void PullUpsMeasureAsAnI2CResistor()
        {
            var w = Connected(new WrapperQSFP(AnalyzerType.QSFP_ANA));
            ushort sig = 0, bus = 0;
            Assert.True(w.Sig_Meas_Pull_UP(0, ref sig));
            Assert.True(w.I2C_Bus_Meas_Pull_UP(1, ref bus));
            foreach (ushort c in new[] { sig, bus })
            {
                double v = c * 3.3 / 4095;
                // This inverts v = 3.3 × 49900 / (R + 49900): a count of 3723 gives 3.000 V and
                // about 4986 Ω, and 1 to 10 kΩ spans counts of about 3412 to 4014.
                double ohms = 3.3 * 49900 / v - 49900;
                Assert.InRange(ohms, 1000, 10000);
            }
        }

        [Fact]
        public void ClosedPortRefusesCalls()
        {
            var w = new WrapperQSFP(AnalyzerType.QSFP_ANA);
            var info = new FWInfo();
            // With the port never opened, Ping fails and leaves DateAndTime null; after an open
            // and a close, calls fail again.
            Assert.False(w.Ping(ref info));
            Assert.Null(info.DateAndTime);
            Assert.False(w.I2C_Master_Write(0xA0, 0, 1));
            Assert.True(w.OpenUSBPort());
            Assert.True(w.CloseUSBPort());
            Assert.False(w.Sig_Drive(0, 1));
        }
    }
}
