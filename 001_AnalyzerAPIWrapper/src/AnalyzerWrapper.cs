/*
 * Wraps a native analyzer library. The constructor asks it for a per-instance handle for the
 * chosen AnalyzerType, and each public method passes that handle to the matching exported
 * function. Every native call runs inside a lock on apiLock, so calls made from several threads on
 * one object run one at a time. Most methods return the native boolean result unchanged.
 * OpenUSBPort and CloseUSBPort also record it in isConnected. Ping, I2C_Get_Packets and
 * I2C_GetDirectPacket turn raw byte buffers into FWInfo fields or strings. The finalizer destroys
 * the handle when it is nonzero.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace AnalyzerAPIWrapper
{
    //!--- Analyzer type ---
    public enum AnalyzerType
    {
        /// <summary>
        /// These numbers are what the constructor passes to CreateAnalyzerWrapper, so changing a
        /// value changes what the native side receives.
        /// </summary>
        QSFP_ANA = 0,
        QDD_ANA = 1,
        SFP_ANA = 2,
        OSFP_ANA = 3,
        SFP_DD_ANA = 4,
        NA = 5,
        QS_Classic = 6,
        QUALLAB = 7,
        QUALLAB_TCP = 8,
        XGSENSE_TCP = 9,
        ML4099 = 10,
    }

    //!--- I2C Bus modes ---
    public enum I2CMode
    {
        /// <summary>
        /// No method here takes this enum; I2C_Bus_Direction takes a raw byte, so callers cast, for
        /// example (byte)I2CMode.INTERNAL_MASTER gives 1.
        /// </summary>
        INTERNAL_SLAVE = 0,
        INTERNAL_MASTER = 1,
        BYPASS = 2,
    }

    //! --- Signal Modes ----
    public enum SignalMode
    {
        /// <summary>
        /// Sig_Mode takes a raw byte rather than this enum, so callers cast, for example
        /// (byte)SignalMode.DRIVE gives 2.
        /// </summary>
        ANALOG_SAMPLER = 0,
        BYPASS = 1,
        DRIVE = 2,
    }

    //! Wrapper
    public class AnalyzerWrapper
    {
        /// <summary>
        /// A bare file name with no directory, so the runtime's usual library search finds the DLL
        /// when the first native call is made.
        /// </summary>
        const string DLLPath = "AnalyzerAPI.dll";
        /// <summary>
        /// Only OpenUSBPort and CloseUSBPort write this. It holds the outcome of the last of those
        /// calls, not a live reading of the link.
        /// </summary>
        public bool isConnected;

        //! Create an instance of Analyzer API class and return pointer to that instance
        [DllImport(DLLPath, EntryPoint = "CreateAnalyzerWrapper", CallingConvention = CallingConvention.StdCall)]
        extern static private IntPtr apiCreateAnalyzerWrapper(AnalyzerType Type);

        //! Destroy Analyzer API instance
        [DllImport(DLLPath, EntryPoint = "DestroyAnalyzerWrapper", CallingConvention = CallingConvention.StdCall)]
        extern static private void apiDestroyAnalyzerWrapper(IntPtr instance);

        //! Lock object for mutex 
        public object apiLock = new object();

        //! Initialize API Wrapper
        private IntPtr Instance = new IntPtr();

        //! Analyzer type
        public AnalyzerType type = AnalyzerType.NA;

        //! Constructor for class
        public AnalyzerWrapper(AnalyzerType type)
        {
            // The native handle is created under the same lock that guards every later call on it.
            lock (apiLock)
            {
                Instance = apiCreateAnalyzerWrapper(type);
            }
            // Until this runs the field keeps its default NA; it records the type that was passed
            // to the native create call.
            this.type = type;
        }

        //! Destructor for class
        ~AnalyzerWrapper()
        {
            // Release happens only when the garbage collector finalizes the object, because the
            // class has no other path to apiDestroyAnalyzerWrapper.
            lock (apiLock)
            {
                // A zero handle is never passed to the destroy call.
                if (Instance != IntPtr.Zero)
                    apiDestroyAnalyzerWrapper(Instance);
            }
        }

        //! Open USB Port
        //![out] bool :
        //- true  : If the USB driver installation and analyzer connection are successful
        //- false : If there are no driver or the analyzer connection are missing
        [DllImport(DLLPath, EntryPoint = "OpenUSBPort", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiOpenUSBPort(IntPtr instance);
        public bool OpenUSBPort()
        {
            lock (apiLock)
            {
                // The native result is stored before it is returned, so isConnected matches what
                // this call reported.
                isConnected = apiOpenUSBPort(Instance);
                return isConnected;
            }
        }

        //! Close USB Port

        [DllImport(DLLPath, EntryPoint = "CloseUSBPort", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiCloseUSBPort(IntPtr instance);
        public bool CloseUSBPort()
        {
            lock (apiLock)
            {
                // The native close returns true on success, so the flag is inverted. On success
                // isConnected becomes false and the method returns true. On failure isConnected
                // becomes true and the method returns false.
                isConnected = !apiCloseUSBPort(Instance);
                return !isConnected;
            }
        }

        //! How many analyzers are connected to the host machine

        [DllImport(DLLPath, EntryPoint = "GetDeviceCount", CallingConvention = CallingConvention.StdCall)]
        extern static private Int32 apiGetDeviceCount(IntPtr instance);
        public int GetDeviceCount()
        {
            lock(apiLock)
            {
                // The count comes straight from the native side, and the wrapper does not cache
                // it.
                return apiGetDeviceCount(Instance);
            }
        }

        //! Get the Firmware version, device ID, Date Time

        [DllImport(DLLPath, EntryPoint = "Ping", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiPing(IntPtr instance, byte[] inBuff);
        /// <summary>
        /// The caller's struct is written only when the native call succeeds. On failure, or when
        /// an exception is caught, it keeps its previous contents.
        /// </summary>
        public bool Ping(ref FWInfo PingInfo)
        {
            bool readResultPing = false;
            // Any exception, including one from loading or calling the DLL, is swallowed here, so
            // the method then returns false.
            try
            {
                // A 25-byte buffer that the native Ping fills; only bytes 0 to 20 are read below.
                byte[] inBuff = new byte[25];
                lock (apiLock)
                {
                    // The lock covers only the native call. Decoding the buffer happens outside
                    // it, because the buffer is local.
                    readResultPing = apiPing(Instance, inBuff);
                }

                if (readResultPing)
                {
                    // Byte 0 is stored as the device ID and byte 1 as the revision, each widened
                    // from byte to int.
                    PingInfo.FWDeviceID = inBuff[0];
                    PingInfo.FWRev = inBuff[1];
                    // Copies 19 bytes, indices 2 through 20, one character per byte; bytes 21 to
                    // 24 are not read. The date replaces the one a reused struct held.
                    PingInfo.DateAndTime = "";
                    for (int i = 2; i < 21; i++)
                    {
                        PingInfo.DateAndTime += ((Char)inBuff[i]).ToString();
                    }
                }
            }
            catch (Exception) { }
            // False both when the native call fails and when an exception was caught.
            return readResultPing;
        }

        //! VCC Monitoring
        [DllImport(DLLPath, EntryPoint = "VCC_Monitor", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiVCCMonitor(IntPtr instance, Byte Index, UInt16 Nb_Samples, UInt16[] Data);
        /// <summary>
        /// The caller allocates Data and the native side fills it in place. This method does not
        /// compare its length with Nb_Samples.
        /// </summary>
        public bool VCC_Monitor(Byte Index, UInt16 Nb_Samples, UInt16[] Data)
        {
            lock (apiLock)
            {
                return apiVCCMonitor(Instance, Index, Nb_Samples, Data);
            }
        }

        /// <summary>
        /// Period is passed by ref, so the native side can both read it and write a value back to
        /// the caller.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "VCC_Monitor_Config", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiVCCMonitorConfig(IntPtr instance, Byte Index, ref double Period);
        public bool VCC_Monitor_Config(Byte Index, ref double Period)
        {
            lock (apiLock)
            {
                return apiVCCMonitorConfig(Instance, Index, ref Period);
            }
        }

        /// <summary>
        /// Reads the current period back through the ref argument; Period is only meaningful when
        /// this returns true.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "VCC_Monitor_Config_Status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiVCCMonitorConfigStatus(IntPtr instance, ref double Period);
        public bool VCC_Monitor_Config_Status(ref double Period)
        {
            lock (apiLock)
            {
                return apiVCCMonitorConfigStatus(Instance, ref Period);
            }
        }

        //! I2C monitoring

        [DllImport(DLLPath, EntryPoint = "I2C_Monitor", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMonitor(IntPtr instance, bool free_run, UInt32 Nb_Samples, UInt16[] SCL_Data, UInt16[] SDA_Data);
        /// <summary>
        /// The caller allocates both SCL_Data and SDA_Data, and the native side fills them. Neither
        /// length is compared with Nb_Samples here.
        /// </summary>
        public bool I2C_Monitor(bool free_run, UInt32 Nb_Samples, UInt16[] SCL_Data, UInt16[] SDA_Data)
        {
            lock (apiLock)
            {
                return apiI2CMonitor(Instance, free_run, Nb_Samples, SCL_Data, SDA_Data);
            }
        }

        /// <summary>
        /// Same shape as VCC_Monitor_Config: Index selects the target and Period travels by ref in
        /// both directions.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Monitor_Config", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMonitorConfig(IntPtr instance, Byte Index, ref double Period);
        public bool I2C_Monitor_Config(Byte Index, ref double Period)
        {
            lock (apiLock)
            {
                return apiI2CMonitorConfig(Instance, Index, ref Period);
            }
        }

        /// <summary>
        /// Reads the monitor period back into Period.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Monitor_Config_Status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMonitorConfigStatus(IntPtr instance, ref double Period);
        public bool I2C_Monitor_Config_Status(ref double Period)
        {
            lock (apiLock)
            {
                return apiI2CMonitorConfigStatus(Instance, ref Period);
            }
        }

        //! I2C Bus Direction Configuration
        [DllImport(DLLPath, EntryPoint = "I2C_Bus_Direction", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CBusDirection(IntPtr instance, Byte Mode);
        /// <summary>
        /// Mode is sent as a plain byte, and no range check is done here.
        /// </summary>
        public bool I2C_Bus_Direction(Byte Mode)
        {
            lock (apiLock)
            {
                return apiI2CBusDirection(Instance, Mode);
            }
        }

        /// <summary>
        /// The current mode comes back through the ref byte, whose value matches the I2CMode
        /// numbering.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Bus_Direction_Status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CBusDirectionStatus(IntPtr instance, ref Byte Mode);
        public bool I2C_Bus_Direction_Status(ref Byte Mode)
        {
            lock (apiLock)
            {
                return apiI2CBusDirectionStatus(Instance, ref Mode);
            }
        }

        //! I2C master configuration
        [DllImport(DLLPath, EntryPoint = "I2C_Master_Config", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMasterConfig(IntPtr instance, UInt16 Speed, Byte EN_Clk_Stretch, UInt16 Max_Clk_Stretch_time);
        /// <summary>
        /// The three settings go to the native side as given; clock stretching is enabled by a
        /// byte, not a bool.
        /// </summary>
        public bool I2C_Master_Config(UInt16 Speed, Byte EN_Clk_Stretch, UInt16 Max_Clk_Stretch_time)
        {
            lock (apiLock)
            {
                return apiI2CMasterConfig(Instance, Speed, EN_Clk_Stretch, Max_Clk_Stretch_time);
            }
        }

        /// <summary>
        /// The entry point is matched exactly, including the lowercase final word. This import has
        /// no private keyword, but class members default to private anyway.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Master_Config_status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static bool apiI2CMasterConfigStatus(IntPtr instance, ref UInt16 Speed, ref Byte EN_Clk_Stretch, ref UInt16 Max_Clk_Stretch_time);
        /// <summary>
        /// All three values come back through ref arguments and are only meaningful when this
        /// returns true.
        /// </summary>
        public bool I2C_Master_Config_Status(ref UInt16 Speed, ref Byte EN_Clk_Stretch, ref UInt16 Max_Clk_Stretch_time)
        {
            lock (apiLock)
            {
                return apiI2CMasterConfigStatus(Instance, ref Speed, ref EN_Clk_Stretch, ref Max_Clk_Stretch_time);
            }
        }

        /// <summary>
        /// The buffer length travels as a byte, so one call sends at most 255 bytes.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Master_Write", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMasterWrite(IntPtr instance, Byte Slave_Add, Byte[] DtBuff, Byte Length, Byte I2C_Start, Byte I2C_Stop);
        /// <summary>
        /// Builds a two-byte payload, register then value, and passes 1 for both I2C_Start and
        /// I2C_Stop. For example, register 0x10 and value 0x55 send [0x10, 0x55] with length 2.
        /// </summary>
        public bool I2C_Master_Write(Byte slaveAdd, Byte Register, Byte Val)
        {
            byte[] DtBuff = new byte[2];
            DtBuff[0] = Register;
            DtBuff[1] = Val;

            lock (apiLock)
            {
                return apiI2CMasterWrite(Instance, slaveAdd, DtBuff, (byte)DtBuff.Length, 1, 1);
            }
        }

        /// <summary>
        /// ReadBuff is filled in place by the native side, with its length given as a byte.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Master_Read", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CMasterRead(IntPtr instance, Byte Slave_Add, Byte[] DtBuff, Byte Length, Byte I2C_Start, Byte I2C_Stop);
        /// <summary>
        /// The caller must allocate ReadBuff; its length sets how many bytes are requested.
        /// </summary>
        public bool I2C_Master_Read(Byte Slave_Add, Byte Register_Add, ref Byte[] ReadBuff)
        {
            // Only the first of these 32 bytes is sent, because the write below passes length 1.
            byte[] DtBuff = new byte[32];
            DtBuff[0] = Register_Add;
            bool w = false;
            bool r = false;

            // One lock holds the write and the read, so no other call on this instance runs
            // between them.
            lock (apiLock)
            {
                // Sends the register address with I2C_Stop set to 0, and the read that follows
                // passes 1 for both I2C_Start and I2C_Stop.
                w = apiI2CMasterWrite(Instance, Slave_Add, DtBuff, 1, 1, 0);
                // The read is attempted even when the write failed. The write's outcome only
                // affects the returned value.
                r = apiI2CMasterRead(Instance, Slave_Add, ReadBuff, (byte)ReadBuff.Length, 1, 1);
            }

            // True only when both the write and the read succeeded.
            return (w && r);
        }

        //! I2C slave configuration
        [DllImport(DLLPath, EntryPoint = "I2C_Slave_Config", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CSlaveConfig(IntPtr instance, Byte EN_Clk_Stretch, UInt16 Max_Clk_Stretch_time);
        /// <summary>
        /// Configures clock stretching for the analyzer's slave side; unlike I2C_Master_Config, it
        /// has no speed argument.
        /// </summary>
        public bool I2C_Slave_Config(Byte EN_Clk_Stretch, UInt16 Max_Clk_Stretch_time)
        {
            lock (apiLock)
            {
                return apiI2CSlaveConfig(Instance, EN_Clk_Stretch, Max_Clk_Stretch_time);
            }
        }

        /// <summary>
        /// Both settings come back through ref arguments.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Slave_Config_Status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CSlaveConfigStatus(IntPtr instance, ref Byte EN_Clk_Stretch, ref UInt16 Max_Clk_Stretch_time);
        public bool I2C_Slave_Config_Status(ref Byte EN_Clk_Stretch, ref UInt16 Max_Clk_Stretch_time)
        {
            lock (apiLock)
            {
                return apiI2CSlaveConfigStatus(Instance, ref EN_Clk_Stretch, ref Max_Clk_Stretch_time);
            }
        }

        /// <summary>
        /// Writes one byte at one address per call.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Slave_EEPROM_Write", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CSlaveEEPROMWrite(IntPtr instance, Byte Address, Byte Data, Byte SlaveAdd);
        /// <summary>
        /// When slaveAdd is omitted it defaults to 0xA0.
        /// </summary>
        public bool I2C_Slave_EEPROM_Write(Byte Address, Byte Data, Byte slaveAdd=0xA0)
        {
            lock (apiLock)
            {
                return apiI2CSlaveEEPROMWrite(Instance, Address, Data, slaveAdd);
            }
        }

        /// <summary>
        /// The array's length is not passed, so the native side decides how many bytes it writes
        /// into Data.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "I2C_Slave_EEPROM_Read", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CSlaveEEPROMRead(IntPtr instance, Byte Address, Byte[] Data, Byte SlaveAdd);
        /// <summary>
        /// Data must already be allocated, because the native call fills the existing array.
        /// </summary>
        public bool I2C_Slave_EEPROM_Read(Byte Address, ref Byte[] Data, Byte slaveAdd=0xA0)
        {
            lock (apiLock)
            {
                return apiI2CSlaveEEPROMRead(Instance, Address, Data, slaveAdd);
            }
        }

        //! GPIO Configuration
        [DllImport(DLLPath, EntryPoint = "Sig_Mode", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigMode(IntPtr instance, Byte Index, Byte Mode);
        /// <summary>
        /// Index selects the signal, and Mode is the raw mode byte.
        /// </summary>
        public bool Sig_Mode(Byte Index, Byte Mode)
        {
            lock (apiLock)
            {
                return apiSigMode(Instance, Index, Mode);
            }
        }

        /// <summary>
        /// Reads back the mode byte for one signal index.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "Sig_Mode_Status", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigModeStatus(IntPtr instance, Byte Index, ref Byte Mode);
        public bool Sig_Mode_Status(Byte Index, ref Byte Mode)
        {
            lock (apiLock)
            {
                return apiSigModeStatus(Instance, Index, ref Mode);
            }
        }

        //! GPIO Monitor
        [DllImport(DLLPath, EntryPoint = "Sig_Monitor", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigMonitor(IntPtr instance, Byte Index, UInt16 Nb_Samples, UInt16[] Data);
        /// <summary>
        /// Same calling pattern as VCC_Monitor, with a caller-allocated Data array that the native
        /// side fills.
        /// </summary>
        public bool Sig_Monitor(Byte Index, UInt16 Nb_Samples, UInt16[] Data)
        {
            lock (apiLock)
            {
                return apiSigMonitor(Instance, Index, Nb_Samples, Data);
            }
        }

        /// <summary>
        /// Value is a raw byte, and its meaning is set by the native side.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "Sig_Drive", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigDrive(IntPtr instance, Byte Index, Byte Value);
        public bool Sig_Drive(Byte Index, Byte Value)
        {
            lock (apiLock)
            {
                return apiSigDrive(Instance, Index, Value);
            }
        }

        /// <summary>
        /// The level read from the signal comes back through the ref byte.
        /// </summary>
        [DllImport(DLLPath, EntryPoint = "Sig_Read", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigRead(IntPtr instance, Byte Index, ref Byte Value);
        public bool Sig_Read(Byte Index, ref Byte Value)
        {
            lock (apiLock)
            {
                return apiSigRead(Instance, Index, ref Value);
            }
        }

        //! Measure pull up
        [DllImport(DLLPath, EntryPoint = "Sig_Meas_PullUP", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigMeasPullUP(IntPtr instance, Byte Index, ref UInt16 Data);
        /// <summary>
        /// The measurement comes back as a raw 16-bit value, with no unit conversion here.
        /// </summary>
        public bool Sig_Meas_Pull_UP(Byte Index, ref UInt16 Data)
        {
            lock (apiLock)
            {
                return apiSigMeasPullUP(Instance, Index, ref Data);
            }
        }

        [DllImport(DLLPath, EntryPoint = "I2C_Bus_Meas_PullUP", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CBusMeasPullUP(IntPtr instance, Byte Index, ref UInt16 Data);
        /// <summary>
        /// Same as Sig_Meas_Pull_UP but for an I2C bus line selected by Index.
        /// </summary>
        public bool I2C_Bus_Meas_Pull_UP(Byte Index, ref UInt16 Data)
        {
            lock (apiLock)
            {
                return apiI2CBusMeasPullUP(Instance, Index, ref Data);
            }
        }

        //! I2C edges
        [DllImport(DLLPath, EntryPoint = "I2C_Get_Edges", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CGetEdges(IntPtr instance, Double[] xSCL, Double[] ysCL, Double[] ySDA, int Length, Double[] Starts, Double[] Stops, Double[] XAt1, Double[] YSDAat1, ref int xAt1Length);
        /// <summary>
        /// Length is the number of samples in xSCL, ysCL and ySDA. The native side fills Starts,
        /// Stops, XAt1 and YSDAat1 in place, and can update xAt1Length because it is passed by ref.
        /// </summary>
        public bool I2C_Get_Edges(Double[] xSCL, Double[] ysCL, Double[] ySDA, int Length, Double[] Starts, Double[] Stops, Double[] XAt1, Double[] YSDAat1, ref int xAt1Length)
        {
            lock (apiLock)
            {
                return apiI2CGetEdges(Instance, xSCL, ysCL, ySDA, Length, Starts, Stops, XAt1, YSDAat1, ref xAt1Length);
            }
        }

        //! I2C packets
        [DllImport(DLLPath, EntryPoint = "I2C_Get_Packets", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CGetPackets(IntPtr instance, Double[] starts, int startsCount, Double[] stops, int stopsCount, Double[] xAt1, int[] ySDABinary, int Data_Length, [Out] Byte[] Packet, Double[] packetStarts);
        /// <summary>
        /// Returns the packet bytes as text, one character per byte. For example, byte 65 becomes
        /// 'A'.
        /// </summary>
        public bool I2C_Get_Packets(Double[] starts, int startsCount, Double[] stops, int stopsCount, Double[] xAt1, int[] ySDABinary, int Data_Length, ref string PacketVal, Double[] packetStarts)
        {
            bool result = false;
            // Sized from Data_Length, so PacketVal always has Data_Length characters. On failure
            // they are whatever the buffer holds, which starts as zeros.
            byte[] Packet = new byte[Data_Length];
            lock (apiLock)
            {
                result = apiI2CGetPackets(Instance, starts, startsCount, stops, stopsCount, xAt1, ySDABinary, Data_Length, Packet, packetStarts);
            }

            StringBuilder sb = new StringBuilder(Packet.Length * 2);

            foreach (byte c in Packet)
            {
                // Each byte is cast straight to a char with no encoding step, so values above 127
                // map to the matching UTF-16 code points.
                sb.Append((Char)c);
            }
            PacketVal = sb.ToString();

            sb = null;
            Packet = null;
            return result;
        }

        //! I2C clock stretching
        [DllImport(DLLPath, EntryPoint = "I2C_ClockStretching", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiI2CClockStretching(IntPtr instance, Double I2Cperiod, Double[] starts, int startsCount, Double[] stops, int stopsCount, Double[] xAt1, int Length, Double[] duration);
        /// <summary>
        /// The caller allocates duration and the native side fills it. The period is passed as a
        /// double.
        /// </summary>
        public bool I2C_ClockStretching(Double I2C_period, Double[] starts, int starts_count, Double[] stops, int stops_count, Double[] xAt1, int Length, Double[] duration)
        {
            lock (apiLock)
            {
                return apiI2CClockStretching(Instance, I2C_period, starts, starts_count, stops, stops_count, xAt1, Length, duration);
            }
        }

        //! I2C convert to binary
        [DllImport(DLLPath, EntryPoint = "I2C_ConvertYdataToBinary", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static bool apiI2C_ConvertToBinary(IntPtr instance, Double[] xAt1, Double[] starts, Double[] ySDAat1, ref int xAt1Count, int startsCount, Double threshold, int[] ySDABinary);
        /// <summary>
        /// Compares values against threshold to fill the caller's ySDABinary with integers.
        /// xAt1Count is passed by ref, so it can change.
        /// </summary>
        public bool I2C_ConvertYdataToBinary(Double[] xAt1, Double[] starts, Double[] ySDAat1, ref int xAt1Count, int startsCount, Double threshold, int[] ySDABinary)
        {
            lock (apiLock)
            {
                return apiI2C_ConvertToBinary(Instance, xAt1, starts, ySDAat1, ref xAt1Count, startsCount, threshold, ySDABinary);
            }
        }

        //! I2C receive
        [DllImport(DLLPath, EntryPoint = "I2C_GetPacket_Direct", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static bool apiI2C_GetDirectPacket(IntPtr instance, Double[] xSCL, Double[] ySCL, Double[] ySDA, int DataCount, Double[] xAt1, ref int Edges, Double[] Starts, ref int startsCount, Double[] Stops, ref int stopsCount, Byte[] Packet);
        /// <summary>
        /// DataLength is used twice: as the sample count for xSCL, ySCL and ySDA, and as the size
        /// of the packet buffer.
        /// </summary>
        public bool I2C_GetDirectPacket(Double[] xSCL, Double[] ySCL, Double[] ySDA, int DataLength, Double[] xAt1, ref int Edges, Double[] Starts, ref int startsCount, Double[] Stops, ref int stopsCount, ref string PacketVal)
        {
            // Edges, startsCount and stopsCount are ref arguments, so the native side can update
            // them alongside the filled arrays.
            byte[] Packet = new byte[DataLength];
            bool result = false;
            lock (apiLock)
            {
                result = apiI2C_GetDirectPacket(Instance, xSCL, ySCL, ySDA, DataLength, xAt1, ref Edges, Starts, ref startsCount, Stops, ref stopsCount, Packet);
            }

            StringBuilder sb = new StringBuilder(Packet.Length * 2);

            // Each byte becomes two hex digits, for example 0x0A gives "0A".
            foreach (byte c in Packet)
            {
                sb.Append(c.ToString("X2"));
            }
            // Always 2 × DataLength characters, even when result is false. For example, DataLength
            // 3 gives six characters, and an untouched buffer gives "000000".
            PacketVal = sb.ToString();

            sb = null;
            Packet = null;

            return result;
        }

        //! Analogue signal monitoring
        [DllImport(DLLPath, EntryPoint = "Sig_Analogue_Monitor", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static private bool apiSigAnalogueMonitor(IntPtr instance, Byte index, UInt16 Nb_Samples, UInt16[] Data);
        /// <summary>
        /// Same shape as Sig_Monitor. The caller's Data array is filled for the signal at index.
        /// </summary>
        public bool Sig_Analogue_Monitor(Byte index, UInt16 Nb_Samples, UInt16[] Data)
        {
            lock (apiLock)
            {
                bool result = apiSigAnalogueMonitor(Instance, index, Nb_Samples, Data);
                return result;
            }
        }
    }
}
