/*
 * Moves a test module between its reset and ready states through an analyzer wrapper and logs each
 * step in a rich text box. A button click starts a BackgroundWorker that drives one hardware
 * signal, then polls an I2C read until the expected state appears or MaxDuration milliseconds
 * pass. Workers send states back through ReportProgress. state_ProgressChanged then sets CurrState
 * and ResetS, and their setters raise private events that restyle the buttons and the checkbox.
 * The log can be saved to a text file whose default name includes a serial number read over I2C.
 */
using AnalyzerAPIWrapper;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using System.IO;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for stateMachine_Flat.xaml
    /// </summary>
    public partial class stateMachine_Flat : UserControl
    {
        public event ExitTestEventHandler OnTestExit;
        /// <summary>
        /// ResetS is used only as a progress tag. It tells state_ProgressChanged that
        /// ProgressPercentage carries the result of driving the pin.
        /// </summary>
        private enum ModuleState { NA, RESET, MGMTINIT, MODULEREADY, RESETTING, FAULT, ResetS};
        private ModuleState currState_;
        /// <summary>
        /// Every assignment, even one to the same value, raises GUIState, and so restyles the
        /// buttons. The handler is attached only by the constructor that takes a wrapper.
        /// </summary>
        private ModuleState CurrState
        {
            get { return currState_; }
            set {
                currState_ = value;
                GUIState?.Invoke(currState_);
                    }
        }
        private event Action<ModuleState> GUIState;
        private bool resetS_;
        /// <summary>
        /// Follows the same pattern as CurrState: each assignment raises ResetS_State, which checks
        /// or unchecks the box and colours it.
        /// </summary>
        public bool ResetS {
            get { return resetS_; }
            set
            {
                resetS_ = value;
                ResetS_State?.Invoke(resetS_);
            }
        }
        private event Action<bool> ResetS_State;
        private AnalyzerWrapper wrapper;
        private Stopwatch timer;
        /// <summary>
        /// A worker writes this just before it reports its final state, and state_ProgressChanged
        /// reads it when logging RESET or MODULEREADY. It is not updated when driving the pin
        /// fails.
        /// </summary>
        private long elapsedTime;
        /// <summary>
        /// Polling limit in milliseconds for both transitions, changed by
        /// btn_setTransitionDelay_Click.
        /// </summary>
        private int MaxDuration = 10000;
        /// <summary>
        /// Receive buffer shared by both verify methods. Each read overwrites it, and only byte 0
        /// is inspected.
        /// </summary>
        private byte[] ReadBuff = new byte[32];
        /// <summary>
        /// Builds only the visual tree. No wrapper is stored and neither state handler is attached.
        /// </summary>
        public stateMachine_Flat()
        {
            InitializeComponent();
        }

        public stateMachine_Flat(AnalyzerWrapper wrapper)
        {
            InitializeComponent();
            this.wrapper = wrapper;
            this.GUIState += StatMachine_Flat_GUIState;
            this.ResetS_State += StateMachine_Paged_ResetS_State;
        }

        private void StateMachine_Paged_ResetS_State(bool resetS)
        {
            chb_ResetS.IsChecked = resetS;
            chb_ResetS.Foreground = resetS ? Brushes.ForestGreen : Brushes.Gray;
        }

        /// <summary>
        /// NA, FAULT and ResetS fall to default and leave the buttons as they were, so a failed
        /// transition keeps the RESETTING or MGMTINIT look. Those two states share one look: both
        /// lower buttons are disabled and the management-init button is marked selected.
        /// </summary>
        private void StatMachine_Flat_GUIState(ModuleState state)
        {
            switch (state)
            {
                case ModuleState.RESET:
                    btn_reset.IsEnabled = false;
                    btn_reset.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                    btn_moduleReady.IsEnabled = true;
                    btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                    btn_resetting.Style = (Style)FindResource("RoundedButtonStyle");
                    break;
                case ModuleState.MODULEREADY:
                    btn_reset.IsEnabled = true;
                    btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_moduleReady.IsEnabled = false;
                    btn_moduleReady.Style = (Style)FindResource("SelectedRectangularButtonStyle");
                    btn_mgmtInit.Style = (Style)FindResource("RoundedButtonStyle");
                    btn_resetting.Style = (Style)FindResource("RoundedButtonStyle");
                    break;
                case ModuleState.RESETTING:
                    btn_reset.IsEnabled = false;
                    btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_moduleReady.IsEnabled = false;
                    btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_mgmtInit.IsEnabled = true;
                    btn_mgmtInit.Style = (Style)FindResource("SelectedRoundedButtonStyle");
                    btn_resetting.IsEnabled = true;
                    btn_resetting.Style = (Style)FindResource("RoundedButtonStyle");
                    break;
                case ModuleState.MGMTINIT:
                    btn_reset.IsEnabled = false;
                    btn_reset.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_moduleReady.IsEnabled = false;
                    btn_moduleReady.Style = (Style)FindResource("RectangularButtonStyle");
                    btn_mgmtInit.IsEnabled = true;
                    btn_mgmtInit.Style = (Style)FindResource("SelectedRoundedButtonStyle");
                    btn_resetting.IsEnabled = true;
                    btn_resetting.Style = (Style)FindResource("RoundedButtonStyle");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reset is tested before module-ready. Both tests inspect the same byte and cannot both
        /// pass, since 0xFF shifted right once is 0x7F, not 0x03. If neither matches, only the
        /// failure is logged and ResetS is left as it was.
        /// </summary>
        public void readInitialState()
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // check reset
            if (verifyResetMode())
            {
                CurrState = ModuleState.RESET;
                ResetS = true;
            }
            else if (verifyModuleReady())
            {
                CurrState = ModuleState.MODULEREADY;
                ResetS = false;
            }
            else
            {
                CurrState = ModuleState.NA;
                LogEvent("Could not detect Module initial state. ", Brushes.Red, FontWeights.Normal);
                return;
            }

            LogEvent("Current module state is: " + CurrState, Brushes.Black,FontWeights.Normal);
            LogEvent("ResetS initial state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
        }

        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // DoWork runs off the UI thread. ProgressChanged is raised on the thread that started
            // the worker, here the UI thread, so every control and log update goes through
            // ReportProgress.
            BackgroundWorker bw = new BackgroundWorker() { WorkerReportsProgress = true };
            bw.DoWork += reset_Dowork;
            bw.ProgressChanged += state_ProgressChanged;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// ProgressPercentage matters only for the ResetS tag: -1 means driving the pin failed, 1
        /// sets ResetS true (pin low) and 0 sets it false (pin high). The other tags only log, and
        /// a reached state also logs elapsedTime.
        /// </summary>
        private void state_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CurrState = (ModuleState)e.UserState;
            switch (CurrState)
            {
                case ModuleState.RESET:
                    LogEvent("Module was successfully set in Reset mode.", Brushes.ForestGreen, FontWeights.Normal);
                    LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                    break;
                case ModuleState.RESETTING:
                    LogEvent("Resetting..", Brushes.Black,FontWeights.Normal);
                    break;
                case ModuleState.MGMTINIT:
                    LogEvent("Initializing Module..", Brushes.Black, FontWeights.Normal);
                    break;
                case ModuleState.MODULEREADY:
                    LogEvent("Module was successfully Initialized.", Brushes.ForestGreen,FontWeights.Normal);
                    LogEvent(Environment.NewLine + "Elapsed time: " + elapsedTime.ToString() + "ms", Brushes.Black, FontWeights.Bold, true);
                    break;
                case ModuleState.NA:
                    LogEvent("Module is stuck in an unknown state. The test could not be continued.", Brushes.Red,FontWeights.Normal);
                    break;
                case ModuleState.ResetS:
                    if (e.ProgressPercentage < 0)
                    {
                        LogEvent("Could no set ResetL HW pin. ResetS state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                    }
                    else
                    {
                        ResetS = (e.ProgressPercentage == 1 ? true : false);
                        LogEvent("ResetL HW pin is set to " + (ResetS ? "low. " : "high. ") + "ResetS state: " + ResetS.ToString(), Brushes.Black, FontWeights.Normal);
                    }
                    break;
            }
        }

        private void reset_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            bool success = false;
            if (worker != null)
            {
                // Drives signal 3 to 0 and reports 1 on success, so ResetS becomes true. RESETTING
                // is reported even if the drive failed, and in that case the final report is NA.
                success = wrapper.Sig_Drive(3, 0); // resetL
                // driving HW RESETL
                worker.ReportProgress(success ? 1 : -1, ModuleState.ResetS);
                worker.ReportProgress(0, ModuleState.RESETTING);
                if (success)
                {
                    // Reads repeatedly with no pause between them. With MaxDuration 10000, the
                    // loop ends at the first read showing 0xFF or after about 10 s. With
                    // MaxDuration at 0 or below, only the first read is made.
                    timer = Stopwatch.StartNew();
                    success = verifyResetMode();
                    while (!(success) && timer.ElapsedMilliseconds < MaxDuration)
                    {
                        success = verifyResetMode();
                    }
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                worker.ReportProgress(0, (success ? ModuleState.RESET : ModuleState.NA));
            }
        }

        private void btn_moduleReady_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            BackgroundWorker bw = new BackgroundWorker() { WorkerReportsProgress = true };
            bw.DoWork += moduleReady_Dowork;
            bw.ProgressChanged += state_ProgressChanged;
            bw.RunWorkerAsync();
        }

        private void moduleReady_Dowork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            bool success = false;
            if (worker != null)
            {
                // Mirrors reset_Dowork: the signal is driven to 1 and success is reported as 0, so
                // ResetS becomes false. Polling then waits for verifyModuleReady.
                success = wrapper.Sig_Drive(3, 1); // resetL
                // driving HW RESETL
                worker.ReportProgress(success ? 0 : -1, ModuleState.ResetS);
                worker.ReportProgress(0, ModuleState.MGMTINIT);
                if (success)
                {
                    timer = Stopwatch.StartNew();
                    success = verifyModuleReady();
                    while (!(success) && timer.ElapsedMilliseconds < MaxDuration)
                    {
                        success = verifyModuleReady();
                    }
                    timer.Stop();
                    elapsedTime = timer.ElapsedMilliseconds;
                }
                worker.ReportProgress(0, (success ? ModuleState.MODULEREADY : ModuleState.NA));
            }
        }

        public bool verifyResetMode()
        {
            bool success = false;
            // (0x50 << 1) + 0 gives 0xA0, address 0x50 shifted left with a zero low bit. Reset
            // mode requires byte 0 to be exactly 0xFF, and a failed read counts as not in reset.
            if (wrapper.I2C_Master_Read((0x50 << 1) + 0, 3, ref ReadBuff))
            {
                success = ((uint)ReadBuff[0] == 0xFF);
            }
            return success;
        }

        public bool verifyModuleReady()
        {
            bool success = false;
            if (wrapper.I2C_Master_Read((0x50 << 1) + 0, 3, ref ReadBuff))
            {
                // The shift discards bit 0, so byte 0 values 0x06 and 0x07 both count as ready;
                // for example, 0x07 >> 1 = 0x03.
                success = ((ReadBuff[0] >> 1) == 0x03);
            }
            return success;
        }

        private void btn_exitTest_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Raised with no arguments and only while connected. With no subscriber, nothing
            // happens.
            OnTestExit?.Invoke();
        }

        private void LogEvent(string text, Brush color, FontWeight fontWeight, bool isTime = false)
        {
            // A zero-length range at the document end, so setting Text appends, and the formatting
            // below applies only to the new text.
            var textRange = new TextRange(rtb_events.Document.ContentEnd, rtb_events.Document.ContentEnd);

            // Normal entries start on a new line with a timestamp in the sortable "s" pattern,
            // yyyy-MM-ddTHH:mm:ss. With isTime, the text is appended as given, and the
            // elapsed-time callers supply their own leading newline.
            textRange.Text = (isTime ? text : Environment.NewLine + "[" + DateTime.Now.ToString("s") + "]: " + text);
            textRange.ApplyPropertyValue(TextElement.ForegroundProperty, color);
            textRange.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
            textRange.ApplyPropertyValue(TextElement.FontWeightProperty, fontWeight);
            textRange.ApplyPropertyValue(TextElement.FontSizeProperty, 14.0);
        }

        private void btn_saveLog_Click(object sender, RoutedEventArgs e)
        {
            if (!wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string serialNumber = "";
            string dateTime = DateTime.Now.ToString("s");
            FileStream fs;
            StreamWriter s;

            // The default name is "Module", then the serial, then "_StateMachineTest_" and the day
            // as dd-MM-yyyy. A failed read, or a serial made only of spaces, gives the name
            // without a serial.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".text";
            dlg.Filter = "Text files (*.txt)|*.txt";

            if (ReadModuleSerialNumber(ref serialNumber) && !serialNumber.Equals(""))
            {
                dlg.FileName = "Module" + serialNumber + "_StateMachineTest_" + DateTime.Now.ToString("dd-MM-yyyy");
            }
            else
            {
                dlg.FileName = "Module_StateMachineTest_" + DateTime.Now.ToString("dd-MM-yyyy");
            }

            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;


                TextRange textRange = new TextRange(rtb_events.Document.ContentStart, rtb_events.Document.ContentEnd);
                // The event box separates its lines with CRLF, so each line is one entry.
                string[] lines = textRange.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                // FileMode.Create replaces an existing file. The writer flushes inside try, and
                // the stream is closed in finally even if a write throws. Output is the save time,
                // a "Module:" line (empty if no serial was read), then each log line.
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                try
                {
                    s = new StreamWriter(fs, Encoding.UTF8);

                    s.WriteLine(dateTime);
                    s.WriteLine("Module:" + serialNumber);

                    for (int j = 0; j < lines.Length; j++)
                    {
                        s.WriteLine(lines[j]);
                    }
                    s.Flush();
                }
                finally
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Appends to SN instead of replacing it, uses only the first 16 bytes, and drops every
        /// 0x20 byte, not just trailing ones. For example, "AB 12" followed by spaces gives "AB12".
        /// Returns true whenever the read succeeds, even if nothing was appended.
        /// </summary>
        private bool ReadModuleSerialNumber(ref string SN)
        {
            byte[] buff = new byte[32];
            if (wrapper.I2C_Master_Read((0x50 << 1) + 0, 166, ref buff))
            {
                for (int j = 0; j < 16; j++)
                    if (buff[j] != 0x20)
                        SN += Convert.ToChar(buff[j]).ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any integer is accepted, including zero and negatives. Text that does not parse shows a
        /// message and keeps the previous limit.
        /// </summary>
        private void btn_setTransitionDelay_Click(object sender, RoutedEventArgs e)
        {
            int delay;
            if (!int.TryParse(tb_transitiontime.Text, out delay)) { 
                MessageBox.Show("Please Enter a valid Delay.","Error");
            }
            else
            {
                MaxDuration = delay;
            }
        }
    }
}
