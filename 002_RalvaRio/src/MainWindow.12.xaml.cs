/*
 * Event handlers for the OSFP and SFPDD panels of the window. They drive, read and measure the
 * board's signal lines through the shared wrapper object and show the results in WPF controls.
 * Each handler checks isConnected first; if it is false, it warns and returns without touching the
 * board. Board calls are bracketed by StopMonitor and StartMonitor. Any exception from those calls
 * is reported as a lost USB link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Timers;
using System.Windows.Threading;
using System.IO.Ports;
using SciChart.Charting;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {

        #region OSFP
        /// <summary>
        /// One handler serves the four OSFP control sliders. The slider's Name picks signal index 0
        /// to 3 for Sig_Drive, and its Value, cast to byte, is the level driven. The cast
        /// truncates, so a Value of 0.9 drives 0.
        /// </summary>
        private void s_cntrlOSFP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The connection check sits inside the try, so the early return skips both
                // StopMonitor and StartMonitor, and the monitor is left as it was.
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                // If the sender is not a Slider, as gives null; the Value read on the next line
                // then throws, and the catch below reports it as a lost link.
                Slider thisslider = sender as Slider;
                byte val = (byte)thisslider.Value;
                // Index order here is RSTn 0, INTL 1, LPWn 2, PRSn 3. A Name outside these four
                // cases drives nothing, but the monitor is still stopped and restarted.
                switch (thisslider.Name)
                {
                    case "s_RSTn":
                        wrapper.Sig_Drive(0, val);
                        break;
                    case "s_INTL":
                        wrapper.Sig_Drive(1, val);
                        break;
                    case "s_LPWn":
                        wrapper.Sig_Drive(2, val);
                        break;
                    case "s_PRSn":

                        wrapper.Sig_Drive(3, val);
                        break;
                }
                // This is reached whether or not a case matched, so every successful call leaves
                // the monitor restarted.
                StartMonitor();

            }
            catch (Exception)
            {
                // Any exception at all is reported as a lost USB link, and the monitor is
                // restarted.
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Measures the two I2C bus pull-ups, shows each as a resistance in kilohms and colours the
        /// OSFP SCL and SDA rectangles by the measured voltage. Bus channel 0 feeds the SCL label
        /// and rectangle; channel 1 feeds the SDA ones.
        /// </summary>
        private void btn_refreshpullUpsOSFP_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the slider handlers, this check is outside the try; either way, a
            // disconnected board gets a warning and no traffic.
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                
                StopMonitor();
                //pull-ups measure
                ushort rawval1 = 0;
                ushort rawval2 = 0;
                double rvalue1 = 0.0;
                double rvalue2 = 0.0;

                double vreg = 0.0;
                double vsda = 0.0;
                // rvalG is the numerator voltage in the resistance formula below, equal to the 3.3
                // full-scale factor used in the volts conversion.
                double rvalG = 3.3;
                wrapper.I2C_Bus_Meas_Pull_UP(0, ref rawval1);
                wrapper.I2C_Bus_Meas_Pull_UP(1, ref rawval2);
                // Raw counts map linearly to volts, with 4095 as 3.3 V; raw 3500 gives 3500 × 3.3
                // / 4095 ≈ 2.821 V.
                vreg = (rawval1 * 3.3) / 4095.0;
                vsda = (rawval2 * 3.3) / 4095.0;
                // The resistance inverts v = 3.3 × 49900 / (49900 + r), giving r = 3.3 × 49900 / v
                // − 49900. For raw 2730, v = 2.2 V and r = 74850 − 49900 = 24950 Ω. Raw 4095 gives
                // 0 Ω. Raw 0 divides by 0.0, which in double arithmetic gives infinity, not an
                // exception.
                rvalue1 = (((rvalG * 49.9 * 1000.0) / ((rawval1 * 3.3) / 4095.0) - 49900.0));
                rvalue2 = (((rvalG * 49.9 * 1000.0) / ((rawval2 * 3.3) / 4095.0) - 49900.0));
                // Format "0.0##" keeps one to three decimals after the point, so 24950 Ω prints as
                // "24.95 K" and 4700 Ω as "4.7 K".
                lbl_sclRes_Val.Content = (rvalue1 / 1000.0).ToString("0.0##") + " K";
                lbl_sdaRes_Val.Content = (rvalue2 / 1000.0).ToString("0.0##") + " K";
                // SCL has three bands. Below 2.749 V it is painted black with both fault segments
                // hidden. Above 3.21 V it is red. From 2.749 to 3.21 inclusive it is green. The
                // segments are visible in both the red and green bands.
                if (vreg < 2.749)
                {
                    rect_SCLfault1.Visibility = Visibility.Hidden;
                    rect_SCLfault2.Visibility = Visibility.Hidden;
                    rect_SCL_OSFP.Fill = Brushes.Black;

                }
                else if (vreg > 3.21)
                {
                    rect_SCL_OSFP.Fill = Brushes.Red;
                    rect_SCLfault1.Visibility = Visibility.Visible;
                    rect_SCLfault2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_SCL_OSFP.Fill = Brushes.Green;
                    rect_SCLfault1.Visibility = Visibility.Visible;
                    rect_SCLfault2.Visibility = Visibility.Visible;


                }

                // SDA uses the same limits as SCL; raw 4000 gives ≈ 3.223 V, which is above 3.21,
                // so the SDA rectangle turns red.
                if (vsda < 2.749)
                {
                    rect_SDA_OSFP.Fill = Brushes.Black;
                    rect_SDAfault1.Visibility = Visibility.Hidden;
                    rect_SDAfault2.Visibility = Visibility.Hidden;
                }
                else if (vsda > 3.21)
                {
                    rect_SDA_OSFP.Fill = Brushes.Red;
                    rect_SDAfault1.Visibility = Visibility.Visible;
                    rect_SDAfault2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_SDA_OSFP.Fill = Brushes.Green;
                    rect_SDAfault1.Visibility = Visibility.Visible;
                    rect_SDAfault2.Visibility = Visibility.Visible;

                }

                // StartMonitor is called only on the success path; the catch below shows the
                // message and does not call it.
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Captures 1500 samples from one analogue probe, chosen by the button's Name, converts
        /// them to volts against a sample axis and plots them as a named signal on sciChartMonitor.
        /// </summary>
        private void btn_analogMonitorOSFP_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Button thisbutt = (Button)sender;
            // dpts sizes all three arrays, is passed to the capture call and bounds the loop, so
            // changing it changes the capture length, the buffer length and the plotted length
            // together.
            ushort dpts = 1500;
            string signame = "";
            ushort[] rawvalues = new ushort[dpts];
            byte monrobe = 0;
            double[] tvals = new double[dpts];
            double[] yvals = new double[dpts];
            // Only devId 3 reads from the board. For any other devId there is no StopMonitor call
            // and no capture; the buffers stay zero-filled, and the code below still plots 1500
            // points at 0 V under an empty name, then calls StartMonitor.
            if (devId == 3)
            {
                // A button Name that matches no case leaves monrobe at 0 and signame empty, so
                // probe 0 is captured under an empty name.
                switch (thisbutt.Name)
                {
                    case "btn_analogMonitorOSFP0":
                        monrobe = 0;
                        signame = "INT/RSTn_CON_AN";
                        break;
                    case "btn_analogMonitorOSFP1":
                        monrobe = 1;
                        signame = "LPWn/PRSn_CON_AN";
                        break;
                    case "btn_analogMonitorOSFP2":
                        monrobe = 2;
                        signame = "INT/RSTn_P_AN";
                        break;
                    case "btn_analogMonitorOSFP3":
                        monrobe = 3;
                        signame = "LPWn_PRSn_P_AN";
                        break;
                }
                StopMonitor();
                try
                {
                    // The call is given the probe index, the count and the buffer; the loop below
                    // reads all dpts elements of rawvalues after it returns.
                    wrapper.Sig_Analogue_Monitor(monrobe, dpts, rawvalues);
                }
                catch (Exception)
                {
                    // On failure the monitor is restarted and the method returns before
                    // DrawSignal, so the chart is not updated.
                    MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                    StartMonitor();
                    return;
                }
            }
            // Each sample i gets x = i × 0.55, so the 1500 points span 0 to 824.45. Each y is the
            // raw count in volts with 4095 as 3.3 V; raw 2048 gives about 1.650 V.
            for (int i = 0; i < dpts; i++)
            {
                tvals[i] = i * 0.55;
                yvals[i] = ((rawvalues[i] * 3.3) / 4095.0);
            }
            // DrawSignal and the StartMonitor after it are outside any try, so an exception from
            // either is not caught in this method.
            sciChartMonitor.DrawSignal(signame, tvals, yvals);
            StartMonitor();
        }
        #endregion
        #region SFPDD
        /// <summary>
        /// Measures four pull-ups for the SFPDD panel. Two signal lines are read through
        /// Sig_Meas_Pull_UP channels 2 and 3, and the two I2C bus lines through
        /// I2C_Bus_Meas_Pull_UP channels 0 and 1. Each reading is shown as kilohms and as a
        /// coloured rectangle with two segments.
        /// </summary>
        private void btn_refresh_pullUpsSFPDD_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                StopMonitor();
                //pull-ups measure
                ushort rawval1 = 0;
                ushort rawval2 = 0;
                ushort rawval3 = 0;
                ushort rawval4 = 0;
                double rvalue1 = 0.0;
                double rvalue2 = 0.0;
                double rvalue3 = 0.0;
                double rvalue4 = 0.0;

                double vrx = 0.0;
                double vtx = 0.0;
                double vscl = 0.0;
                double vsda = 0.0;
                double rvalG = 3.3;
                byte mode_status0 = 0;
                byte mode_status1 = 0;

                // The modes of signals 4 and 7 are read before measuring and written back at the
                // end, so on success both modes end up as they were found. If any call in between
                // throws, the catch runs and the write-back is skipped.
                wrapper.Sig_Mode_Status(4, ref mode_status0);
                wrapper.Sig_Mode_Status(7, ref mode_status1);
                // Channel 2 feeds vrx and the rxlos1 controls; channel 3 feeds vtx and the rxlosdd
                // controls.
                wrapper.Sig_Meas_Pull_UP(2, ref rawval1);
                wrapper.Sig_Meas_Pull_UP(3, ref rawval2);
                wrapper.I2C_Bus_Meas_Pull_UP(0, ref rawval3);
                wrapper.I2C_Bus_Meas_Pull_UP(1, ref rawval4);
                vrx = (rawval1 * 3.3) / 4095.0;
                vtx = (rawval2 * 3.3) / 4095.0;
                vscl = (rawval3 * 3.3) / 4095.0;
                vsda = (rawval4 * 3.3) / 4095.0;
                // All four use the same formula as the OSFP handler; a channel that reads 0 yields
                // an infinite value in its label rather than an exception.
                rvalue1 = (((rvalG * 49.9 * 1000.0) / ((rawval1 * 3.3) / 4095.0) - 49900.0));
                rvalue2 = (((rvalG * 49.9 * 1000.0) / ((rawval2 * 3.3) / 4095.0) - 49900.0));
                rvalue3 = (((rvalG * 49.9 * 1000.0) / ((rawval3 * 3.3) / 4095.0) - 49900.0));
                rvalue4 = (((rvalG * 49.9 * 1000.0) / ((rawval4 * 3.3) / 4095.0) - 49900.0));
                lbl_rxlos1.Content = (rvalue1 / 1000.0).ToString("0.0##") + " K";
                lbl_rxlosdd.Content = (rvalue2 / 1000.0).ToString("0.0##") + " K";
                lbl_scldd.Content = (rvalue3 / 1000.0).ToString("0.0##") + " K";
                lbl_sdadd.Content = (rvalue4 / 1000.0).ToString("0.0##") + " K";

                // The two signal lines use a lower red limit than the bus lines, 3.113 V instead
                // of 3.21 V. Raw 3900 gives ≈ 3.143 V, which is red here but would be green for
                // SCL or SDA. Below 2.749 V the line is black with its segments hidden.
                if (vrx < 2.749)
                {
                    rect_rxlos1.Fill = Brushes.Black;
                    RxLos1Segment1.Visibility = Visibility.Hidden;
                    RxLos1Segment2.Visibility = Visibility.Hidden;

                }
                else if (vrx > 3.113)
                {
                    rect_rxlos1.Fill = Brushes.Red;
                    RxLos1Segment1.Visibility = Visibility.Visible;
                    RxLos1Segment2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_rxlos1.Fill = Brushes.Green;
                    RxLos1Segment1.Visibility = Visibility.Visible;
                    RxLos1Segment2.Visibility = Visibility.Visible;

                }

                // rxlosdd is banded from vtx with the same 2.749 V and 3.113 V limits as rxlos1.
                if (vtx < 2.749)
                {
                    rect_rxlosdd.Fill = Brushes.Black;
                    RxLosDdSegment1.Visibility = Visibility.Hidden;
                    RxLosDdSegment2.Visibility = Visibility.Hidden;
                }
                else if (vtx > 3.113)
                {
                    rect_rxlosdd.Fill = Brushes.Red;
                    RxLosDdSegment1.Visibility = Visibility.Visible;
                    RxLosDdSegment2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_rxlosdd.Fill = Brushes.Green;
                    RxLosDdSegment1.Visibility = Visibility.Visible;
                    RxLosDdSegment2.Visibility = Visibility.Visible;

                }

                // The bus lines keep the 3.21 V upper limit of the OSFP panel, so the two bus
                // rectangles here band the same way as the OSFP SCL and SDA.
                if (vscl < 2.749)
                {
                    SclDdSegment1.Visibility = Visibility.Hidden;
                    SclDdSegment2.Visibility = Visibility.Hidden;
                    rect_scldd.Fill = Brushes.Black;

                }
                else if (vscl > 3.21)
                {
                    rect_scldd.Fill = Brushes.Red;
                    SclDdSegment1.Visibility = Visibility.Visible;
                    SclDdSegment2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_scldd.Fill = Brushes.Green;
                    SclDdSegment1.Visibility = Visibility.Visible;
                    SclDdSegment2.Visibility = Visibility.Visible;


                }

                // As in every band check here, the boundary values 2.749 and 3.21 themselves fall
                // in the green band.
                if (vsda < 2.749)
                {
                    rect_sdadd.Fill = Brushes.Black;
                    sdadd1.Visibility = Visibility.Hidden;
                    sdadd2.Visibility = Visibility.Hidden;
                }
                else if (vsda > 3.21)
                {
                    rect_sdadd.Fill = Brushes.Red;
                    sdadd1.Visibility = Visibility.Visible;
                    sdadd2.Visibility = Visibility.Visible;
                }
                else
                {
                    rect_sdadd.Fill = Brushes.Green;
                    sdadd1.Visibility = Visibility.Visible;
                    sdadd2.Visibility = Visibility.Visible;

                }
                // The saved modes are restored only after all four readings and all UI updates are
                // done.
                wrapper.Sig_Mode(4, mode_status0);
                wrapper.Sig_Mode(7, mode_status1);


                // As in the OSFP pull-up handler, the catch below does not call StartMonitor.
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Reads the level of all 14 SFPDD signals. It saves each signal's mode, switches all of
        /// them to mode 1, reads them, restores the saved modes, then shows each level as an
        /// ellipse colour and a slider position. Signal index i is read into r(i+1), so r1 holds
        /// index 0 and r14 holds index 13.
        /// </summary>
        private void btn_RefreshSFPDD_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                StopMonitor();
                byte r1 = 0;
                byte r2 = 0;
                byte r3 = 0;
                byte r4 = 0;
                byte r5 = 0;
                byte r6 = 0;
                byte r7 = 0;
                byte r8 = 0;
                byte r9 = 0;
                byte r10 = 0;
                byte r11 = 0;
                byte r12 = 0;
                byte r13 = 0;
                byte r14 = 0;
                byte mode_status0 = 0;
                byte mode_status1 = 0;
                byte mode_status2 = 0;
                byte mode_status3 = 0;
                byte mode_status4 = 0;
                byte mode_status5 = 0;
                byte mode_status6 = 0;
                byte mode_status7 = 0;
                byte mode_status8 = 0;
                byte mode_status9 = 0;
                byte mode_status10 = 0;
                byte mode_status11 = 0;
                byte mode_status12 = 0;
                byte mode_status13 = 0;
                // All 14 modes are saved before any is changed, which is what lets the restore
                // below put each signal back to its own prior mode.
                wrapper.Sig_Mode_Status(0, ref mode_status0);
                wrapper.Sig_Mode_Status(1, ref mode_status1);
                wrapper.Sig_Mode_Status(2, ref mode_status2);
                wrapper.Sig_Mode_Status(3, ref mode_status3);
                wrapper.Sig_Mode_Status(4, ref mode_status4);
                wrapper.Sig_Mode_Status(5, ref mode_status5);
                wrapper.Sig_Mode_Status(6, ref mode_status6);
                wrapper.Sig_Mode_Status(7, ref mode_status7);
                wrapper.Sig_Mode_Status(8, ref mode_status8);
                wrapper.Sig_Mode_Status(9, ref mode_status9);
                wrapper.Sig_Mode_Status(10, ref mode_status10);
                wrapper.Sig_Mode_Status(11, ref mode_status11);
                wrapper.Sig_Mode_Status(12, ref mode_status12);
                wrapper.Sig_Mode_Status(13, ref mode_status13);

                // Every signal is set to mode 1 before the first read, so the reads start only
                // after the last mode write.
                wrapper.Sig_Mode(0, 1);
                wrapper.Sig_Mode(1, 1);
                wrapper.Sig_Mode(2, 1);
                wrapper.Sig_Mode(3, 1);
                wrapper.Sig_Mode(4, 1);
                wrapper.Sig_Mode(5, 1);
                wrapper.Sig_Mode(6, 1);
                wrapper.Sig_Mode(7, 1);
                wrapper.Sig_Mode(8, 1);
                wrapper.Sig_Mode(9, 1);
                wrapper.Sig_Mode(10, 1);
                wrapper.Sig_Mode(11, 1);
                wrapper.Sig_Mode(12, 1);
                wrapper.Sig_Mode(13, 1);
                // Each read fills one byte. The index order matches the slider handlers: index 4,
                // which s_rxlos1 drives, lands in r5 and is shown in elps_RxLos1 and s_rxlos1.
                wrapper.Sig_Read(0, ref r1);
                wrapper.Sig_Read(1, ref r2);
                wrapper.Sig_Read(2, ref r3);
                wrapper.Sig_Read(3, ref r4);
                wrapper.Sig_Read(4, ref r5);
                wrapper.Sig_Read(5, ref r6);
                wrapper.Sig_Read(6, ref r7);
                wrapper.Sig_Read(7, ref r8);
                wrapper.Sig_Read(8, ref r9);
                wrapper.Sig_Read(9, ref r10);
                wrapper.Sig_Read(10, ref r11);
                wrapper.Sig_Read(11, ref r12);
                wrapper.Sig_Read(12, ref r13);
                wrapper.Sig_Read(13, ref r14);

                // Ellipses turn red for any nonzero byte, while the sliders below test only bit 0;
                // a read of 2 gives a red ellipse but sets the slider to 0.
                if (r1 > 0)
                    elps_txFault1.Fill = Brushes.Red;
                else
                    elps_txFault1.Fill = Brushes.LightGray;

                if (r2 > 0)
                    elps_txdis1.Fill = Brushes.Red;
                else
                    elps_txdis1.Fill = Brushes.LightGray;

                if (r3 > 0)
                    elps_modabs1.Fill = Brushes.Red;
                else
                    elps_modabs1.Fill = Brushes.LightGray;

                if (r4 > 0)
                    elps_rs01.Fill = Brushes.Red;
                else
                    elps_rs01.Fill = Brushes.LightGray;

                if (r5 > 0)
                    elps_RxLos1.Fill = Brushes.Red;
                else
                    elps_RxLos1.Fill = Brushes.LightGray;

                if (r6 > 0)
                    elps_rs11.Fill = Brushes.Red;
                else
                    elps_rs11.Fill = Brushes.LightGray;

                if (r7 > 0)
                    elps_rs1dd.Fill = Brushes.Red;
                else
                    elps_rs1dd.Fill = Brushes.LightGray;

                if (r8 > 0)
                    elps_RxLosdd.Fill = Brushes.Red;
                else
                    elps_RxLosdd.Fill = Brushes.LightGray;


                // r9 (index 8) goes to the rs0dd controls, and r10 (index 9) to resetl, the index
                // s_resetl_ValueChanged_1 drives.
                if (r9 > 0)
                    elps_rs0dd.Fill = Brushes.Red;
                else
                    elps_rs0dd.Fill = Brushes.LightGray;

                if (r10 > 0)
                    elps_resetl.Fill = Brushes.Red;
                else
                    elps_resetl.Fill = Brushes.LightGray;

                if (r11 > 0)
                    elps_lpmodedd.Fill = Brushes.Red;
                else
                    elps_lpmodedd.Fill = Brushes.LightGray;

                if (r12 > 0)
                    elps_epps.Fill = Brushes.Red;
                else
                    elps_epps.Fill = Brushes.LightGray;

                if (r13 > 0)
                    elps_txdisdd.Fill = Brushes.Red;
                else
                    elps_txdisdd.Fill = Brushes.LightGray;

                if (r14 > 0)
                    elps_txfaultdd_intldd.Fill = Brushes.Red;
                else
                    elps_txfaultdd_intldd.Fill = Brushes.LightGray;

                // Every saved mode is written back before the sliders are set, since a slider that
                // moves drives its pin; the sweep leaves no lasting change.
                wrapper.Sig_Mode(0, mode_status0);
                wrapper.Sig_Mode(1, mode_status1);
                wrapper.Sig_Mode(2, mode_status2);
                wrapper.Sig_Mode(3, mode_status3);
                wrapper.Sig_Mode(4, mode_status4);
                wrapper.Sig_Mode(5, mode_status5);
                wrapper.Sig_Mode(6, mode_status6);
                wrapper.Sig_Mode(7, mode_status7);
                wrapper.Sig_Mode(8, mode_status8);
                wrapper.Sig_Mode(9, mode_status9);
                wrapper.Sig_Mode(10, mode_status10);
                wrapper.Sig_Mode(11, mode_status11);
                wrapper.Sig_Mode(12, mode_status12);
                wrapper.Sig_Mode(13, mode_status13);

                //set sliders
                if (IsBitSet(r1, BITS.BIT0))
                    s_txfault1.Value = 1;
                else
                    s_txfault1.Value = 0;
                if (IsBitSet(r2, BITS.BIT0))
                    s_txdis1.Value = 1;
                else
                    s_txdis1.Value = 0;
                if (IsBitSet(r3, BITS.BIT0))
                    s_modabs1.Value = 1;
                else
                    s_modabs1.Value = 0;
                if (IsBitSet(r4, BITS.BIT0))
                    s_rs01.Value = 1;
                else
                    s_rs01.Value = 0;
                if (IsBitSet(r5, BITS.BIT0))
                    s_rxlos1.Value = 1;
                else
                    s_rxlos1.Value = 0;
                if (IsBitSet(r6, BITS.BIT0))
                    s_rs11.Value = 1;
                else
                    s_rs11.Value = 0;
                if (IsBitSet(r7, BITS.BIT0))
                    s_rs1dd.Value = 1;
                else
                    s_rs1dd.Value = 0;
                if (IsBitSet(r8, BITS.BIT0))
                    s_rxlosdd.Value = 1;
                else
                    s_rxlosdd.Value = 0;

                if (IsBitSet(r9, BITS.BIT0))
                    s_rs0dd.Value = 1;
                else
                    s_rs0dd.Value = 0;
                if (IsBitSet(r10, BITS.BIT0))
                    s_resetl.Value = 1;
                else
                    s_resetl.Value = 0;
                if (IsBitSet(r11, BITS.BIT0))
                    s_lpmodedd.Value = 1;
                else
                    s_lpmodedd.Value = 0;
                if (IsBitSet(r12, BITS.BIT0))
                    s_epps.Value = 1;
                else
                    s_epps.Value = 0;
                if (IsBitSet(r13, BITS.BIT0))
                    s_txdisdd.Value = 1;
                else
                    s_txdisdd.Value = 0;
                if (IsBitSet(r14, BITS.BIT0))
                    s_txfaultdd_intldd.Value = 1;
                else
                    s_txfaultdd_intldd.Value = 0;

                // In this handler StartMonitor is called on both the success and the failure path.
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }
        /// <summary>
        /// Drives signal index 0, the index the refresh reads into r1 and shows in s_txfault1; the
        /// double Value is truncated to a byte.
        /// </summary>
        private void s_txfault1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(0, (byte)s_txfault1.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 4; the refresh reads the same index into r5 for s_rxlos1.
        /// </summary>
        private void s_rxlos1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(4, (byte)s_rxlos1.Value);
                StartMonitor();
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 7, which the refresh reads into r8 for s_rxlosdd; the SFPDD pull-up handler
        /// saves and restores the mode of this same index.
        /// </summary>
        private void s_rxlosdd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(7, (byte)s_rxlosdd.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 2, shown by the refresh in s_modabs1 through r3.
        /// </summary>
        private void s_modabs1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(2, (byte)s_modabs1.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 13, the highest of the 14; the refresh reads it into r14 for this slider.
        /// </summary>
        private void s_txfaultdd_intldd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(13, (byte)s_txfaultdd_intldd.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 1 (r2 in the refresh); a disconnected board returns before the monitor is
        /// stopped.
        /// </summary>
        private void s_txdis1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(1, (byte)s_txdis1.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 12 (r13 in the refresh).
        /// </summary>
        private void s_txdisdd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(12, (byte)s_txdisdd.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 9; the refresh reads it into r10 and sets s_resetl from its bit 0.
        /// </summary>
        private void s_resetl_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(9, (byte)s_resetl.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 10 (r11 in the refresh); any failure restarts the monitor from the catch.
        /// </summary>
        private void s_lpmodedd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(10, (byte)s_lpmodedd.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 3 (r4 in the refresh). The OSFP handler above also uses index 3, for PRSn.
        /// </summary>
        private void s_rs01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(3, (byte)s_rs01.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 5 (r6 in the refresh).
        /// </summary>
        private void s_rs11_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(5, (byte)s_rs11.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Drives index 11 (r12 in the refresh).
        /// </summary>
        private void s_epps_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(11, (byte)s_epps.Value);
                StartMonitor();

            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        #endregion
    }
}
