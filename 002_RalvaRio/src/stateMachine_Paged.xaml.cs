/*
 * Drives a module through reset, low-power and high-power states from a WPF page by toggling
 * analyzer signal pins and polling a status byte over I2C. Each button starts a BackgroundWorker
 * that drives the pins and then polls the matching verify method until it succeeds or MaxDuration
 * milliseconds pass. The worker reports each step as a ModuleState in the progress UserState. On
 * the UI thread, state_ProgressChanged stores that state in CurrState, which restyles the buttons
 * through GUIState, and writes a line to the event log. readInitialState should run once the
 * analyzer is connected: it saves two bits of register 26 for btn_exitTest_Click to restore, then
 * sets the starting state.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using AnalyzerAPIWrapper;
using System.Windows.Documents;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for stateMachine_Paged.xaml
    /// </summary>
    public partial class stateMachine_Paged : UserControl
    {
        #region Class variables and methods
        /// <summary>
        /// Module states shown on the page, plus two entries that only tag progress reports about
        /// the reset and low-power pins.
        /// </summary>
        public enum ModuleState
        {
            /// <summary>
            /// As the first member its value is 0, so CurrState starts as NotApplicable until
            /// something assigns it.
            /// </summary>
            NotApplicable,
            RESET,
            MODULELOWPWR,
            MODULEREADY,
            RESETTING,
            MODULEPWRUP,
            MODULEPWRDN,
            MGMTINIT,
            FAULT,
            /// <summary>
            /// ResetS and LowPowerPinUpdate never describe the module. A worker reports them with a
            /// progress percentage carrying the pin result: 1 means true, 0 means false, negative
            /// means the drive failed.
            /// </summary>
            ResetS,
            LowPowerPinUpdate
        }

        ModuleState currState_;
        /// <summary>
        /// The setter raises GUIState, whose handler changes controls, so it must be set on the UI
        /// thread; workers change it only through ReportProgress.
        /// </summary>
        public ModuleState CurrState
        {
            get { return this.currState_; }
            set { currState_ = value; GUIState?.Invoke(this.currState_); }
        }

        bool resetS_;
        /// <summary>
        /// Mirrors the reset pin; the setter updates chb_ResetS through ResetS_State.
        /// </summary>
        public bool ResetS
        {
            get { return resetS_; }
            set { resetS_ = value; ResetS_State?.Invoke(this.resetS_); }
        }

        bool lowPwrS_;
        /// <summary>
        /// Mirrors the low-power pin; the setter updates chb_LowPwrS through LowPwrS_State.
        /// </summary>
        public bool LowPowerSignal
        {
            get { return lowPwrS_; }
            set { lowPwrS_ = value; LowPwrS_State?.Invoke(this.lowPwrS_); }
        }

        /// <summary>
        /// Used for every pin drive and I2C read or write; only the wrapper constructor assigns it.
        /// </summary>
        public AnalyzerWrapper wrapper;
        /// <summary>
        /// Last power mode confirmed before a reset, either MODULEREADY or MODULELOWPWR. It is set
        /// by readInitialState and by a successful verifyLPMode or verifyModuleReady, and decides
        /// which pin the ready and low-power paths change when leaving RESET.
        /// </summary>
        ModuleState preResetPowerMode;
        /// <summary>
        /// Transitional state a worker was in, so a FAULT log line can say which step timed out or
        /// failed.
        /// </summary>
        ModuleState preFaultState;
        /// <summary>
        /// Shared by all workers; each one restarts it with StartNew before its polling loop.
        /// </summary>
        private Stopwatch timer;
        /// <summary>
        /// Written by the worker just before its final report and read by state_ProgressChanged
        /// when logging a successful transition.
        /// </summary>
        private long elapsedTime;
        /// <summary>
        /// Compared with Stopwatch.ElapsedMilliseconds, so the unit is milliseconds;
        /// btn_setTransitionDelay_Click can replace it.
        /// </summary>
        int MaxDuration = 10000;               // MAXIMUM DURATION OF ONE STATE TRANSITION
        /// <summary>
        /// Whether bit 0x10 of register 26 was set when readInitialState ran; btn_exitTest_Click
        /// puts it back.
        /// </summary>
        private bool forceLowPwr;
        /// <summary>
        /// Whether bit 0x40 of register 26 was set when readInitialState ran; btn_exitTest_Click
        /// clears the bit again if it was clear.
        /// </summary>
        private bool LowPwr;
        /// <summary>
        /// One buffer shared by the UI-thread reads and the verify methods running on worker
        /// threads; only element 0 is examined.
        /// </summary>
        private byte[] ReadBuff = new byte[32];
        /// <summary>
        /// Signal number used for the reset line on QS_Classic analyzers in place of SIG.ResetL.
        /// </summary>
        private const byte ClassicResetSignal = 0;

        /// <summary>
        /// Raised by btn_exitTest_Click after register 26 has been restored.
        /// </summary>
        public event ExitTestEventHandler OnTestExit;
        /// <summary>
        /// These three events are private and are subscribed only by the wrapper constructor, which
        /// binds each property setter to its UI update.
        /// </summary>
        private event Action<ModuleState> GUIState;
        private event Action<bool> ResetS_State;
        private event Action<bool> LowPwrS_State;

        /// <summary>
        /// Restyles the eight state buttons for the given state. The button of the current state
        /// gets the Selected style and is disabled if rectangular or stays enabled if rounded.
        /// NotApplicable, ResetS and LowPowerPinUpdate have no case, so the buttons keep their
        /// previous look.
        /// </summary>
        void StateMachine_Paged_GUIState(ModuleState state)
        {
            switch (state)
            {
                case ModuleState.RESET:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)this.FindResource("SelectedRectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = true;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = true;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        // btn_fault only ever changes style; no case here changes its IsEnabled.
                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;
                                                               
                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;


                        break;
                    }
                case ModuleState.MODULELOWPWR:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("SelectedRectangularButtonStyle");

                        btn_moduleReady.IsEnabled = true;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        break;
                    }

                case ModuleState.MODULEREADY:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = true;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("SelectedRectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;
                        break;
                    }
                // During the rounded transitional states (RESETTING, MODULEPWRUP, MODULEPWRDN,
                // MGMTINIT) the three rectangular mode buttons are all disabled.
                case ModuleState.RESETTING:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("SelectedRoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;


                        break;
                    }

                case ModuleState.MODULEPWRUP:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("SelectedRoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;


                        break;
                    }

                case ModuleState.MODULEPWRDN:
                    {

                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle");

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("SelectedRoundedButtonStyle"); ;



                        break;
                    }

                case ModuleState.MGMTINIT:
                    {
                        btn_reset.IsEnabled = false;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = true;
                        btn_mgmtInit.Style = (Style)this.FindResource("SelectedRoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = true;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = true;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;


                        break;
                    }

                // From FAULT only btn_reset and btn_resetting stay enabled, so a reset is the way
                // out.
                case ModuleState.FAULT:
                    {
                        btn_reset.IsEnabled = true;
                        btn_reset.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleLowPwr.IsEnabled = false;
                        btn_moduleLowPwr.Style = (Style)this.FindResource("RectangularButtonStyle");

                        btn_moduleReady.IsEnabled = false;
                        btn_moduleReady.Style = (Style)this.FindResource("RectangularButtonStyle"); ;

                        btn_fault.Style = (Style)this.FindResource("SelectedRectangularButtonStyle"); ;

                        btn_mgmtInit.IsEnabled = false;
                        btn_mgmtInit.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_resetting.IsEnabled = true;
                        btn_resetting.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrUp.IsEnabled = false;
                        btn_modulePwrUp.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        btn_modulePwrDn.IsEnabled = false;
                        btn_modulePwrDn.Style = (Style)this.FindResource("RoundedButtonStyle"); ;

                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Subscribes none of the private events and leaves wrapper null, so the property setters
        /// update no controls.
        /// </summary>
        public stateMachine_Paged()
        {
            InitializeComponent();
        }
 
        /// <summary>
        /// Hooks each private event to its UI handler so that setting CurrState, ResetS or
        /// LowPowerSignal refreshes the page.
        /// </summary>
        public stateMachine_Paged(AnalyzerWrapper wrapper)
        {
            InitializeComponent();
            this.wrapper = wrapper;

            GUIState += StateMachine_Paged_GUIState;
            ResetS_State += StateMachine_Paged_ResetS_State;
            LowPwrS_State += StateMachine_Paged_LowPwrS_State;
        }

        /// <summary>
        /// Ticks the checkbox and colours it green when the pin state is true, gray when false.
        /// </summary>
        private void StateMachine_Paged_LowPwrS_State(bool lowPwrS)
        {
            chb_LowPwrS.IsChecked = lowPwrS;
            chb_LowPwrS.Foreground = lowPwrS ? Brushes.ForestGreen : Brushes.Gray;
        }

        /// <summary>
        /// Same display rule as the low-power checkbox, applied to chb_ResetS.
        /// </summary>
        private void StateMachine_Paged_ResetS_State(bool resetS)
        {
            chb_ResetS.IsChecked = resetS;
            chb_ResetS.Foreground = resetS ? Brushes.ForestGreen : Brushes.Gray;
        }

        /// <summary>
        /// Blocks the calling thread for about 700 ms in total through the two sleeps. If either
        /// I2C step fails, no state is set and nothing is logged.
        /// </summary>
        public void readInitialState()
        {
            // on master connected, read current analyzer state and update local variables, then update UI
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                // Waits 500 ms before the first read and 200 ms after the write, before the status
                // read.
                Thread.Sleep(500);
                bool success = false;

                success = wrapper.I2C_Master_Read(0xA0, 26, ref ReadBuff);
                // Only a byte that was read is saved and changed; a failed read writes nothing.
                if (success)
                {
                    // Example: a byte of 0x10 gives forceLowPwr true and LowPwr false. Setting bit
                    // 0x40 and clearing bit 0x10 then writes 0x40.
                    forceLowPwr = ((ReadBuff[0] & 16) == 16);
                    LowPwr = ((ReadBuff[0] & 64) == 64);
                    ReadBuff[0] |= 0x40;
                    ReadBuff[0] &= 0xEF;
                    // The write result feeds success, so a failed write also skips the status read
                    // below.
                    success = this.wrapper.I2C_Master_Write(0xA0, 26, ReadBuff[0]);
                }


                Thread.Sleep(200);
                if (success)
                {
                    // Register 3 holds the status byte that verifyResetMode, verifyLPMode and
                    // verifyModuleReady also decode.
                    success = wrapper.I2C_Master_Read(0xA0, 3, ref ReadBuff);
                }
                if(success)
                {
                    // 0xFF is the same value verifyResetMode treats as reset, and here it also
                    // marks the reset pin as asserted.
                    if(ReadBuff[0] == 0xFF)
                    {
                        CurrState = ModuleState.RESET;
                        ResetS = true;
                        LowPowerSignal = false;
                    }
                    else if(ReadBuff[0] >> 1 == 3)
                    {
                        // Bit 0 is dropped by the shift, so 0x06 and 0x07 both give 3 and count as
                        // ready; 0x02 and 0x03 give 1 and count as low power. Any other value
                        // leaves CurrState, ResetS and LowPowerSignal unchanged.
                        CurrState = ModuleState.MODULEREADY;
                        ResetS = false;
                        LowPowerSignal = false;
                    }
                    else if(ReadBuff[0] >> 1 == 1)
                    {
                        CurrState = ModuleState.MODULELOWPWR;
                        LowPowerSignal = true;
                        ResetS = false;
                    }

                    // The power mode is recorded only outside RESET, so leaving RESET later knows
                    // which pin to change. If no branch matched, the unchanged CurrState is
                    // recorded, which is NotApplicable on a first run.
                    if (CurrState != ModuleState.RESET)
                    {
                        preResetPowerMode = CurrState;
                    }

                    // isTime makes LogEvent write this separator as given, with no timestamp
                    // prefix and no leading newline.
                    LogEvent("- " + DateTime.Now, Brushes.Gray, FontWeights.Bold, true);
                    LogEvent("Current module state is: " + this.CurrState, Brushes.Black, FontWeights.Normal);
                    LogEvent("LowPwrS initial state: " + LowPowerSignal.ToString(), Brushes.Black, FontWeights.Normal);
                    LogEvent("ResetS initial state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                }
            }
        }

        /// <summary>
        /// Like every button handler except btn_setTransitionDelay_Click, it shows a message box
        /// and does nothing else when the analyzer is not connected.
        /// </summary>
        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                reset();
            }
        }

        /// <summary>
        /// Each request gets a new worker whose progress reports all go to state_ProgressChanged.
        /// </summary>
        private void reset()
        {            
            BackgroundWorker resetW = new BackgroundWorker();
            resetW.WorkerReportsProgress = true;
            resetW.ProgressChanged += state_ProgressChanged;
            resetW.DoWork += reset_Dowork;
            resetW.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the thread that started the worker, which is the UI thread when started from a
        /// click, so it may touch controls. Every report, including the ResetS and
        /// LowPowerPinUpdate tags and NotApplicable, is first stored in CurrState.
        /// </summary>
        private void state_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CurrState = (ModuleState)e.UserState;

            switch (CurrState)
            {
                case ModuleState.RESET:
                    {
                        LogEvent("Module was successfully set in Reset mode.", Brushes.ForestGreen, FontWeights.Normal);
                        // elapsedTime was written by the worker before it posted this final
                        // report.
                        LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                        break;
                    }

                case ModuleState.RESETTING:
                    {
                        LogEvent("Resetting..", Brushes.Black, FontWeights.Normal);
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
                        // preFaultState names the transitional step that was running when the
                        // worker gave up.
                        LogEvent("Module was thrown into Fault state on " + preFaultState, Brushes.Red, FontWeights.Normal);
                        break;
                    }

                case ModuleState.ResetS:
                    {
                        // A negative percentage means the drive failed, so ResetS keeps its
                        // previous value and is only logged.
                        if(e.ProgressPercentage < 0)
                        {
                            LogEvent("Could no set ResetL HW pin. ResetS state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                        }
                        else
                        {
                            // Percentage 1 means the reset line is now asserted (ResetL low); 0
                            // means it was released.
                            ResetS = (bool)(e.ProgressPercentage == 1);
                            LogEvent("ResetL HW pin is set to " + (ResetS?"low. ":"high. ") + "ResetS state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                        }                        
                        break;
                    }

                case ModuleState.LowPowerPinUpdate:
                    {
                        if (e.ProgressPercentage < 0)
                        {
                            LogEvent("Could no set LPMode HW pin. LowPwrS state: " + LowPowerSignal.ToString(), Brushes.Black, FontWeights.Normal);
                        }
                        else
                        {
                            // Percentage 1 means the low-power line is now asserted; 0 means it
                            // was released.
                            LowPowerSignal = (bool)(e.ProgressPercentage == 1);
                            LogEvent("LPMode HW pin is set to " + (LowPowerSignal ? "high. " : "low. ") + "LowPwrS state: " + LowPowerSignal.ToString(), Brushes.Black, FontWeights.Normal);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Asserts the reset line, then polls verifyResetMode until it returns true or MaxDuration
        /// ms pass, and reports RESET or FAULT. It does not check CurrState, so it also runs from
        /// FAULT.
        /// </summary>
        private void reset_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker asynchW = sender as BackgroundWorker;
            if (asynchW != null)
            {
                // Marks ResetS true before the drive result is known; the reset path does not
                // report the drive outcome separately.
                asynchW.ReportProgress(1, ModuleState.ResetS);
                asynchW.ReportProgress(0, ModuleState.RESETTING);
                // Recorded so that a FAULT log names RESETTING as the failed step.
                preFaultState = ModuleState.RESETTING;

                bool success = false;
                // Classic analyzers drive reset on signal 0; other analyzers use
                // SIG.ResetL.
                success = wrapper.Sig_Drive(wrapper.type == AnalyzerType.QS_Classic ? ClassicResetSignal : (byte)SIG.ResetL, (byte)ResetL.Assert);
                // If the drive fails, polling is skipped, success stays false, and FAULT is
                // reported at once.
                if(success)
                {
                    timer = Stopwatch.StartNew();
                    success = verifyResetMode();
                    // Polls without a delay between reads. With MaxDuration at 0 or below,
                    // verifyResetMode runs exactly once.
                    while (success == false && timer.ElapsedMilliseconds < MaxDuration)
                    {
                        success = verifyResetMode();
                    }
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                // Reported last, after elapsedTime is written, so the handler logs this run's
                // time.
                asynchW.ReportProgress(0, (ModuleState)(success ? ModuleState.RESET : ModuleState.FAULT));
            }
        }

        /// <summary>
        /// When leaving RESET after a high-power period, asserts the low-power pin on the UI thread
        /// before the worker starts, and stores the drive result in LowPowerSignal for the worker
        /// to report.
        /// </summary>
        private void btn_moduleLowPwr_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                if (CurrState == ModuleState.RESET)
                {
                    if (preResetPowerMode == ModuleState.MODULEREADY)
                    {
                        bool success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)LPMode.Assert);
                        LowPowerSignal = (bool)success;
                    }
                }

                // Runs even when the state check above does not apply; the worker then decides
                // from CurrState whether any transition is possible.
                setLowPower();
            }
        }

        /// <summary>
        /// Same worker pattern as reset(), with moduleLowPwr_Dowork as the body.
        /// </summary>
        private void setLowPower()
        {
            BackgroundWorker lowPwrW = new BackgroundWorker();
            lowPwrW.DoWork += moduleLowPwr_Dowork;
            lowPwrW.WorkerReportsProgress = true;
            lowPwrW.ProgressChanged += state_ProgressChanged;
            lowPwrW.RunWorkerAsync();
        }

        /// <summary>
        /// Reaches low power from either RESET or MODULEREADY, then polls verifyLPMode until it
        /// succeeds or MaxDuration ms pass. A successful poll also sets preResetPowerMode to
        /// MODULELOWPWR.
        /// </summary>
        private void moduleLowPwr_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker asynchW = sender as BackgroundWorker;
            bool success = false;

            if (asynchW != null)
            {
                // Reads CurrState, which the UI thread sets through earlier progress reports, to
                // choose the path.
                switch(this.CurrState)
                {
                    case ModuleState.RESET:
                        {
                            if (this.preResetPowerMode == ModuleState.MODULEREADY)
                            {
                                // Reports the pin value the click handler already set: 1 if that
                                // drive succeeded, or -1 so a failed drive leaves LowPowerSignal
                                // as it is.
                                asynchW.ReportProgress(LowPowerSignal?1:-1, ModuleState.LowPowerPinUpdate);

                                // On QS_Classic the low-power line is driven with the opposite
                                // level, so entering low power uses Deassert here and Assert in
                                // the ready path.
                                if (wrapper.type == AnalyzerType.QS_Classic)
                                {
                                    success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)LPMode.Deassert);
                                }
                            }
                            // Releasing reset is the last drive on this path, so its result alone
                            // decides whether polling runs.
                            success = this.wrapper.Sig_Drive(wrapper.type == AnalyzerType.QS_Classic ? ClassicResetSignal : (byte)SIG.ResetL, (byte)ResetL.Deassert);
                            // 0 on success clears ResetS; -1 keeps the old value and logs the
                            // failure.
                            asynchW.ReportProgress(success?0:-1, ModuleState.ResetS);
                            asynchW.ReportProgress(0, ModuleState.MGMTINIT);
                            this.preFaultState = ModuleState.MGMTINIT;
                            break;
                        }

                    case ModuleState.MODULEREADY:
                        {
                            // Example: on a QS_Classic analyzer this drives LPMode.Deassert; on
                            // any other type it drives LPMode.Assert.
                            success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)(wrapper.type == AnalyzerType.QS_Classic ? LPMode.Deassert: LPMode.Assert));
                            asynchW.ReportProgress(success?1:-1, ModuleState.LowPowerPinUpdate);
                            asynchW.ReportProgress(0, ModuleState.MODULEPWRDN);
                            this.preFaultState = ModuleState.MODULEPWRDN;
                            break;
                        }

                    default:
                        {
                            // Reporting NotApplicable sets CurrState to it, and the GUI handler
                            // has no case for it, so the buttons keep their previous look.
                            asynchW.ReportProgress(0, ModuleState.NotApplicable);
                            return;
                        }
                }

                // Polling runs only if the last drive succeeded; otherwise FAULT is reported
                // without waiting.
                if(success)
                {
                    timer = Stopwatch.StartNew();
                    success = this.verifyLPMode();
                    while (success == false && timer.ElapsedMilliseconds < MaxDuration)
                    {
                        success = this.verifyLPMode();
                    }
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                // Reported after elapsedTime is written, so the MODULELOWPWR log line shows this
                // run's duration.
                asynchW.ReportProgress(0, (ModuleState)(success ? ModuleState.MODULELOWPWR : ModuleState.FAULT));
            }
        }

        /// <summary>
        /// The counterpart of btn_moduleLowPwr_Click: when leaving RESET after a low-power period,
        /// it releases the low-power pin before the worker starts.
        /// </summary>
        private void btn_moduleReady_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                if (CurrState == ModuleState.RESET)
                {
                    if (preResetPowerMode == ModuleState.MODULELOWPWR)
                    {
                        bool success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)LPMode.Deassert);
                        // A successful release clears LowPowerSignal; a failed one leaves it true.
                        LowPowerSignal = !success;
                    }
                }

                setModuleReady();
            }
        }

        private void setModuleReady()
        {
            BackgroundWorker moduleReadyW = new BackgroundWorker();
            moduleReadyW.WorkerReportsProgress = true;
            moduleReadyW.ProgressChanged += state_ProgressChanged;
            moduleReadyW.DoWork += moduleReady_Dowork;
            moduleReadyW.RunWorkerAsync();
        }

        /// <summary>
        /// Reaches high power from either RESET or MODULELOWPWR, polls verifyModuleReady, and
        /// reports MODULEREADY or FAULT. A successful poll sets preResetPowerMode to MODULEREADY.
        /// </summary>
        private void moduleReady_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker asynchW = sender as BackgroundWorker;
            if (asynchW != null)
            {
                // Set before the switch, so a FAULT from either path is logged as happening during
                // MODULEPWRUP.
                this.preFaultState = ModuleState.MODULEPWRUP;

                bool success = false;
                switch (this.CurrState)
                {
                    case ModuleState.RESET:
                        {
                            if (this.preResetPowerMode == ModuleState.MODULELOWPWR)
                            {
                                // Reports 0 (signal cleared) when the click handler's release
                                // succeeded, or -1 to keep LowPowerSignal true when it failed.
                                asynchW.ReportProgress(LowPowerSignal?-1:0, ModuleState.LowPowerPinUpdate);

                                if (wrapper.type == AnalyzerType.QS_Classic)
                                {
                                    success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)LPMode.Assert);
                                }
                            }

                            // As in the low-power path, only this reset release's result decides
                            // whether polling runs.
                            success = this.wrapper.Sig_Drive(wrapper.type == AnalyzerType.QS_Classic ? ClassicResetSignal : (byte)SIG.ResetL, (byte)ResetL.Deassert);

                            asynchW.ReportProgress(success?0:-1, ModuleState.ResetS);
                            asynchW.ReportProgress(0, ModuleState.MODULEPWRUP);
                            break;
                        }

                    case ModuleState.MODULELOWPWR:
                        {
                            // The QS_Classic polarity is inverted again: Assert leaves low power
                            // on that analyzer type, Deassert on others.
                            success = this.wrapper.Sig_Drive((byte)SIG.LowPwr, (byte)(wrapper.type == AnalyzerType.QS_Classic ? LPMode.Assert : LPMode.Deassert));
                            // On success this reports 0, which sets LowPowerSignal to false.
                            asynchW.ReportProgress(success?0:-1, ModuleState.LowPowerPinUpdate);
                            asynchW.ReportProgress(0, ModuleState.MODULEPWRUP);
                            break;
                        }

                    default:
                        {
                            asynchW.ReportProgress(0, ModuleState.NotApplicable);
                            return;
                        }
                }

                if(success)
                {
                    timer = Stopwatch.StartNew();
                    success = this.verifyModuleReady();
                    while (success == false && timer.ElapsedMilliseconds < MaxDuration)
                    {
                        success = this.verifyModuleReady();
                    }
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                // Same ordering rule as the other workers: elapsedTime is written before this
                // final report.
                asynchW.ReportProgress(0, (ModuleState)(success ? ModuleState.MODULEREADY : ModuleState.FAULT));
            }
        }

        /// <summary>
        /// Reads the status byte from register 3 into the shared ReadBuff. It returns true only
        /// when the read succeeds and the byte is exactly 0xFF; a failed read returns false, so the
        /// polling loop retries.
        /// </summary>
        public bool verifyResetMode()
        {
            bool success = false;
            if(this.wrapper.I2C_Master_Read(0xA0, 3, ref this.ReadBuff))
            {
                success = (this.ReadBuff[0] == 0xFF);
            }
            return success;
        }

        /// <summary>
        /// Drops bit 0 and compares with 1, so 0x02 or 0x03 pass and 0x06 fails. It has the side
        /// effect of recording low power as the mode to restore after a reset.
        /// </summary>
        public bool verifyLPMode()
        {
            bool success = false;
            if (this.wrapper.I2C_Master_Read(0xA0, 3, ref this.ReadBuff))
            {
                success = ((this.ReadBuff[0] >> 1) == 1);
                if (success) { this.preResetPowerMode = ModuleState.MODULELOWPWR; }
            }
            return success;
        }

        /// <summary>
        /// Drops bit 0 and compares with 3, so 0x06 or 0x07 pass. On success it also records high
        /// power as the mode to restore after a reset.
        /// </summary>
        public bool verifyModuleReady()
        {
            bool success = false;
            if (this.wrapper.I2C_Master_Read(0xA0, 3, ref this.ReadBuff))
            {
                success = ((this.ReadBuff[0] >> 1) == 3);
                if (success) { this.preResetPowerMode = ModuleState.MODULEREADY; }
            }
            return success;
        }

        /// <summary>
        /// Restores register 26 to the bits saved by readInitialState, then raises OnTestExit. If
        /// the read fails, nothing is written but OnTestExit is still raised.
        /// </summary>
        private void btn_exitTest_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                if(wrapper.I2C_Master_Read(0xA0, 26, ref ReadBuff))
                {
                    // Example: with forceLowPwr true, LowPwr false and a current byte of 0x40,
                    // setting 0x10 gives 0x50 and clearing 0x40 gives 0x10, the byte first read.
                    if(forceLowPwr) { ReadBuff[0] |= 0x10; }
                    if(!LowPwr) { ReadBuff[0] &= 0xBF; }
                    // The write result is not checked before leaving the test.
                    wrapper.I2C_Master_Write(0xA0, 26, ReadBuff[0]);
                }
                OnTestExit?.Invoke();
            }
        }

        /// <summary>
        /// Appends text at the end of rtb_events and formats only the inserted range. Entries
        /// without isTime start on a new line with a sortable-format timestamp prefix; isTime
        /// entries are written as given, so callers add their own leading newline if they want one.
        /// </summary>
        private void LogEvent(string text, System.Windows.Media.Brush color, FontWeight fontWeight, bool isTime = false)
        {
            // Both ends of the range are ContentEnd, so setting Text inserts new content without
            // replacing anything.
            TextRange range = new TextRange(rtb_events.Document.ContentEnd, rtb_events.Document.ContentEnd)
            {
                Text = isTime? text: Environment.NewLine + "[" + DateTime.Now.ToString("s") + "]: "+ text
            };
            range.ApplyPropertyValue(TextElement.ForegroundProperty, color);
            range.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
            range.ApplyPropertyValue(TextElement.FontWeightProperty, fontWeight);
            range.ApplyPropertyValue(TextElement.FontSizeProperty, (double)14f);
            // Keeps the newest entry in view.
            rtb_events.ScrollToEnd();
        }

        /// <summary>
        /// Writes a header with the current time and the module serial number, then every line of
        /// the event box, to a UTF-8 text file chosen by the user.
        /// </summary>
        private void btn_saveLog_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                // Save Log Window:

                string SerialNumber = "";
                string log = DateTime.Now.ToString("s");
                FileStream logFile;
                StreamWriter logFileWriter;
                string logFilePath;

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = ".text";
                sfd.Filter = "Text files (*.txt)|*.txt";

                // A failed read or an all-space serial gives an empty string, and the default file
                // name then has no serial.
                if (ReadModuleSerialNumber(ref SerialNumber) && !SerialNumber.Equals(""))
                {
                    // Example: serial AB12 gives the default name ModuleAB12_StateMachineTest_
                    // followed by the day, month and year separated by dashes.
                    sfd.FileName = "Module" + SerialNumber + "_StateMachineTest_" + DateTime.Now.ToString("dd-MM-yyyy");
                }
                else
                {
                    sfd.FileName = "Module_StateMachineTest_" + DateTime.Now.ToString("dd-MM-yyyy");
                }

                bool? result = sfd.ShowDialog();

                // A cancelled or closed dialog returns null or false, so nothing is written.
                if (result != true) return;

                logFilePath = sfd.FileName;

                TextRange fulllog = new TextRange(rtb_events.Document.ContentStart, rtb_events.Document.ContentEnd);
                // The event box separates its lines with CRLF, so each line is one entry.
                string[] lines = fulllog.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);


                // FileMode.Create replaces an existing file with the same name.
                logFile = new FileStream(logFilePath, FileMode.Create, FileAccess.Write);
                try
                {
                    // The writer is flushed before the finally block closes the underlying stream;
                    // closing the stream does not flush the writer.
                    logFileWriter = new StreamWriter(logFile, Encoding.UTF8);

                    logFileWriter.WriteLine(log);
                    logFileWriter.WriteLine("Module:" + SerialNumber);

                    for (int i = 0; i < lines.Length; i++)
                    {
                        logFileWriter.WriteLine(lines[i]);
                    }

                    logFileWriter.Flush();
                }
                finally
                {
                    logFile.Close();
                }
            }
        }

        /// <summary>
        /// Reads from register 166 and appends the first 16 bytes to SN as characters, skipping
        /// spaces. Because it appends, SN should start empty. A failed read returns false and
        /// leaves SN untouched.
        /// </summary>
        private bool ReadModuleSerialNumber(ref string SN)
        {
            byte[] tBuffer = new byte[32];
            if (wrapper.I2C_Master_Read(0xA0, 166, ref tBuffer))
            {
                // Example: the bytes of "AB12" followed by twelve spaces give "AB12". Spaces
                // inside the serial are removed as well.
                for (int i = 0; i < 16; i++)
                {
                    if (tBuffer[i] != 0x20)
                    {
                        SN += Convert.ToChar(tBuffer[i]).ToString();
                    }
                }

                // Returns true even if every byte was a space; the caller then checks for an empty
                // serial.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes only the polling limit used by the next transitions; it does not need a
        /// connected analyzer.
        /// </summary>
        private void btn_setTransitionDelay_Click(object sender, RoutedEventArgs e)
        {
            // Any integer is accepted. Zero or a negative value makes each worker run its verify
            // method just once.
            if (int.TryParse(tb_transitiontime.Text, out int result))
            {
                MaxDuration = result;
            }
            else
            {
                MessageBox.Show("Please Enter a valid Delay.", "Error");
            }
        }
    }
}
