/*
 * Sets up the analyzer's main WPF window. The window is its own DataContext, so the status
 * properties raise PropertyChanged to update their bindings. The constructor builds the window in
 * a fixed order: it adds the VCC and I2C chart surfaces to grids from the XAML and builds a
 * 640-row, five-column memory-map table. It then shows a copy of that table in a Windows Forms
 * DataGridView hosted in the window. Last, it connects a background worker that reports progress
 * and can be cancelled. Setting AnalyzerState writes a matching status line into WarningText,
 * which its bindings then show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using DataGridView = System.Windows.Forms.DataGridView;

namespace RalvaRio
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private ANALYZERSTATE analyzerState_;
        private string warningText_;
        private bool warningTextVisibility_;
        public bool threadIsSleep = false;
        public bool requestSleep = false;
        int deviceCount = 0;
        bool[] enableMonitor;
        bool[] isStretched;
        double[] stretchingDuration;

        private bool initialized2 = false;
        private AnalyzerAPIWrapper.AnalyzerWrapper wrapper;

        private bool isConnected = false;

        /// <summary>
        /// The state is stored before the switch, so the getter returns any value. Only BYPASS,
        /// INITIATOR and TARGET change WarningText; any other value leaves the previous status text
        /// in place.
        /// </summary>
        public ANALYZERSTATE AnalyzerState
        {
            get { return analyzerState_; }
            set
            {
                analyzerState_ = value;

                switch (analyzerState_)
                {
                    case ANALYZERSTATE.BYPASS:
                        WarningText = "Status: Bypass mode.";
                        break;
                    case ANALYZERSTATE.INITIATOR:
                        WarningText = "Status: Initiator mode.";
                        break;
                    case ANALYZERSTATE.TARGET:
                        WarningText = "Status: Target mode.";
                        break;
                }
            }
        }

        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name exactly, or bound
        /// controls will not refresh.
        /// </summary>
        public string WarningText
        {
            get { return warningText_; }
            set
            {
                warningText_ = value;
                OnPropertyChanged("WarningText");
            }
        }

        public bool WarningTextVisibility
        {
            get { return warningTextVisibility_; }
            set
            {
                warningTextVisibility_ = value;
                OnPropertyChanged("WarningTextVisibility");
            }
        }



        bool softwarePause = false;

        byte slaveAdd = 0xa0;
        byte MemPage = 0x00;
        public Thread MonThread;
        int moduleCMISVersion = 4;
        AnalyzerAPIWrapper.FWInfo fwInfo;

        int devId;
        int saveCounter = 0;

        public int fwrev;

        byte tempDigitalValue = 0;

        int usbConTimesLost = 0;


        /// <summary>
        /// SciChartSurface
        /// </summary>
        public SciChart_UC sciChartVCC = new SciChart_UC("Time (us)", "", true, false);      //initialize VCC graph
        public SciChart_UC sciChartI2C = new SciChart_UC("Time (us)", "", false, true);       //initialize i2c graph
        public SciChart_UC sciChartMonitor = new SciChart_UC("Time (us)", "VCC", false, false);

        DataGridView msaGrid = new DataGridView();
        DataTable msaTable = new DataTable();

        /// <summary>
        /// initialize I2C reference lists
        /// </summary>
        List<double> sclList = new List<double>();
        List<double> sdaList = new List<double>();
        List<double> xaxisList = new List<double>();

        /// <summary>
        /// Initialize pullup controls modes
        /// </summary>

        byte initI2Cmode = 0x00;
        byte initResetSMode = 0x01;
        byte initLowPwrSMode = 0x01;
        byte initModSelLMode = 0x01;
        byte initModPrsMode = 0x00;
        byte isModPrs = 0x00;
        private int previousTab = -1;


        stateMachine_Paged p_stateMachine;
        stateMachine_Flat f_stateMachine;
        stateMachine_CMIS3 cmis3_stateMachine;
        InResetHandle handle;

        #region background worker
        private BackgroundWorker measurementWorker = new BackgroundWorker();
        #endregion

        public TraceSource traceSource;
        public TextWriterTraceListener TraceListener = null;

        bool stateMachineTest_isInitialized = false;

        double[] scl;
        double[] sda;
        ushort[] tempsda;
        ushort[] tempscl;
        double[] xaxis;
        double[] starts;
        double[] stops;
        double[] xAt1;
        double[] ySDAat1;
        int[] binaryData;

        bool isCMIS_QSFP = false;
        bool isFreeRun = false;
        bool isContinuousMode = false;
        bool isRunningVccScan = false;

        double PeriodVCCBW;
        /// <summary>
        /// Default number of samples, kept as a field next to the VCC sample arrays.
        /// </summary>
        ushort nbSamplesVCCBW = 2000;
        ushort[] voltagedataVCCBW;
        double[] xaxisArrVCCBW;
        double[] yaxisArrVCCBW;
        byte indexVCCtype;
        int indexVCCPeriodBW;

        /// <summary>
        /// InitializeComponent must run first, because grid_vccGraph, grid_i2cGraph,
        /// wfh_DataGridView and dev_id are created from the XAML.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            deviceCount = 0;
            // The monitor flag array starts with one element while deviceCount is zero.
            // isStretched and stretchingDuration stay null in the constructor.
            enableMonitor = new bool[1];
            this.DataContext = this;
            // DataContext is set before this assignment, so the "Status: Bypass mode." text it
            // produces reaches the bindings.
            AnalyzerState = ANALYZERSTATE.BYPASS;

            grid_vccGraph.Children.Add(sciChartVCC.sciChartSurfaceVCC);      //add VCC graph to canvas
            grid_i2cGraph.Children.Add(sciChartI2C.sciChartSurfaceI2C);         //add i2c graph

            // A NaN width or height lets WPF size the chart controls automatically to fit their
            // containers.
            sciChartVCC.Width = Double.NaN;
            sciChartVCC.Height = Double.NaN;
            sciChartI2C.Width = Double.NaN;
            sciChartI2C.Height = Double.NaN;
            sciChartMonitor.Width = Double.NaN;
            sciChartMonitor.Height = Double.NaN;

            // The handler is attached before DataSource is assigned, so it is already subscribed
            // when the grid is filled from the table.
            msaGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(msaGrid_CellValueChanged);
            msaGrid.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            msaGrid.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.Gray;

            // RowCount also sets how many rows the table gets, through the loop below that reads
            // msaGrid.RowCount. It must stay at least 640, or the label loops will index rows that
            // do not exist.
            msaGrid.RowCount = 640;
            msaGrid.ColumnCount = 5;

            msaGrid.Columns[0].Frozen = false;  // Not frozen: the clipboard functions use these grids.
            msaGrid.Columns[1].Frozen = false;
            msaGrid.Columns[2].Frozen = false;
            msaGrid.Columns[3].Frozen = false;
            msaGrid.Columns[4].Frozen = false;
            // Clearing the columns first ensures the table holds exactly these five columns, in
            // the order the row indexes below expect.
            msaTable.Columns.Clear();
            msaTable.Columns.Add("Address");
            msaTable.Columns.Add("Data(Hex)");
            msaTable.Columns.Add("Data(Dec.)");
            msaTable.Columns.Add("Data(Ascii)");
            msaTable.Columns.Add("MSA Description");

            // Build the table name and description item values
            for (int y = 0; y < msaGrid.RowCount; y++)
            {
                // These columns are added by name only, so they are string columns and each 0 is
                // stored as "0". The description starts empty.
                msaTable.Rows.Add(0, 0, 0, 0, "");
            }
            // This runs only after all 640 rows exist.
            FillMSADescription();
            // Rows 0–127 get a lower-memory label with the decimal offset and a two-digit hex
            // offset. For example, x = 10 gives "LowMem  10(0Ah)".
            for (int x = 0; x < 128; x++)
            {
                msaTable.Rows[x][0] = (("LowMem  " + x.ToString()) + ("(" + (x.ToString("X2") + "h)")));
            }
            for (int x = 128; x < 256; x++)
            {
                msaTable.Rows[x][0] = (("Page00  " + x.ToString()) + ("(" + (x.ToString("X2") + "h)")));
            }
            // Each 128-row page block maps back to offsets 128–255. For example, x = 256 gives 256
            // − 128 = 128, labelled "Page01 128(80h)". Page02 subtracts 256 and Page03 subtracts
            // 384, so each page starts at 128 as well.
            for (int x = 256; x < 384; x++)
            {
                msaTable.Rows[x][0] = (("Page01 " + (x - 128).ToString()) + ("(" + ((x - 128).ToString("X2") + "h)")));
            }
            for (int x = 384; x < 512; x++)
            {
                msaTable.Rows[x][0] = (("Page02 " + (x - 256).ToString()) + ("(" + ((x - 256).ToString("X2") + "h)")));
            }
            for (int x = 512; x < 640; x++)
            {
                msaTable.Rows[x][0] = (("Page03 " + (x - 384).ToString()) + ("(" + ((x - 384).ToString("X2") + "h)")));
            }

            // Clearing the grid's columns lets the DataSource generate them from the table.
            // DataTable.Copy gives the grid its own copy of the structure and data, so edits in
            // the grid change that copy and not msaTable.
            msaGrid.Columns.Clear();
            msaGrid.DataSource = msaTable.Copy();
            this.wfh_DataGridView.Child = msaGrid;
            initialized2 = true;
            dev_id.SelectedIndex = 0;       //set default to first element on gui drop-down list

            // ProgressChanged is raised on the synchronization context of the thread that starts
            // the worker, which lets Bw_ProgressChanged update controls.
            // WorkerSupportsCancellation must be true, or CancelAsync throws
            // InvalidOperationException.
            measurementWorker.DoWork += new DoWorkEventHandler(Bw_DoWork);
            measurementWorker.WorkerReportsProgress = true;
            measurementWorker.WorkerSupportsCancellation = true;
            measurementWorker.ProgressChanged += new ProgressChangedEventHandler(Bw_ProgressChanged);
        }
    }
}
