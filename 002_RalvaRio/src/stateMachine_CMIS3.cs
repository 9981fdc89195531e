/*
 * A WPF control that steps a module through a state machine over an analyzer board reached through
 * AnalyzerWrapper, driving reset and LPMode pins and reading and writing I2C registers. The
 * low-power, ready and reset buttons each start a BackgroundWorker. It acts on the hardware, then
 * polls status register 3 until the target value appears or MaxDuration milliseconds pass. Workers
 * report each step as a ModuleState in the progress UserState. state_ProgressChanged sets
 * CurrState, whose setter raises GUIState to restyle the buttons, and then logs to the event box.
 * readInitialState or a reset must first put CurrState into RESET, MODULELOWPWR or MODULEREADY,
 * because the low-power and ready workers act only from those states.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Automation.Peers;
using AnalyzerAPIWrapper;


namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for stateMachine_CMIS3.xaml
    /// </summary>
    public partial class stateMachine_CMIS3 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Besides real module states, ResetS and LowPwrS serve only as progress tags for pin and
        /// bit changes, and NA is reported when a requested transition is not allowed from the
        /// current state.
        /// </summary>
        public enum ModuleState
        {
            NA,
            RESET,
            MODULELOWPWR,
            MODULEREADY,
            MODULEPWRUP,
            MODULEPWRDN,
            MGMTINIT,
            FAULT,
            ResetS,
            LowPwrS
        }

        /// <summary>
        /// Shared by whichever worker is running; each polling loop restarts it with
        /// Stopwatch.StartNew before measuring.
        /// </summary>
        private Stopwatch timer;
        /// <summary>
        /// Milliseconds a transition took, written by the workers and printed by
        /// state_ProgressChanged after RESET, MODULELOWPWR or MODULEREADY.
        /// </summary>
        private long elapsedTime;

        private ModuleState currState_;
        /// <summary>
        /// The step a worker was on when it last advanced; the FAULT log line names it as the state
        /// that failed.
        /// </summary>
        private ModuleState preFaultState;
        private bool resetS_, lowPwrS_;
        /// <summary>
        /// Holds a STATEMACHINEINITMODE value as an int; it is also the level driven on the LPMode
        /// pin by readInitialState.
        /// </summary>
        private int initMode_;

        /// <summary>
        /// Each of these private events is raised only by the matching property setter below, so
        /// assigning a property is what refreshes its part of the view.
        /// </summary>
        private event Action<ModuleState> GUIState;
        private event Action<bool> ResetS_State;
        private event Action<bool> LowPwrS_State;
        private event Action<int> InitMode_State;
        public event ExitTestEventHandler OnTestExit;

        /// <summary>
        /// The setter raises GUIState, whose handler touches controls, so it is assigned only from
        /// the UI thread: directly or through progress reports.
        /// </summary>
        public ModuleState CurrState
        {
            get { return currState_; }
            set { currState_ = value; GUIState?.Invoke(currState_); }
        }

        public bool ResetS
        {
            get { return resetS_; }
            set { resetS_ = value; ResetS_State?.Invoke(resetS_); }
        }

        public bool LowPwrS
        {
            get { return lowPwrS_; }
            set { lowPwrS_ = value; LowPwrS_State?.Invoke(lowPwrS_); }
        }

        public int InitMode
        {
            get { return initMode_; }
            set { initMode_ = value; InitMode_State?.Invoke(initMode_); }
        }

        public AnalyzerWrapper wrapper;
        /// <summary>
        /// Timeout in milliseconds for every polling loop; btn_setTransitionDelay_Click replaces
        /// it.
        /// </summary>
        int MaxDuration = 10000;
        /// <summary>
        /// Used only by readInitialState; the other methods declare locals of the same name that
        /// hide it.
        /// </summary>
        byte[] ReadBuff = new byte[32];

        /// <summary>
        /// Subscribes none of the view handlers and leaves wrapper null, so property changes update
        /// no controls until a wrapper is assigned.
        /// </summary>
        public stateMachine_CMIS3() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Highlights the button of the current state and disables it, keeping the other state
        /// buttons enabled. NA, ResetS and LowPwrS have no case, so those reports leave the buttons
        /// as they were.
        /// </summary>
        private void StateMachine_CMIS3_GUIState(ModuleState state)
        {
            switch (state)
            {
                case ModuleState.RESET:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = true;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = true;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
                case ModuleState.MODULELOWPWR:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                        btn_moduleReady.IsEnabled = true;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
                case ModuleState.MODULEREADY:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = true;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
                // In the power-up, power-down and management-init states the three rectangular
                // state buttons are disabled, while the rounded step buttons stay enabled.
                case ModuleState.MODULEPWRUP:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("SelectedRoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
                case ModuleState.MODULEPWRDN:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("SelectedRoundedButtonStyle");
                        break;
                    }
                case ModuleState.MGMTINIT:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)FindResource("SelectedRoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
                // The fault button only changes style; in FAULT, reset is the one button left
                // enabled, so a reset is the way out.
                case ModuleState.FAULT:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                        btn_fault.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                        btn_mgmtInit.IsEnabled = false;
                        btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrUp.IsEnabled = false;
                        btn_modulePwrUp.Style = (Style)FindResource("RoundedButtonStyle");
                        btn_modulePwrDn.IsEnabled = false;
                        btn_modulePwrDn.Style = (Style)FindResource("RoundedButtonStyle");
                        break;
                    }
            }

        }

        /// <summary>
        /// Handlers are subscribed before InitMode is assigned, so that assignment already sets the
        /// radio buttons.
        /// </summary>
        public stateMachine_CMIS3(AnalyzerWrapper wrapper) : base()
        {
            InitializeComponent();
            this.wrapper = wrapper;
            GUIState += StateMachine_CMIS3_GUIState;
            ResetS_State += StateMachine_CMIS3_ResetS_State;
            LowPwrS_State += StateMachine_CMIS3_LowPwrS_State;
            InitMode_State += StateMachine_CMIS3_InitMode_State;
            InitMode = (Int32)STATEMACHINEINITMODE.SOFTWARE;
        }

        /// <summary>
        /// Reads the InitMode property instead of the argument; both hold the same value because
        /// the setter stores it before raising the event.
        /// </summary>
        void StateMachine_CMIS3_InitMode_State(int initMode)
        {
            rb_hwInitMode.IsChecked = (InitMode == (Int32)STATEMACHINEINITMODE.HARDWARE);
            rb_swInitMode.IsChecked = (InitMode == (Int32)STATEMACHINEINITMODE.SOFTWARE);
        }

        /// <summary>
        /// Checked shows in forest green and unchecked in gray; the ResetS handler below follows
        /// the same rule.
        /// </summary>
        void StateMachine_CMIS3_LowPwrS_State(bool lowPwrS)
        {
            chb_LowPwrS.IsChecked = lowPwrS;
            chb_LowPwrS.Foreground = (lowPwrS) ? Brushes.ForestGreen : Brushes.Gray;
        }

        void StateMachine_CMIS3_ResetS_State(bool resetS)
        {
            chb_ResetS.IsChecked = resetS;
            chb_ResetS.Foreground = (resetS) ? Brushes.ForestGreen : Brushes.Gray;
        }

        /// <summary>
        /// Runs on the calling thread, here the UI thread, and blocks it for at least 5.3 seconds
        /// through its two sleeps. It drives LPMode, pulses reset low for 300 ms, waits 5000 ms,
        /// and then classifies register 3.
        /// </summary>
        public void readInitialState()
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            bool res = false;
            // The InitMode integer is cast to a byte and driven as the LPMode pin level.
            res = wrapper.Sig_Drive((Byte)XG_Pin.LPMode, (Byte)InitMode);
            
            LogEvent((res == true) ? "InitMode state: " + InitMode : "Could not set LPMode pin.", Brushes.Black, FontWeights.Bold);
            // The XGSENSE_TCP analyzer uses the XG_Pin numbering and every other type uses the
            // C_Pin numbering. The ternary picks the pin for pm_reset.
            res = wrapper.Sig_Drive((Byte)((wrapper.type == AnalyzerType.XGSENSE_TCP)? (Byte)XG_Pin.pm_reset : (Byte)C_Pin.pm_reset), ((Byte)0));

            Thread.Sleep(300);

            res &= wrapper.Sig_Drive((Byte)((wrapper.type == AnalyzerType.XGSENSE_TCP) ? (Byte)XG_Pin.pm_reset : (Byte)C_Pin.pm_reset), ((Byte)1));
            Thread.Sleep(5000);

            // The read runs only if both the low pulse and the release of reset succeeded. The
            // result of the LPMode drive is only logged.
            if (res == true)
                res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)3, ref ReadBuff);

            if (res == true)
            {
                // Classification of register 3 byte 0. 0xFF gives RESET. If shifting right by one
                // gives 3, the byte was 6 or 7, which gives MODULEREADY. If it gives 1, the byte
                // was 2 or 3, which gives MODULELOWPWR. Any other value leaves CurrState, ResetS
                // and LowPwrS as they were, and they are still logged.
                if (ReadBuff[0] == (Byte)0xFF)
                {
                    CurrState = ModuleState.RESET;
                    ResetS = true;
                    LowPwrS = false;
                }
                else if (ReadBuff[0] >> 1 == (Byte)3)
                {
                    CurrState = ModuleState.MODULEREADY;
                    ResetS = false;
                    LowPwrS = false;
                }
                else if (ReadBuff[0] >> 1 == (Byte)1)
                {
                    CurrState = ModuleState.MODULELOWPWR;
                    LowPwrS = true;
                    ResetS = false;
                }
                LogEvent("Current module state is: " + CurrState, Brushes.Black, FontWeights.Normal);
                LogEvent("LowPwrS initial state: " + LowPwrS.ToString(), Brushes.Black, FontWeights.Normal);
                LogEvent("ResetS initial state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
            }

        }
        /// <summary>
        /// Every button handler checks wrapper.isConnected first and only shows a message box when
        /// it is false.
        /// </summary>
        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            reset();
        }

        /// <summary>
        /// The worker reports progress through state_ProgressChanged. Because it is started from
        /// the UI thread, those reports arrive on the UI thread and can update controls.
        /// </summary>
        private void reset()
        {
            BackgroundWorker reset = new BackgroundWorker();
            reset.WorkerReportsProgress = true;
            reset.ProgressChanged += new ProgressChangedEventHandler(state_ProgressChanged);
            reset.DoWork += new DoWorkEventHandler(reset_Dowork);
            reset.RunWorkerAsync();
        }

        /// <summary>
        /// Drives reset low, then polls verifyResetMode until it sees 0xFF or MaxDuration passes.
        /// It reports RESET on success and FAULT otherwise, including when the pin drive fails.
        /// </summary>
        private void reset_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker self = sender as BackgroundWorker;
            if (self != null)
            {
                bool res = false;
                res = wrapper.Sig_Drive((Byte)((wrapper.type == AnalyzerType.XGSENSE_TCP) ? (Byte)XG_Pin.pm_reset : (Byte)C_Pin.pm_reset), (Byte)0);
                // Progress 1 tagged ResetS makes the handler set ResetS to true and log the pin as
                // low; -1 logs the failure.
                self.ReportProgress((res == true) ? 1 : -1, ModuleState.ResetS);
                preFaultState = ModuleState.ResetS;
                if (res == true)
                {
                    // Spins without delay. With MaxDuration 10000, a module that never reads 0xFF
                    // is polled for 10 s and then reported as FAULT; with 0 or a negative delay,
                    // only the first verify runs.
                    timer = Stopwatch.StartNew();
                    res = verifyResetMode();
                    while (res == false & timer.ElapsedMilliseconds < MaxDuration)
                        res = verifyResetMode();
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                // elapsedTime is set only when the pin drive succeeded; the FAULT report does not
                // print it.
                self.ReportProgress(0, (res == true) ? ModuleState.RESET : ModuleState.FAULT);
            }
        }

        /// <summary>
        /// CurrState is set before the switch, even for the ResetS, LowPwrS and NA tags. This
        /// leaves CurrState briefly on a tag until the worker's next report replaces it.
        /// </summary>
        private void state_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CurrState = (ModuleState)e.UserState;
            switch (CurrState)
            {
                case ModuleState.RESET:
                    {
                        LogEvent("Module was successfully set in Reset mode.", Brushes.ForestGreen, FontWeights.Normal);
                        LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                        break;
                    }
                case ModuleState.MGMTINIT:
                    {
                        LogEvent("Initializing Module..", Brushes.Black, FontWeights.Normal);
                        break;
                    }
                case ModuleState.MODULELOWPWR:
                    {
                        LogEvent("Module was successfully set in Low Power mode.", Brushes.ForestGreen, FontWeights.Normal);
                        LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                        break;
                    }
                case ModuleState.MODULEPWRUP:
                    {
                        LogEvent("Powering up Module..", Brushes.Black, FontWeights.Normal);
                        break;
                    }
                case ModuleState.MODULEREADY:
                    {
                        LogEvent("Module was successfully set in High Power mode.", Brushes.ForestGreen, FontWeights.Normal);
                        LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                        break;
                    }
                case ModuleState.MODULEPWRDN:
                    {
                        LogEvent("Powering down Module..", Brushes.Black, FontWeights.Normal);
                        break;
                    }
                case ModuleState.FAULT:
                    {
                        LogEvent("Module was thrown into Fault state on " + preFaultState, Brushes.Red, FontWeights.Normal);
                        break;
                    }
                // The progress percentage carries the outcome here: negative means the hardware
                // action failed; otherwise 1 means set and 0 means cleared.
                case ModuleState.ResetS:
                    {
                        if (e.ProgressPercentage < 0)
                        {
                            LogEvent("Could no set ResetL HW pin. " + "ResetS state: " + ResetS, Brushes.Black, FontWeights.Normal);
                        }
                        else
                        {
                            ResetS = (e.ProgressPercentage == 1) ? true : false;
                            LogEvent("ResetL HW pin is set to " + ((ResetS == true) ? "low. " : "high. ") + "ResetS state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                        }
                        break;
                    }
                // Progress 1 means low power was forced, so LowPwrS becomes true. Progress 0, sent
                // by the ready worker, makes it false and adds the power-control log line.
                case ModuleState.LowPwrS:
                    {
                        if (e.ProgressPercentage < 0)
                        {
                            LogEvent("Could no set ForceLowPower bit or power control register value. " + "LowPwrS state: " + LowPwrS.ToString(), Brushes.Black, FontWeights.Normal);
                        }
                        else
                        {
                            LowPwrS = (e.ProgressPercentage == 1) ? true : false;
                            LogEvent("ForceLowPower bit is set to " + e.ProgressPercentage + ". " + ((e.ProgressPercentage == 1) ? "LowPwrS is set to: " + LowPwrS : ""), Brushes.Black, FontWeights.Normal);
                            if (e.ProgressPercentage == 0)
                                LogEvent("Power Control register is set to 1. LowPwrS is set to: " + LowPwrS, Brushes.Black, FontWeights.Normal);
                        }
                        break;
                    }

            }
        }

        private void btn_moduleLowPwr_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            setLowPower();
        }

        /// <summary>
        /// Same worker setup as reset(), but with the low-power work method.
        /// </summary>
        private void setLowPower()
        {
            BackgroundWorker asynctask = new BackgroundWorker();
            asynctask.DoWork += new DoWorkEventHandler(moduleLowPwr_Dowork);
            asynctask.WorkerReportsProgress = true;
            asynctask.ProgressChanged += new ProgressChangedEventHandler(state_ProgressChanged);
            asynctask.RunWorkerAsync();
        }

        /// <summary>
        /// Starts from RESET or MODULEREADY only. Any other state reports NA and stops, so
        /// CurrState becomes NA and later low-power or ready requests also report NA until a reset
        /// or readInitialState.
        /// </summary>
        private void moduleLowPwr_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker self = sender as BackgroundWorker;
            bool res = true;
            Byte[] ReadBuff = new Byte[1];
            Byte[] WriteBuff = new Byte[1];
            // Reset to zero because the hardware-init path adds two timed phases to it: the
            // register 1 wait and the final verify.
            elapsedTime = 0;

            if (self != null)
            {
                // CurrState is read once, on the worker thread, when the work starts; later
                // reports change it only after the switch has chosen its branch.
                switch (CurrState)
                {
                    case ModuleState.RESET:
                        {
                            // Releases reset by driving the pin high; progress 0 then clears
                            // ResetS in the view.
                            res = wrapper.Sig_Drive((Byte)((wrapper.type == AnalyzerType.XGSENSE_TCP) ? (Byte)XG_Pin.pm_reset : (Byte)C_Pin.pm_reset), (Byte)1);
                            self.ReportProgress((res == true) ? 0 : -1, ModuleState.ResetS);
                            self.ReportProgress(0, ModuleState.MGMTINIT);
                            preFaultState = ModuleState.MGMTINIT;
                            // In software init mode nothing more is done here. The worker goes
                            // straight to polling verifyLPMode after reset release.
                            if (InitMode == (Int32)STATEMACHINEINITMODE.HARDWARE)
                            {
                                if (wrapper.type == AnalyzerType.QUALLAB || wrapper.type ==  AnalyzerType.QUALLAB_TCP)
                                {
                                    // Busy-polls register 1 until it reads 0x30 or 0x28, until a
                                    // read fails, or until MaxDuration ms pass. Its time becomes
                                    // the first part of elapsedTime.
                                    res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)1, ref ReadBuff);
                                    // A timeout of this loop leaves res true, so only a failed
                                    // read stops the path; an unmet wait just moves on.
                                    timer = Stopwatch.StartNew();
                                    while (res == true & ReadBuff[0] != (Byte)0x30
                                            & ReadBuff[0] != (Byte)0x28 & timer.ElapsedMilliseconds < MaxDuration)
                                        res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)1, ref ReadBuff);

                                    timer.Stop();
                                    elapsedTime = timer.ElapsedMilliseconds;
                                    self.ReportProgress(0, ModuleState.MODULEPWRUP);
                                    Thread.Sleep(20);
                                    // Read-modify-write of register 26 that sets bit 4 (0x10). For
                                    // example, 0x05 becomes 0x15. Any failed read or write clears
                                    // res through the &= chain.
                                    res &= wrapper.I2C_Master_Read((Byte)0xA0, (Byte)26, ref WriteBuff);
                                    WriteBuff[0] |= (Byte)0x10;
                                    res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)26, (Byte)WriteBuff[0]);
                                }

                                // On XGSENSE_TCP, low power is requested by driving LPMode low.
                                // res is replaced, not combined, by this drive's result.
                                if (wrapper.type == AnalyzerType.XGSENSE_TCP)
                                    res = wrapper.Sig_Drive((Byte)XG_Pin.LPMode, (Byte)0);

                                // Progress 1 sets LowPwrS to true in the view; -1 only logs the
                                // failure.
                                self.ReportProgress((res == true) ? 1 : -1, ModuleState.LowPwrS);
                                self.ReportProgress(0, ModuleState.MODULEPWRDN);
                                preFaultState = ModuleState.MODULEPWRDN;
                            }
                            break;
                        }
                    // From MODULEREADY there is no reset to release, so it only requests low power
                    // and reports power-down.
                    case ModuleState.MODULEREADY:
                        {
                            if (wrapper.type == AnalyzerType.QUALLAB || wrapper.type == AnalyzerType.QUALLAB_TCP)
                            {
                                res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)26, ref WriteBuff);
                                WriteBuff[0] |= (Byte)0x10;
                                res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)26, (Byte)WriteBuff[0]);
                            }

                            if (wrapper.type == AnalyzerType.XGSENSE_TCP)
                                res = wrapper.Sig_Drive((Byte)XG_Pin.LPMode, (Byte)0);

                            self.ReportProgress((res == true) ? 1 : -1, ModuleState.LowPwrS);
                            self.ReportProgress(0, ModuleState.MODULEPWRDN);
                            preFaultState = ModuleState.MODULEPWRDN;

                            break;
                        }
                    default:
                        {
                            self.ReportProgress(0, ModuleState.NA);
                            return;
                        }
                }
                // Verification runs only if every earlier step kept res true. A register 3 byte of
                // 2 or 3 counts as low power.
                if (res == true)
                {
                    timer = Stopwatch.StartNew();
                    res = verifyLPMode();
                    while (res == false & timer.ElapsedMilliseconds < MaxDuration)
                        res = verifyLPMode();
                    elapsedTime += timer.ElapsedMilliseconds;
                }
                // The final report is always RESET-free: MODULELOWPWR on success and FAULT
                // otherwise. A fault then logs the last preFaultState, usually MODULEPWRDN or
                // MGMTINIT.
                self.ReportProgress(0, (res == true) ? ModuleState.MODULELOWPWR : ModuleState.FAULT);

            }
        }
        private void btn_moduleReady_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            setModuleReady();
        }

        private void setModuleReady()
        {
            BackgroundWorker asynctask = new BackgroundWorker();
            asynctask.WorkerReportsProgress = true;
            asynctask.ProgressChanged += new ProgressChangedEventHandler(state_ProgressChanged);
            asynctask.DoWork += new DoWorkEventHandler(moduleReady_Dowork);
            asynctask.RunWorkerAsync();
        }

        /// <summary>
        /// Mirror of the low-power worker toward MODULEREADY, starting from RESET or MODULELOWPWR.
        /// Success requires register 3 to read 6 or 7 before MaxDuration passes.
        /// </summary>
        private void moduleReady_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker self = sender as BackgroundWorker;
            bool res = false;
            Byte[] ReadBuff = new Byte[1];
            Byte[] WriteBuff = new Byte[1];
            elapsedTime = 0;

            if (self != null)
            {
                switch (CurrState)
                {
                    case ModuleState.RESET:
                        {
                            // Progress 0 tagged ResetS clears ResetS in the view and logs the pin
                            // as high.
                            res = wrapper.Sig_Drive((Byte)((wrapper.type == AnalyzerType.XGSENSE_TCP) ? (Byte)XG_Pin.pm_reset : (Byte)C_Pin.pm_reset), (Byte)1);
                            self.ReportProgress((res == true) ? 0 : -1, ModuleState.ResetS);
                            self.ReportProgress(0, ModuleState.MGMTINIT);
                            preFaultState = ModuleState.MGMTINIT;
                            // With hardware init on XGSENSE_TCP, high power is requested by
                            // driving LPMode high; progress 0 clears LowPwrS.
                            if (InitMode == (Int32)STATEMACHINEINITMODE.HARDWARE & wrapper.type == AnalyzerType.XGSENSE_TCP)
                            {
                                res = wrapper.Sig_Drive((Byte)XG_Pin.LPMode, (Byte)1);
                                self.ReportProgress((res == true) ? 0 : -1, ModuleState.LowPwrS);
                            }

                            // With hardware init on QUALLAB types, neither block runs; after reset
                            // release the worker only polls verifyModuleReady.
                            if (InitMode == (Int32)STATEMACHINEINITMODE.SOFTWARE)
                            {
                                if (wrapper.type == AnalyzerType.QUALLAB || wrapper.type == AnalyzerType.QUALLAB_TCP)
                                {
                                        // Same wait on register 1, bounded by MaxDuration, as in the
                                        // low-power path. It is measured into elapsedTime.
                                        res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)1, ref ReadBuff);
                                        timer = Stopwatch.StartNew();
                                        while (res == true & ReadBuff[0] != (Byte)0x30
                                                & ReadBuff[0] != (Byte)0x28 & timer.ElapsedMilliseconds < MaxDuration)
                                            res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)1, ref ReadBuff);

                                        timer.Stop();
                                        elapsedTime = timer.ElapsedMilliseconds;
                                    // res is reassigned here, so the outcome of the register 1
                                    // wait does not carry forward. Clearing bit 4 with mask 0xEF
                                    // turns 0x15 into 0x05.
                                    res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)26, ref WriteBuff);
                                    WriteBuff[0] &= (Byte)0xEF;
                                    res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)26, (Byte)WriteBuff[0]);
                                    // After register 26, two fixed writes follow: 0x10 to 127 and
                                    // 0xFF to 128. All are chained with &= so any failure ends in
                                    // FAULT.
                                    res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)127, (Byte)(0x10));
                                    res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)128, (Byte)(0xFF));
                                }
                                self.ReportProgress((res == true) ? 0 : -1, ModuleState.LowPwrS);
                                self.ReportProgress(0, ModuleState.MODULEPWRUP);
                                preFaultState = ModuleState.MODULEPWRUP;
                            }
                            break;
                        }
                    // Same register sequence as the software-init reset path, without the register
                    // 1 wait, followed by the XGSENSE_TCP LPMode drive.
                    case ModuleState.MODULELOWPWR:
                        {
                            if (wrapper.type == AnalyzerType.QUALLAB || wrapper.type == AnalyzerType.QUALLAB_TCP)
                            {
                                res = wrapper.I2C_Master_Read((Byte)0xA0, (Byte)26, ref WriteBuff);
                                WriteBuff[0] &= (Byte)0xEF;
                                res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)26, (Byte)WriteBuff[0]);
                                res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)127, (Byte)(0x10));
                                res &= wrapper.I2C_Master_Write((Byte)0xA0, (Byte)128, (Byte)(0xFF));
                            }

                            if (wrapper.type == AnalyzerType.XGSENSE_TCP)
                                res = wrapper.Sig_Drive((Byte)XG_Pin.LPMode, (Byte)1);

                            self.ReportProgress((res == true) ? 0 : -1, ModuleState.LowPwrS);
                            self.ReportProgress(0, ModuleState.MODULEPWRUP);
                            preFaultState = ModuleState.MODULEPWRUP;

                            break;
                        }
                    // Any other state, including FAULT, NA and the transitional states, reports NA
                    // and ends without touching the hardware.
                    default:
                        {
                            self.ReportProgress(0, ModuleState.NA);
                            return;
                        }

                }
                // elapsedTime is added to, so on the software-init QUALLAB path it includes the
                // register 1 wait.
                if (res == true)
                {
                    timer = Stopwatch.StartNew();
                    res = verifyModuleReady();
                    while (res == false & timer.ElapsedMilliseconds < MaxDuration)
                        res = verifyModuleReady();
                    timer.Stop();
                    elapsedTime += timer.ElapsedMilliseconds;
                }
                self.ReportProgress(0, (res == true) ? ModuleState.MODULEREADY : ModuleState.FAULT);

            }
        }

        /// <summary>
        /// The verify methods return false when the read fails, so a failed read counts as "not
        /// yet" and polling goes on until the timeout. Each reads into its own buffer, so a worker
        /// polling here does not share the ReadBuff field with readInitialState.
        /// </summary>
        public bool verifyResetMode()
        {
            bool res = false;
            Byte[] ReadBuff = new Byte[1];

            // Register 3 reading exactly 0xFF counts as reset; any other value keeps polling.
            if (wrapper.I2C_Master_Read((Byte)0xA0, (Byte)3, ref ReadBuff) == true)
                res = (ReadBuff[0] == (Byte)0xFF);

            return res;
        }

        public bool verifyLPMode()
        {
            bool res = false;
            Byte[] ReadBuff = new Byte[1];

            // Only bits 1 to 7 are compared, so both 2 and 3 count as low power.
            if (wrapper.I2C_Master_Read((Byte)0xA0, (Byte)3, ref ReadBuff) == true)
                res = ((ReadBuff[0] >> 1 == (Byte)1));

            return res;
        }
        public bool verifyModuleReady()
        {
            bool res = false;
            Byte[] ReadBuff = new Byte[1];

            // Only bits 1 to 7 are compared, so both 6 and 7 count as ready.
            if (wrapper.I2C_Master_Read((Byte)0xA0, (Byte)3, ref ReadBuff) == true)
                res = (ReadBuff[0] >> 1 == (Byte)3);

            return res;
        }

        /// <summary>
        /// Raises OnTestExit with no arguments, only while the board is connected; what exiting
        /// means is left to subscribers.
        /// </summary>
        private void btn_exitTest_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            OnTestExit?.Invoke();
        }

        /// <summary>
        /// Appends at the end of the event box and styles only the appended range. Unless isTime is
        /// set, the text starts on a new line with a sortable yyyy-MM-ddTHH:mm:ss timestamp. With
        /// isTime, the text is appended as is, so the elapsed-time lines bring their own newline
        /// and have no timestamp.
        /// </summary>
        private void LogEvent(string text, Brush color, FontWeight fontWeight, bool isTime = false)
        {
            TextRange rangeOfText1 = new TextRange(rtb_events.Document.ContentEnd, rtb_events.Document.ContentEnd);
            rangeOfText1.Text = (isTime == true) ? text : Environment.NewLine + "[" + DateTime.Now.ToString("s") + "]: " + text;
            rangeOfText1.ApplyPropertyValue(TextElement.ForegroundProperty, color);
            rangeOfText1.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
            rangeOfText1.ApplyPropertyValue(TextElement.FontWeightProperty, fontWeight);
            rangeOfText1.ApplyPropertyValue(TextElement.FontSizeProperty, 14d);
            rtb_events.ScrollToEnd();
        }

        /// <summary>
        /// Writes a text file with a timestamp line, a "Module:" line holding the serial number
        /// (empty if it could not be read), then each line of the event box.
        /// </summary>
        private void btn_saveLog_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyzer Connection", (System.Windows.MessageBoxButton)System.Windows.MessageBoxButton.OK, (System.Windows.MessageBoxImage)System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            string ModuleSN = "";
            DateTime TimeNowDate = DateTime.Now;
            string dt = TimeNowDate.ToString("s");

            FileStream file; StreamWriter sw;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".text";
            saveFileDialog.Filter = "Text files (*.txt)|*.txt";
            // The serial is used in the suggested name only if the read succeeded and produced at
            // least one character; otherwise the name has no serial.
            if (ReadModuleSerialNumber(ref ModuleSN) && (!ModuleSN.Equals("")))
                saveFileDialog.FileName = "Module" + ModuleSN + "_StateMachineTest_" + System.DateTime.Now.ToString("dd-MM-yyyy");
            else
                saveFileDialog.FileName = "Module_StateMachineTest_" + System.DateTime.Now.ToString("dd-MM-yyyy");

            // ShowDialog returns null or false when the dialog is cancelled or closed; both return
            // without writing.
            Nullable<bool> result = saveFileDialog.ShowDialog();
            if (result != true)
            {
                return;
            }

            string FilePath = saveFileDialog.FileName;
            TextRange allText = new TextRange(rtb_events.Document.ContentStart, rtb_events.Document.ContentEnd);
            // The event box separates its lines with CRLF, so each line is one entry.
            string[] AllLines = allText.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // FileMode.Create overwrites an existing file at the chosen path.
            file = new FileStream(FilePath, FileMode.Create, System.IO.FileAccess.Write);
            try
            {
                sw = new StreamWriter(file, System.Text.Encoding.UTF8);
                sw.WriteLine(dt);
                sw.WriteLine("Module:" + ModuleSN);
                for (int i = 0; i < AllLines.Length; i++)
                    sw.WriteLine(AllLines[i]);

                sw.Flush();
            }
            finally
            {
                // Closing the file stream in finally runs even if a write throws; the writer was
                // flushed before, so no buffered text is lost on the normal path.
                file.Close();
            }
        }

        /// <summary>
        /// Reads from register 166 into a 32-byte buffer and builds the serial from the first 16
        /// bytes only, appending to whatever SN already holds. Returns false without touching SN if
        /// the read fails.
        /// </summary>
        private bool ReadModuleSerialNumber(ref string SN)
        {
            Byte[] ReadBuff = new Byte[32];
            if (wrapper.I2C_Master_Read((Byte)0xA0, (Byte)166, ref ReadBuff) == true)
            {
                // Each byte becomes the character with that code, and every 0x20 is skipped,
                // including those between other characters. For example, 'A','B',0x20,'C' gives
                // "ABC".
                for (int i = 0; i < 16; i++)
                {
                    if (ReadBuff[i] != 0x20) //ASCII del blanco
                        SN += Convert.ToChar(ReadBuff[i]).ToString();
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// readInitialState does its own connection check, so this handler has none.
        /// </summary>
        private void btn_reInitialize_Click(object sender, RoutedEventArgs e)
        {
            readInitialState();
        }

        /// <summary>
        /// Either radio button's Checked event lands here; the software button decides the mode,
        /// and anything else means hardware.
        /// </summary>
        private void rb_InitMode_Checked(object sender, RoutedEventArgs e)
        {
            InitMode = (rb_swInitMode.IsChecked == true) ? (Int32)STATEMACHINEINITMODE.SOFTWARE : (Int32)STATEMACHINEINITMODE.HARDWARE;
        }

        /// <summary>
        /// QUALLAB types default to software init; XGSENSE_TCP forces hardware init and greys out
        /// the software option. Other analyzer types keep the current mode.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (wrapper.type)
            {
                case AnalyzerType.QUALLAB:
                case AnalyzerType.QUALLAB_TCP:
                    {
                        rb_swInitMode.IsEnabled = true;
                        rb_swInitMode.Foreground = Brushes.White;
                        InitMode = (Int32)STATEMACHINEINITMODE.SOFTWARE;
                        break;
                    }
                case AnalyzerType.XGSENSE_TCP:
                    {
                        rb_swInitMode.IsEnabled = false;
                        rb_swInitMode.Foreground = Brushes.Gray;
                        InitMode = (Int32)STATEMACHINEINITMODE.HARDWARE;
                        break;
                    }
            }
        }

        /// <summary>
        /// Any integer is accepted. With 0 or a negative value, each polling loop runs its verify
        /// once and never repeats it.
        /// </summary>
        private void btn_setTransitionDelay_Click(object sender, RoutedEventArgs e)
        {
            int delay;
            if (!Int32.TryParse(tb_transitiontime.Text, out delay))
            {
                System.Windows.MessageBox.Show("Please Enter a valid Delay.", "Error");
            }
            else
            {
                MaxDuration = delay;
            }
        }
    }
}
