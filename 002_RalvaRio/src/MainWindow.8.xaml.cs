/*
 * Handles the analyzer window's button clicks. It reads and drives the module's signal pins,
 * measures pull-up resistances and captures analog and VCC waveforms for plotting. It also reads
 * and writes the I2C master and slave settings and picks the slave address used elsewhere. Most
 * handlers follow one pattern: refuse when isConnected is false, call StopMonitor, make one or
 * more calls on wrapper, update the controls, then call StartMonitor. devId picks which set of
 * pins and controls a handler uses. Shared state touched here includes slaveAdd, isRunningVccScan
 * and measurementWorker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Timers;
using System.Windows.Media.Media3D;
using System.Data.OleDb;
using RalvaRio;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Drawing;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region USB TIP
        /// <summary>
        /// Shared click handler for the per-pin capture buttons. The clicked button's Name picks a
        /// signal index and a plot title from the pin map for the current devId. That pin is put in
        /// mode 0, nsamples readings are captured into data, and the readings are drawn as volts
        /// against time.
        /// </summary>
        private void btn_AnalogMonit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every handler in this file starts with this guard, so nothing reaches the board
                // when isConnected is false.
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // When the button's Name matches no case, signal_index stays 0 and plotTitle stays
                // empty, but the capture for that devId still runs.
                Button btn = (Button)sender;

                // data is allocated at 1500 entries up front. For a devId outside 0, 1, 2 and 4 no
                // capture runs, so the loop below plots 1500 zero readings under an empty title.
                ushort nsamples = 1500;
                string plotTitle = "";
                ushort[] data = new ushort[nsamples];
                byte signal_index = 0;
                double[] time_Index = new double[nsamples];
                double[] amp_Index = new double[nsamples];

                // devId 0 and 1 share one five-pin map. Only the LPMode button's title differs
                // between them.
                if (devId == 0 || devId == 1)
                {
                    switch (btn.Name)
                    {
                        case "btn_lpmode":
                            signal_index = 2;
                            // Each case resets its pin's combo box to the first entry, alongside
                            // the mode 0 that Sig_Mode writes for that pin below.
                            cb_lpmode.SelectedIndex = 0;
                            if (devId == 0)
                                plotTitle = "LPMode";
                            else
                                plotTitle = "InitMode";

                            break;
                        case "btn_modsel":
                            signal_index = 4;
                            cb_modsel.SelectedIndex = 0;
                            plotTitle = "ModSelL";
                            break;
                        case "btn_reset":
                            signal_index = 3;
                            cb_reset.SelectedIndex = 0;
                            plotTitle = "ResetL";
                            break;
                        case "btn_int":
                            signal_index = 1;
                            cb_intl.SelectedIndex = 0;
                            plotTitle = "IntL";
                            break;
                        case "btn_modprs":
                            signal_index = 0;
                            cb_modprs.SelectedIndex = 0;
                            plotTitle = "ModPrsL";
                            break;
                    }
                    // The monitor is stopped before any wrapper call. Sig_Mode runs before
                    // Sig_Monitor, so the pin is already in mode 0 when Sig_Monitor fills data.
                    StopMonitor();
                    wrapper.Sig_Mode(signal_index, 0);
                    wrapper.Sig_Monitor(signal_index, nsamples, data);
                }

                // devId 2 uses its own six-pin map with indexes 0 to 5. The same index can stand
                // for a different pin than under devId 0 or 1.
                if (devId == 2)
                {
                    switch (btn.Name)
                    {
                        case "btn_rs1":
                            signal_index = 2;
                            cb_rs1.SelectedIndex = 0;
                            plotTitle = "RS1";
                            break;
                        case "btn_rxlos":
                            signal_index = 4;
                            cb_rxlos.SelectedIndex = 0;
                            plotTitle = "Rx LOS";
                            break;
                        case "btn_modabs":
                            signal_index = 3;
                            cb_modabs.SelectedIndex = 0;
                            plotTitle = "MOD ABS";
                            break;
                        case "btn_rs0":
                            signal_index = 1;
                            cb_rs0.SelectedIndex = 0;
                            plotTitle = "RS0";
                            break;
                        case "btn_txfault":
                            signal_index = 0;
                            cb_txfault.SelectedIndex = 0;
                            plotTitle = "Tx Fault";
                            break;
                        case "btn_txDis":
                            signal_index = 5;
                            cb_txdis.SelectedIndex = 0;
                            plotTitle = "Tx Disable";
                            break;
                    }
                    StopMonitor();
                    wrapper.Sig_Mode(signal_index, 0);
                    wrapper.Sig_Monitor(signal_index, nsamples, data);
                }

                // devId 4 has the largest map, with signal indexes running from 0 to 13.
                if (devId == 4)
                {
                    // devId 4 captures only 1000 samples, and the plotted arrays are sized to
                    // match. The data array stays 1500 long, so the loop below reads just the
                    // first 1000 entries.
                    nsamples = 1000;
                    time_Index = new double[nsamples];
                    amp_Index = new double[nsamples];
                    switch (btn.Name)
                    {
                        case "btn_txfault1":
                            signal_index = 0;
                            cb_txfault1.SelectedIndex = 0;
                            plotTitle = "TX Fault";
                            break;
                        case "btn_rxlos1":
                            signal_index = 4;
                            cb_rxlos1.SelectedIndex = 0;
                            plotTitle = "Rx LOS";
                            break;
                        case "btn_rxlosdd":
                            signal_index = 7;
                            cb_rxlosdd.SelectedIndex = 0;
                            plotTitle = "Rx LOS DD";
                            break;
                        case "btn_modabs1":
                            signal_index = 2;
                            cb_modabs1.SelectedIndex = 0;
                            plotTitle = "ModABS";
                            break;
                        case "btn_txfaultdd_intldd":
                            signal_index = 13;
                            cb_txfaultdd_intldd.SelectedIndex = 0;
                            plotTitle = "Tx Fault DD/ IntL DD";
                            break;
                        case "btn_txDis1":
                            signal_index = 1;
                            cb_txdis1.SelectedIndex = 0;
                            plotTitle = "Tx Disable";
                            break;
                        case "btn_txDisdd":
                            signal_index = 12;
                            cb_txdisdd.SelectedIndex = 0;
                            plotTitle = "Tx Disable DD";
                            break;
                        case "btn_resetl":
                            signal_index = 9;
                            cb_resetl.SelectedIndex = 0;
                            plotTitle = "ResetL";
                            break;
                        case "btn_lpmodedd":
                            signal_index = 10;
                            cb_lpmodedd.SelectedIndex = 0;
                            plotTitle = "LPMode";
                            break;
                        case "btn_rs01":
                            signal_index = 3;
                            cb_rs01.SelectedIndex = 0;
                            plotTitle = "RS1";
                            break;
                        case "btn_rs11":
                            signal_index = 5;
                            cb_rs11.SelectedIndex = 0;
                            plotTitle = "RS2";
                            break;
                        case "btn_epps":
                            signal_index = 11;
                            cb_epps.SelectedIndex = 0;
                            plotTitle = "ePPs";
                            break;
                        case "btn_rs0dd":
                            signal_index = 8;
                            cb_rs0dd.SelectedIndex = 0;
                            plotTitle = "RS1 DD";
                            break;
                        case "btn_rs1dd":
                            signal_index = 6;
                            cb_rs1dd.SelectedIndex = 0;
                            plotTitle = "RS2 DD";
                            break;
                            
                    }
                    StopMonitor();
                    wrapper.Sig_Mode(signal_index, 0);
                    wrapper.Sig_Monitor(signal_index, nsamples, data);
                }

                // Converts each raw reading into a plotted point. Only the first nsamples entries
                // of data are read: 1500, or 1000 for devId 4.
                for (int i = 0; i < nsamples; i++)
                {
                    // Samples are placed 0.55 apart on the time axis. With 1500 samples the last
                    // one, i = 1499, lands at 824.45.
                    time_Index[i] = i * 0.55;
                    // Raw readings scale linearly so that 4095 becomes 3.3. For example, 2048
                    // gives 2048 × 3.3 / 4095 ≈ 1.650.
                    amp_Index[i] = (data[i] * 3.3) / 4095;
                }

                // The monitor is restarted only after the plot is drawn. An exception anywhere
                // above skips both steps and goes straight to the message.
                sciChartMonitor.DrawSignal(plotTitle, time_Index, amp_Index);
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// Measures four pull-up lines and shows each as a resistance label plus a colour and
        /// segment state. The modes of signals 0 and 1 are saved first and written back after the
        /// measurement.
        /// </summary>
        private void btn_refresh_pullUps_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                StopMonitor();

                ushort meas_cnfscl = 0, meas_cnfsda = 0, meas_mods = 0, meas_ints = 0;
                double piscl_res = 0, pusda_res = 0, podmods_res = 0, podints_res = 0;
                double meas_i2csdavolt = 0, meas_i2csclvolt = 0, meas_intsvolt = 0, meas_modsvolt = 0;
                double pull_up;
                byte stateMod1 = 0, stateMod2 = 0;

                // 49.9 × 1000 in the formulas below equals the 49900 that is subtracted there.
                pull_up = 49.9;


                // Only devId 0 and 1 are measured. For any other devId the handler just stops and
                // restarts the monitor.
                if (devId == 0 || devId == 1)
                {
                    // The current modes of signals 0 and 1 are read into stateMod1 and stateMod2
                    // so the closing Sig_Mode calls can put them back.
                    wrapper.Sig_Mode_Status(0, ref stateMod1);
                    wrapper.Sig_Mode_Status(1, ref stateMod2);


                    wrapper.Sig_Meas_Pull_UP(0, ref meas_mods);
                    wrapper.Sig_Meas_Pull_UP(1, ref meas_ints);
                    wrapper.I2C_Bus_Meas_Pull_UP(0, ref meas_cnfsda);
                    wrapper.I2C_Bus_Meas_Pull_UP(1, ref meas_cnfscl);


                    // Same scaling as the capture plot: 4095 becomes 3.3 volts.
                    meas_intsvolt = ((meas_ints) * 3.3) / 4095;
                    meas_modsvolt = ((meas_mods) * 3.3) / 4095;
                    meas_i2csdavolt = ((meas_cnfsda) * 3.3) / 4095;
                    meas_i2csclvolt = ((meas_cnfscl) * 3.3) / 4095;


                    // Each formula reduces to 49900 × 4095 / raw − 49900, since the 3.3 factors
                    // cancel. Raw 2048 gives about 99775.6 − 49900 ≈ 49875.6. A raw reading of 0
                    // divides by zero in double arithmetic, which yields infinity rather than an
                    // exception.
                    piscl_res = ((3.3 * pull_up * 1000) / ((meas_ints * 3.3) / 4095)) - 49900;
                    podints_res = ((3.3 * pull_up * 1000) / ((meas_mods * 3.3) / 4095)) - 49900;
                    pusda_res = ((3.3 * pull_up * 1000) / ((meas_cnfsda * 3.3) / 4095)) - 49900;
                    podmods_res = ((3.3 * pull_up * 1000) / ((meas_cnfscl * 3.3) / 4095)) - 49900;

                    // Values are shown in thousands with up to three decimals, so 49875.6 appears
                    // as "49.876 K". Each label takes the result computed from the reading named
                    // in its formula above.
                    lbl_intL1.Content = (piscl_res / 1000).ToString("0.0##") + " K";
                    lbl_modprs1.Content = (podints_res / 1000).ToString("0.0##") + " K";
                    lbl_i2cSCL.Content = (pusda_res / 1000).ToString("0.0##") + " K";
                    lbl_i2cSDA.Content = (podmods_res / 1000).ToString("0.0##") + " K";




                    // Three bands per line: below 2.749 volts fills black and shows both segments,
                    // above 3.113 fills red, and anything between fills green. Raw 3500 gives
                    // about 2.821 volts, which falls in the green band.
                    if (meas_intsvolt < 2.749)
                    {
                        IntL1Segment1.Visibility = System.Windows.Visibility.Visible;
                        IntL1Segment2.Visibility = System.Windows.Visibility.Visible;
                        rect_int1.Fill = System.Windows.Media.Brushes.Black;
                    }
                    else if (meas_intsvolt > 3.113)
                    {
                        rect_int1.Fill = System.Windows.Media.Brushes.Red;
                        IntL1Segment2.Visibility = System.Windows.Visibility.Hidden;
                        IntL1Segment1.Visibility = System.Windows.Visibility.Hidden;
                    }

                    else
                    {
                        rect_int1.Fill = System.Windows.Media.Brushes.Green;
                        IntL1Segment1.Visibility = System.Windows.Visibility.Hidden;
                        IntL1Segment2.Visibility = System.Windows.Visibility.Hidden;
                    }

                    //MODPRSL
                    if (meas_modsvolt < 2.749)
                    {
                        ModPrs1Segment1.Visibility = System.Windows.Visibility.Visible;
                        ModPrs1Segment2.Visibility = System.Windows.Visibility.Visible;
                        rect_modprs1.Fill = System.Windows.Media.Brushes.Black;
                    }
                    else if (meas_modsvolt > 3.113)
                    {
                        rect_modprs1.Fill = System.Windows.Media.Brushes.Red;
                        ModPrs1Segment1.Visibility = System.Windows.Visibility.Hidden;
                        ModPrs1Segment2.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        rect_modprs1.Fill = System.Windows.Media.Brushes.Green;
                        ModPrs1Segment1.Visibility = System.Windows.Visibility.Hidden;
                        ModPrs1Segment2.Visibility = System.Windows.Visibility.Hidden;
                    }

                    //SCK
                    if (meas_i2csdavolt < 2.749)
                    {
                        I2cSclSegment1.Visibility = System.Windows.Visibility.Visible;
                        I2cSclSegment2.Visibility = System.Windows.Visibility.Visible;
                        rect_i2cscl.Fill = System.Windows.Media.Brushes.Black;
                    }

                    else if (meas_i2csdavolt > 3.21)
                    {
                        // The two bus lines use 3.21 as the upper bound instead of 3.113. Raw 3900
                        // gives about 3.143 volts, which is green here but red for the two signal
                        // lines above.
                        rect_i2cscl.Fill = System.Windows.Media.Brushes.Red;
                        I2cSclSegment1.Visibility = System.Windows.Visibility.Hidden;
                        I2cSclSegment2.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        rect_i2cscl.Fill = System.Windows.Media.Brushes.Green;
                        I2cSclSegment2.Visibility = System.Windows.Visibility.Hidden;
                        I2cSclSegment1.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (meas_i2csclvolt < 2.749)
                    {
                        rect_i2csda.Fill = System.Windows.Media.Brushes.Black;
                        I2cSdaSegment1.Visibility = System.Windows.Visibility.Visible;
                        I2cSdaSegment2.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (meas_i2csclvolt > 3.21)
                    {
                        rect_i2csda.Fill = System.Windows.Media.Brushes.Red;
                        I2cSdaSegment1.Visibility = System.Windows.Visibility.Hidden;
                        I2cSdaSegment2.Visibility = System.Windows.Visibility.Hidden;
                    }

                    else
                    {
                        rect_i2csda.Fill = System.Windows.Media.Brushes.Green;
                        I2cSdaSegment1.Visibility = System.Windows.Visibility.Hidden;
                        I2cSdaSegment2.Visibility = System.Windows.Visibility.Hidden;
                    }




                    // Restores the modes saved at the start, after all measurements and display
                    // updates are done.
                    wrapper.Sig_Mode(0, stateMod1);
                    wrapper.Sig_Mode(1, stateMod2);

                }




                // Runs for every devId, including those that measured nothing. The catch below
                // shows its message without this call.
                StartMonitor();
            }

            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }


        }

        /// <summary>
        /// Captures the VCC waveform. In continuous mode the click instead starts or stops the
        /// background measurement worker.
        /// </summary>
        private void btn_vcc_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // In continuous mode the click only toggles the worker and the input controls, and
            // returns without a single-shot capture.
            if (isContinuousMode)
            {
                if (isRunningVccScan == false)
                {
                    // CancelAsync only requests cancellation, so after a quick stop-then-start the
                    // worker may still be busy; the click is then ignored, as RunWorkerAsync would
                    // throw.
                    if (measurementWorker.IsBusy)
                        return;
                    // A sample count that is not a number from 0 to 65535 starts no scan.
                    try
                    {
                        UpdateParamsForBW();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    // The worker is started before the flag and controls change. If RunWorkerAsync
                    // throws, the button stays on its start text.
                    measurementWorker.RunWorkerAsync();
                    isRunningVccScan = true;
                    btn_vcc.Content = "Stop VCC Scan";
                    cb_continuousVCC.IsEnabled = false;
                    txt_vccSamples.IsEnabled = false;
                    cb_vcc.IsEnabled = false;
                    VCCPeriod.IsEnabled = false;
                }
                else
                {
                    // CancelAsync only requests a stop. The flag and controls are reset at once,
                    // which is why the start branch checks IsBusy before starting again.
                    measurementWorker.CancelAsync();
                    isRunningVccScan = false;
                    btn_vcc.Content = "Start VCC Scan";
                    cb_continuousVCC.IsEnabled = true;
                    txt_vccSamples.IsEnabled = true;
                    cb_vcc.IsEnabled = true;
                    VCCPeriod.IsEnabled = true;
                }

                return;
            }

            // Single-shot path: the sample count comes from the text box, and the channel comes
            // from cb_vcc.
            double res_clk = 0;

            try
            {
                // A non-numeric value, or one above 65535, throws before the monitor is stopped.
                ushort nsamples = Convert.ToUInt16(txt_vccSamples.Text);
                // A count of 0 gives empty arrays. VCC_Monitor is then called with 0, and an empty
                // series is drawn.
                ushort[] data = new ushort[nsamples];
                double[] time_Index = new double[nsamples];
                double[] amp_Index = new double[nsamples];
                // With no selection, SelectedIndex is −1, which casts to 255. No case in the
                // switch matches, so nothing is drawn, but the monitor still restarts.
                byte dev_obj = (byte)cb_vcc.SelectedIndex;

                StopMonitor();

                // res_clk is passed by ref to both calls. The time step used for plotting is
                // whatever value VCC_Monitor_Config leaves in it.
                wrapper.VCC_Monitor_Config_Status(ref res_clk);

                // The period combo box is zero-based, while the value sent is one-based: the first
                // entry sends 1.
                int vs = VCCPeriod.SelectedIndex + 1;
                wrapper.VCC_Monitor_Config((byte)vs, ref res_clk);

                // Fills data with nsamples raw readings for the selected channel.
                wrapper.VCC_Monitor(dev_obj, nsamples, data);

                // The three cases convert the readings the same way and differ only in the plot
                // title.
                switch (dev_obj)
                {
                    case 0:
                        for (int i = 0; i < nsamples; i++)
                        {
                            // Time is the sample index times res_clk. If res_clk were 0.5, sample
                            // 10 would sit at 5.
                            time_Index[i] = i * res_clk;
                            // VCC readings scale to 2.5 instead of 3.3: raw 4095 becomes 2.5, and
                            // 2048 becomes about 1.250.
                            amp_Index[i] = (data[i] * 2.5) / 4095;
                        }
                        sciChartVCC.DrawVCC("VCCTX", time_Index, amp_Index);
                        break;
                    case 1:
                        for (int i = 0; i < nsamples; i++)
                        {
                            time_Index[i] = i * res_clk;
                            amp_Index[i] = (data[i] * 2.5) / 4095;
                        }
                        sciChartVCC.DrawVCC("VCCRX", time_Index, amp_Index);
                        break;
                    case 2:
                        for (int i = 0; i < nsamples; i++)
                        {
                            time_Index[i] = i * res_clk;
                            amp_Index[i] = (data[i] * 2.5) / 4095;
                        }
                        sciChartVCC.DrawVCC("VCC1", time_Index, amp_Index);
                        break;
                }

                // Any exception before this line leaves the monitor stopped and shows one of the
                // two messages below.
                StartMonitor();


            }

            catch (FormatException)
            {
                // Only non-numeric text reaches this catch. A count above 65535 raises
                // OverflowException and shows the connection message instead.
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }


        }

        /// <summary>
        /// Reads the logic level of each signal pin for the current devId and shows it. Each pin's
        /// mode is switched temporarily for the read and then put back.
        /// </summary>
        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                StopMonitor();

                // devId 0 and 1 read five pins, indexes 0 to 4, and update both the indicator
                // ellipses and the sliders.
                if (devId == 0 || devId == 1)
                {
                    byte ModPrsL = 0, IntL = 0, LPMode = 0, ResetL = 0, ModSelL = 0;
                    byte PinModPrsL = 0, PinIntL = 0, PinLPMode = 0, PinResetL = 0, PinModSelL = 0;

                    // Each pin's current mode is saved first, so the read-mode switch below can be
                    // undone.
                    wrapper.Sig_Mode_Status(0, ref PinModPrsL);
                    wrapper.Sig_Mode_Status(1, ref PinIntL);
                    wrapper.Sig_Mode_Status(2, ref PinLPMode);
                    wrapper.Sig_Mode_Status(3, ref PinResetL);
                    wrapper.Sig_Mode_Status(4, ref PinModSelL);

                    // All five pins are put in mode 1 before any of them is read.
                    wrapper.Sig_Mode(0, 1);
                    wrapper.Sig_Mode(1, 1);
                    wrapper.Sig_Mode(2, 1);
                    wrapper.Sig_Mode(3, 1);
                    wrapper.Sig_Mode(4, 1);


                    // Each read fills its byte by ref. Any nonzero value counts as active for the
                    // ellipses.
                    wrapper.Sig_Read(0, ref ModPrsL);
                    wrapper.Sig_Read(1, ref IntL);
                    wrapper.Sig_Read(2, ref LPMode);
                    wrapper.Sig_Read(3, ref ResetL);
                    wrapper.Sig_Read(4, ref ModSelL);


                    // Ellipses turn red for any nonzero read and light gray for zero.
                    if (ModPrsL > 0)
                    {
                        elps_modprs.Fill = System.Windows.Media.Brushes.Red;
                    }

                    else
                    {
                        elps_modprs.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (IntL > 0)
                    {
                        elps_intl.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_intl.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (LPMode > 0)
                    {
                        elps_lpmode.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_lpmode.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (ResetL > 0)
                    {
                        elps_reset.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_reset.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (ModSelL > 0)
                    {
                        elps_modsel.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_modsel.Fill = System.Windows.Media.Brushes.LightGray;
                    }
                    // The modes are written back before the sliders are set, since a slider that
                    // moves drives its pin.
                    wrapper.Sig_Mode(0, PinModPrsL);
                    wrapper.Sig_Mode(1, PinIntL);
                    wrapper.Sig_Mode(2, PinLPMode);
                    wrapper.Sig_Mode(3, PinResetL);
                    wrapper.Sig_Mode(4, PinModSelL);

                    //1
                    if (IsBitSet(ModPrsL, BITS.BIT0))
                    {
                        // Sliders look only at bit 0, unlike the ellipses. A read of 2 turns the
                        // ellipse red but sets the slider to 0.
                        s_ModPrsL.Value = 1;
                    }
                    else
                    {
                        s_ModPrsL.Value = 0;
                    }

                    //2
                    if (IsBitSet(IntL, BITS.BIT0))
                    {
                        s_IntL.Value = 1;
                    }
                    else
                    {
                        s_IntL.Value = 0;
                    }

                    //3
                    if (IsBitSet(LPMode, BITS.BIT0))
                    {
                        s_LPMode.Value = 1;
                    }
                    else
                    {
                        s_LPMode.Value = 0;
                    }

                    //4
                    if (IsBitSet(ResetL, BITS.BIT0))
                    {
                        s_ResetL.Value = 1;
                    }
                    else
                    {
                        s_ResetL.Value = 0;
                    }

                    //5
                    if (IsBitSet(ModSelL, BITS.BIT0))
                    {
                        s_ModSelL.Value = 1;
                    }
                    else
                    {
                        s_ModSelL.Value = 0;
                    }


                }

                // devId 3 reads four pins, indexes 0 to 3, and updates only the ellipses.
                if (devId == 3)
                {
                    byte RST = 0, INTL = 0, LPW = 0, PRS = 0;
                    byte prst = 0, pints = 0;

                    // Only pins 0 and 1 have their modes saved and switched. Pins 2 and 3 are read
                    // in whatever mode they are already in.
                    wrapper.Sig_Mode_Status(0, ref prst);
                    wrapper.Sig_Mode_Status(1, ref pints);

                    // Pins 0 and 1 use mode 2 for reading here, not the mode 1 used for devId 0
                    // and 1.
                    wrapper.Sig_Mode(0, 2);
                    wrapper.Sig_Mode(1, 2);

                    wrapper.Sig_Read(0, ref RST);
                    wrapper.Sig_Read(1, ref INTL);
                    wrapper.Sig_Read(2, ref LPW);
                    wrapper.Sig_Read(3, ref PRS);

                    // Same rule as above: red for any nonzero read, light gray for zero.
                    if (INTL > 0)
                    {
                        elps_INTL.Fill = System.Windows.Media.Brushes.Red;
                    }

                    else
                    {
                        elps_INTL.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (LPW > 0)
                    {
                        elps_LPWn.Fill = System.Windows.Media.Brushes.Red;
                    }

                    else
                    {
                        elps_LPWn.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (PRS > 0)
                    {
                        elps_PRSn.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_PRSn.Fill = System.Windows.Media.Brushes.LightGray;
                    }

                    if (RST > 0)
                    {
                        elps_RSTn.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        elps_RSTn.Fill = System.Windows.Media.Brushes.LightGray;
                    }
                    // Puts back the modes saved for pins 0 and 1.
                    wrapper.Sig_Mode(0, prst);
                    wrapper.Sig_Mode(1, pints);
                }
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Unlike most handlers here, the failure path also restarts the monitor.
                StartMonitor();
            }
        }

        /// <summary>
        /// Returns true only when every bit of the mask is set in val. The mask is cast to byte, so
        /// val 0x03 with BIT0 gives true, and val 0x02 with BIT0 gives false.
        /// </summary>
        public bool IsBitSet(int val, BITS bitToCheck)
        {
            if ((val & (byte)bitToCheck) == (byte)bitToCheck)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the SFP radio button when the window loads. In WPF this raises that button's
        /// Checked event.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            rb_SFF.IsChecked = true;
        }

        //I2C TAB

        private void btn_getConfig_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Reads the I2C master settings. The speed and clock-stretch boxes, and the enable
            // check box from bit 0 of the mode byte, are filled only when the status call returns
            // true.
            ushort i2csCfg = 0, stSls = 0;
            byte i2cmCfg = 0;
            try
            {
                StopMonitor();

                // On false, the fields keep their previous contents and no message is shown.
                if (wrapper.I2C_Master_Config_Status(ref i2csCfg, ref i2cmCfg, ref stSls))
                {
                    txt_speed.Text = i2csCfg.ToString();
                    txt_clkstretch.Text = stSls.ToString();

                    if (IsBitSet(i2cmCfg, BITS.BIT0))
                    {
                        chk_enMaster.IsChecked = true;
                    }
                    else
                    {
                        chk_enMaster.IsChecked = false;
                    }
                }
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// Validates the speed and clock-stretch text, then writes the I2C master configuration
        /// with the enable flag set to 1. It writes only when the enable box is checked.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {

            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                StopMonitor();

                // The speed is converted before VerifySpeed runs. Non-numeric text, or text above
                // 65535, raises FormatException or OverflowException, and OverflowException falls
                // into the generic "USB lost" catch. Every way out restarts the monitor.
                ushort i2csCfg = Convert.ToUInt16(txt_speed.Text);
                // VerifySpeed receives a copy of the text by ref. The value sent to the board is
                // i2csCfg, which was parsed before the check, so any change VerifySpeed makes to
                // the string does not reach I2C_Master_Config.
                string i2csCfgString = txt_speed.Text;

                // A refused speed clears the box, restarts the monitor and returns before the
                // clock-stretch value is read.
                if (!VerifySpeed(ref i2csCfgString))
                {
                    txt_speed.Text = "";
                    MessageBox.Show("Speed Required: From 0 to 400 KHz", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                    StartMonitor();
                    return;
                }

                // Accepted range is 0 to 3000. A value of 3001 clears the box and shows the range
                // message.
                ushort stSls = Convert.ToUInt16(txt_clkstretch.Text);

                if (stSls < 0 || stSls > 3000)
                {
                    txt_clkstretch.Text = "";
                    MessageBox.Show("Clock stretching Required: From 0 to 3000 us", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                    StartMonitor();
                    return;
                }

                // With the enable box unchecked, nothing is written to the board. Only the message
                // is shown.
                if (chk_enMaster.IsChecked == true)
                {
                    if (wrapper.I2C_Master_Config(i2csCfg, 1, stSls))
                    {
                        // The result messages use the Windows Forms message box, while the other
                        // messages in this file use the WPF one.
                        System.Windows.Forms.MessageBox.Show("I2C Master Configuration Successful", "I2C Configuration");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("I2C Master Configuration Failed", "I2C Configuration");
                    }
                }

                else
                {
                    MessageBox.Show("Clock Stretching not enabled", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                StartMonitor();
            }
            catch (FormatException)
            {
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                StartMonitor();
            }
            catch
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                StartMonitor();
            }
        }

        /// <summary>
        /// Reads the I2C slave settings. When the status call returns true it fills the
        /// clock-stretch box, and sets the enable check box from bit 0 of the config byte.
        /// </summary>
        private void btn_getConfigSlave_Click(object sender, RoutedEventArgs e)
        {

            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }


            ushort stSls = 0;
            byte i2csCfg = 0;
            try
            {
                StopMonitor();
                // A false result leaves the controls unchanged and shows no message.
                if (wrapper.I2C_Slave_Config_Status(ref i2csCfg, ref stSls))
                {
                    txt_Slaveclkstretch.Text = stSls.ToString();
                    if (IsBitSet(i2csCfg, BITS.BIT0))
                    {
                        chk_enSlave.IsChecked = true;
                    }
                    else
                    {
                        chk_enSlave.IsChecked = false;
                    }
                }
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Validates the slave clock-stretch value and writes the slave configuration with the
        /// enable flag set to 1, only when the enable box is checked.
        /// </summary>
        private void btn_applySlave_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                StopMonitor();
                // Text above 65535 raises OverflowException, which lands in the last catch with
                // the connection message. Non-numeric text gets the input message.
                ushort stSls = Convert.ToUInt16(txt_Slaveclkstretch.Text);

                // The slave limit is 225, much lower than the master's 3000: 226 is refused.
                if (stSls < 0 || stSls > 225)
                {
                    txt_Slaveclkstretch.Text = "";
                    MessageBox.Show("Clock stretching Required: From 0 to 225 us", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                    StartMonitor();
                    return;
                }

                // An unchecked box writes nothing and shows only the message.
                if (chk_enSlave.IsChecked == true)
                {
                    if (wrapper.I2C_Slave_Config(1, stSls))
                    {
                        System.Windows.Forms.MessageBox.Show("I2C Slave Configuration Successful", "I2C Configuration");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("I2C Slave Configuration Failed", "I2C Configuration");
                    }
                }
                else
                {
                    MessageBox.Show("Clock Stretching not enabled", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                StartMonitor();
            }
            catch (FormatException)
            {
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                StartMonitor();
            }
            catch
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                StartMonitor();
            }

        }


        /// <summary>
        /// Shared click handler for the slave-address radio buttons. It sets the address text, and
        /// slaveAdd for the two fixed choices, then enables or disables the upper-page controls.
        /// </summary>
        private void rb_slaveAddress_Click(object sender, RoutedEventArgs e)
        {
            StopMonitor();

            RadioButton rb = new RadioButton();
            rb = (RadioButton)sender;
            // The button is told apart by its Name.
            switch (rb.Name)
            {
                case "rb_A0h":
                    tbox_slaveadd.Text = "A0";
                    slaveAdd = 0xA0;
                    break;
                case "rb_A2h":
                    tbox_slaveadd.Text = "A2";
                    slaveAdd = 0xA2;
                    break;
                // "Other" blanks the text but leaves slaveAdd unchanged until b_setSlaveAd_Click
                // parses a typed address.
                case "rb_other":
                    tbox_slaveadd.Text = " ";
                    break;
                default:
                    tbox_slaveadd.Text = "Select a slave address";
                    break;
            }

            // Only the text A0 or a0 disables the upper-page controls. Any other text enables
            // them, including the blank text from "other" and the default prompt.
            if (tbox_slaveadd.Text.Trim() == "A0" || tbox_slaveadd.Text.Trim() == "a0")
            {
                rb_UpperPage00SFP.IsEnabled = false;
                rb_UpperPage01SFP.IsEnabled = false;
                rb_UpperPage02SFP.IsEnabled = false;
                rb_UpperPage03SFP.IsEnabled = false;
                tbox_pageNumSFP.IsEnabled = false;
                btn_setPageNum1.IsEnabled = false;
            }
            else
            {
                rb_UpperPage00SFP.IsEnabled = true;
                rb_UpperPage01SFP.IsEnabled = true;
                rb_UpperPage02SFP.IsEnabled = true;
                rb_UpperPage03SFP.IsEnabled = true;
                tbox_pageNumSFP.IsEnabled = true;
                btn_setPageNum1.IsEnabled = true;
            }
            StartMonitor();
        }

        /// <summary>
        /// Parses the typed slave address into slaveAdd and updates the upper-page controls to
        /// match.
        /// </summary>
        private void b_setSlaveAd_Click(object sender, RoutedEventArgs e)
        {


            // Blank or spaces-only text, such as the single space set by the "other" radio button,
            // is refused before the monitor is stopped.
            if (tbox_slaveadd.Text.Trim() == "")
            {
                System.Windows.Forms.MessageBox.Show("Enter a slave address.", "SFP", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            StopMonitor();

            // The text is parsed as hex, so "A2" gives 0xA2. Text that is not hex, or a value above
            // FF, is refused and the address stays as it was.
            try
            {
                slaveAdd = Convert.ToByte(tbox_slaveadd.Text.Trim(), 16);
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                StartMonitor();
                return;
            }

            // Only the exact text A0 or a0 disables the upper-page controls. A spelling such as
            // 0A0 parses to the same byte but leaves them enabled.
            if (tbox_slaveadd.Text.Trim() == "A0" || tbox_slaveadd.Text.Trim() == "a0")
            {
                rb_UpperPage00SFP.IsEnabled = false;
                rb_UpperPage01SFP.IsEnabled = false;
                rb_UpperPage02SFP.IsEnabled = false;
                rb_UpperPage03SFP.IsEnabled = false;
                tbox_pageNumSFP.IsEnabled = false;
                btn_setPageNum1.IsEnabled = false;
            }
            else
            {
                rb_UpperPage00SFP.IsEnabled = true;
                rb_UpperPage01SFP.IsEnabled = true;
                rb_UpperPage02SFP.IsEnabled = true;
                rb_UpperPage03SFP.IsEnabled = true;
                tbox_pageNumSFP.IsEnabled = true;
                btn_setPageNum1.IsEnabled = true;
            }
            // The monitor is restarted on both the accepted path and the parse-failure path.
            StartMonitor();

        }
        #endregion

    }
}
