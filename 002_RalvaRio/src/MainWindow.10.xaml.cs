/*
 * WPF event handlers that send the analyser board's control lines and measurements through the
 * shared wrapper object, all gated on the window's isConnected and devId state. The pull-up
 * refresh handler reads five raw pull-up counts and converts each to a voltage and a resistance.
 * It shows the resistance in a label and colours a rectangle by voltage band, saving and restoring
 * three signal modes around the measurement. The slider handlers each drive one numbered line high
 * or low. Every handler that touches the hardware brackets its wrapper calls between StopMonitor
 * and StartMonitor, and reports a lost USB connection if any call throws.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Measures the pull-ups on the SCL, SDA, TX fault, module-absent and RX loss lines and
        /// updates each line's label, rectangle and pair of indicator elements.
        /// </summary>
        private void btn_refresh_pullUpsSFP_Click(object sender, RoutedEventArgs e)
        {
            // Returns before StopMonitor, so nothing needs restarting on this path.
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                // Monitoring is paused for the whole measurement and resumed only after the signal
                // modes have been restored at the end of the try block.
                StopMonitor();
                ushort i2c_sclSFP = 0;
                ushort i2c_sdaSFP = 0;
                ushort txfaultSFP = 0;
                ushort modabsSFP = 0;
                ushort rxlosSFP = 0;
                double meas_res_i2c_sclSDP = 0;
                double meas_res_i2c_sdaSDP = 0;
                double meas_res_txfaultSFP = 0;
                double meas_res_modabsSFP = 0;
                double meas_res_rxlosSFP = 0;
                double meas_pull_I2c_sclSDP = 0;
                double meas_pull_I2c_sdaSDP = 0;
                double meas_pull_txfaultSFP = 0;
                double meas_pull_modabsSFP = 0;
                double meas_pull_rxlosSFP = 0;
                // Supply voltage used in the divider formula below; it matches the 3.3 V full
                // scale used for the raw counts.
                double original_pull = 3.3;
                byte mode_sdp = 0;
                byte mode_sfpdp = 0;
                byte mode_cfpdp = 0;


                // Saves the current modes of signal ids 0, 3 and 4 so they can be written back
                // unchanged after the measurement.
                wrapper.Sig_Mode_Status(0, ref mode_sfpdp);
                wrapper.Sig_Mode_Status(3, ref mode_sdp);
                wrapper.Sig_Mode_Status(4, ref mode_cfpdp);
                // Each call fills a raw count through its ref argument; the three signal lines use
                // indices 0 to 2 and the I2C bus lines indices 0 and 1.
                wrapper.Sig_Meas_Pull_UP(0, ref txfaultSFP);
                wrapper.Sig_Meas_Pull_UP(1, ref modabsSFP);
                wrapper.Sig_Meas_Pull_UP(2, ref rxlosSFP);
                wrapper.I2C_Bus_Meas_Pull_UP(0, ref i2c_sclSFP);
                wrapper.I2C_Bus_Meas_Pull_UP(1, ref i2c_sdaSFP);
                //Voltage Reading
                meas_pull_I2c_sclSDP = i2c_sclSFP * 3.3 / 4095;
                // Each conversion maps a count so that 4095 gives 3.3 V: for example 3723 × 3.3 /
                // 4095 ≈ 3.000 V.
                meas_pull_I2c_sdaSDP = i2c_sdaSFP * 3.3 / 4095;
                meas_pull_txfaultSFP = txfaultSFP * 3.3 / 4095;
                meas_pull_modabsSFP = modabsSFP * 3.3 / 4095;
                meas_pull_rxlosSFP = rxlosSFP * 3.3 / 4095;
                //Resistor Reading
                meas_res_i2c_sclSDP = ((original_pull * 49.9 * 1000) / (i2c_sclSFP * 3.3 / 4095)) - 49900;
                // Inverts a divider in which the unknown pull-up to 3.3 V sits above 49.9 kΩ to
                // ground: R = 3.3 × 49900 / V − 49900. At 3.0 V that is 54890 − 49900 = 4990 Ω,
                // and at 1.65 V it is 49900 Ω. A raw count of 0 makes the divisor zero, which in
                // double arithmetic gives infinity rather than an exception.
                meas_res_i2c_sdaSDP = ((original_pull * 49.9 * 1000) / (i2c_sdaSFP * 3.3 / 4095)) - 49900;
                meas_res_txfaultSFP = ((original_pull * 49.9 * 1000) / (txfaultSFP * 3.3 / 4095)) - 49900;
                meas_res_modabsSFP = ((original_pull * 49.9 * 1000) / (modabsSFP * 3.3 / 4095)) - 49900;
                meas_res_rxlosSFP = ((original_pull * 49.9 * 1000) / (rxlosSFP * 3.3 / 4095)) - 49900;
                
                //Resistor Value Display
                lbl_txfault.Content = (meas_res_txfaultSFP/1000).ToString("0.0##") + " K";
                // The format keeps one to three decimals of kilohms, so 4990 Ω shows as "4.99 K"
                // and 1000 Ω as "1.0 K".
                lbl_modabs.Content = (meas_res_modabsSFP/1000).ToString("0.0##") + " K";
                lbl_rxlos.Content = (meas_res_rxlosSFP/1000).ToString("0.0##") + " K";
                lbl_i2cSCLSFP.Content = (meas_res_i2c_sclSDP/1000).ToString("0.0##") + " K";
                lbl_i2cSDASFP.Content = (meas_res_i2c_sdaSDP/1000).ToString("0.0##") + " K";

                //I2C SCL
                if (meas_pull_I2c_sclSDP < 2.749)
                {
                    // Below 2.749 V the pull-up is above about 10.0 kΩ (164670 / 2.749 − 49900 ≈
                    // 10002 Ω), so both indicator elements are shown and the rectangle turns
                    // black.
                    I2cSclSfpIndicatorA.Visibility = System.Windows.Visibility.Visible;
                    I2cSclSfpIndicatorB.Visibility = System.Windows.Visibility.Visible;
                    rect_i2csclSFP.Fill = Brushes.Black;
                }
                else if (meas_pull_I2c_sclSDP > 3.21)
                {
                    // Above 3.21 V the pull-up is below about 1.4 kΩ (164670 / 3.21 − 49900 ≈ 1399
                    // Ω).
                    rect_i2csclSFP.Fill = Brushes.Red;
                    I2cSclSfpIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    I2cSclSfpIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    // The green band for the I2C lines is about 1.4 kΩ to 10.0 kΩ. A reading of
                    // exactly 2.749 V or exactly 3.21 V lands here, because both comparisons are
                    // strict.
                    rect_i2csclSFP.Fill = Brushes.Green;
                    I2cSclSfpIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                    I2cSclSfpIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                }

                //I2C SDA
                if (meas_pull_I2c_sdaSDP < 2.749)
                {
                    // SDA uses the same 2.749 V and 3.21 V bounds as SCL.
                    rect_i2csdaSFP.Fill = Brushes.Black;
                    I2cSdaSfpIndicatorA.Visibility = System.Windows.Visibility.Visible;
                    I2cSdaSfpIndicatorB.Visibility = System.Windows.Visibility.Visible;
                }
                else if (meas_pull_I2c_sdaSDP > 3.21)
                {
                    rect_i2csdaSFP.Fill = Brushes.Red;
                    I2cSdaSfpIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    I2cSdaSfpIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    rect_i2csdaSFP.Fill = Brushes.Green;
                    I2cSdaSfpIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    I2cSdaSfpIndicatorB.Visibility = System.Windows.Visibility.Hidden;

                }

                //txfault
                if (meas_pull_txfaultSFP < 2.749)
                {
                    // The three signal lines share the 2.749 V lower bound with the I2C lines but
                    // use a lower upper bound.
                    TxFaultIndicatorA.Visibility = System.Windows.Visibility.Visible;
                    TxFaultIndicatorB.Visibility = System.Windows.Visibility.Visible;
                    rect_txfault.Fill = Brushes.Black;
                }
                else if (meas_pull_txfaultSFP > 3.113)
                {
                    // Above 3.113 V the pull-up is below about 3.0 kΩ (164670 / 3.113 − 49900 ≈
                    // 2998 Ω), so the signal lines' green band is roughly 3.0 kΩ to 10.0 kΩ.
                    rect_txfault.Fill = Brushes.Red;
                    TxFaultIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    TxFaultIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    rect_txfault.Fill = Brushes.Green;
                    TxFaultIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    TxFaultIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                //modabs
                if (meas_pull_modabsSFP < 2.749)
                {
                    // Same bounds as TX fault: black below 2.749 V, red above 3.113 V, green
                    // otherwise.
                    rect_modabs.Fill = Brushes.Black;
                    ModAbsIndicatorA.Visibility = System.Windows.Visibility.Visible;
                    ModAbsIndicatorB.Visibility = System.Windows.Visibility.Visible;
                }
                else if (meas_pull_modabsSFP > 3.113)
                {
                    rect_modabs.Fill = Brushes.Red;
                    ModAbsIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    ModAbsIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    rect_modabs.Fill = Brushes.Green;
                    ModAbsIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    ModAbsIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }

                //rxlos
                if (meas_pull_rxlosSFP < 2.749)
                {
                    // Same bounds as TX fault and module-absent.
                    rect_rxlos.Fill = Brushes.Black;
                    RxLosIndicatorA.Visibility = System.Windows.Visibility.Visible;
                    RxLosIndicatorB.Visibility = System.Windows.Visibility.Visible;
                }
                else if (meas_pull_rxlosSFP > 3.113)
                {
                    rect_rxlos.Fill = Brushes.Red;
                    RxLosIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    RxLosIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    rect_rxlos.Fill = Brushes.Green;
                    RxLosIndicatorA.Visibility = System.Windows.Visibility.Hidden;
                    RxLosIndicatorB.Visibility = System.Windows.Visibility.Hidden;
                }
                
                // Writes back the modes read before the measurement, using the same ids, then
                // resumes monitoring.
                wrapper.Sig_Mode(0, mode_sfpdp);
                wrapper.Sig_Mode(3, mode_sdp);
                wrapper.Sig_Mode(4, mode_cfpdp);
                StartMonitor();
            }
            catch (Exception ex)
            {
                // This catch does not call StartMonitor, so an exception anywhere after
                // StopMonitor leaves monitoring paused when this handler ends.
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }

        /// <summary>
        /// Shows the firmware revision, shown to the user as fwrev / 10 for devices 0 to 2 and as
        /// fwrev for devices 3 and 4, whose Connect stores it already divided by ten. For device 0,
        /// revisions of 23 and above are reported as having I2C configuration and lower ones as
        /// not. Devices 1 to 4 are always reported as having it. Any other devId shows no message.
        /// </summary>
        private void Fw_Rev_Click(object sender, RoutedEventArgs e)
        {
            if (devId == 0)
            {
                if (fwrev>=23)
                {
                System.Windows.Forms.MessageBox.Show("The Current FW Revision is "+(fwrev/10)+" implementing I2C Configuration", "FW Revision",System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else if (fwrev< 23)
                {
                    System.Windows.Forms.MessageBox.Show("The Current FW Revision is " + (fwrev / 10) + " without implementing I2C Configuration", "FW Revision", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            // These are separate if statements, but devId holds one value, so at most one message
            // is shown per click.
            if (devId == 1)
            {
                System.Windows.Forms.MessageBox.Show("The Current FW Revision is " + (fwrev / 10) + " implementing I2C Configuration", "FW Revision", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

            }
            if (devId == 2)
            {
                System.Windows.Forms.MessageBox.Show("The Current FW Revision is "+(fwrev/10)+" implementing I2C Configuration", "FW Revision", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

            }
            if (devId == 3 || devId == 4)
            {
                System.Windows.Forms.MessageBox.Show("The Current FW Revision is " + fwrev + " implementing I2C Configuration", "FW Revision", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// For devId 0 or 1, drives line index 2 high when the slider value is exactly 1 and low
        /// for any other value, such as 0 or 0.5. For other devIds, monitoring is still paused and
        /// resumed, but nothing is driven.
        /// </summary>
        private void s_LPMode_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The connection check comes before StopMonitor, so this early return leaves
                // monitoring untouched.
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if ((devId == 0) || (devId == 1))
                {
                    if (s_LPMode.Value == 1)
                    {
                        wrapper.Sig_Drive(2, 1);
                    }
                    else
                    {
                        wrapper.Sig_Drive(2, 0);
                    }
                }
                
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Restarts monitoring after a failed drive, because StopMonitor has already run by
                // the time any wrapper call can throw.
                StartMonitor();
            }
        }
        /// <summary>
        /// For devId 0 or 1, drives line index 4, which s_RXLos_ValueChanged also drives without a
        /// devId check. A value of exactly 1 drives high and anything else drives low.
        /// </summary>
        private void s_ModSelL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if ((devId == 0) || (devId == 1))
                {
                    if (s_ModSelL.Value == 1)
                    {
                        wrapper.Sig_Drive(4, 1);
                    }
                    else
                    {
                        wrapper.Sig_Drive(4, 0);
                    }
                }
                
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Resumes the monitor stopped before the failing wrapper call.
                StartMonitor();
            }
        }
        /// <summary>
        /// For devId 0 or 1, drives line index 3, the same index that s_ModABS_ValueChanged drives
        /// for any devId.
        /// </summary>
        private void s_ResetL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);

                    return;
                }

                StopMonitor();
                if ((devId == 0) || (devId == 1))
                {
                    if (s_ResetL.Value == 1)
                    {
                        wrapper.Sig_Drive(3, 1);
                    }
                    else
                    {
                        wrapper.Sig_Drive(3, 0);

                    }
                }
                
				// Reached only when the drive call returned without throwing; the catch below
				// handles the other path.
				StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }
        }
        
        /// <summary>
        /// For devId 0 or 1, drives line index 1, the same index s_RS0_ValueChanged drives. The
        /// same exactly-1 test decides high or low.
        /// </summary>
        private void s_IntL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();

                if ((devId == 0) || (devId == 1))
                {
                    if (s_IntL.Value == 1)
                    {
                        wrapper.Sig_Drive(1, 1);
                    }
                    else
                    {
                        wrapper.Sig_Drive(1, 0);
                    }
                }
                
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Resumes monitoring after the failure, the same as the other slider handlers.
                StartMonitor();
            }
        }

        /// <summary>
        /// For devId 0 or 1, drives line index 0, the same index that s_TxFault_ValueChanged drives
        /// for any devId.
        /// </summary>
        private void s_ModPrsL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if ((devId == 0) || (devId == 1))
                {
                    if (s_ModPrsL.Value == 1)
                    {
                        wrapper.Sig_Drive(0, 1);
                    }
                    else
                    {
                        wrapper.Sig_Drive(0, 0);
                    }
                }
                
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 0 with no devId check, so it acts on every board type. A value of
        /// exactly 1 drives high and any other value drives low.
        /// </summary>
        private void s_TxFault_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                // The slider is read here as s_txfault, whose casing differs from the handler
                // name.
                if (s_txfault.Value == 1)
                {
                    wrapper.Sig_Drive(0, 1);
                }
                else
                {
                    wrapper.Sig_Drive(0, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 4 for every devId, sharing that index with s_ModSelL_ValueChanged.
        /// </summary>
        private void s_RXLos_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if (s_rxlos.Value == 1)
                {
                    wrapper.Sig_Drive(4, 1);
                }
                else
                {
                    wrapper.Sig_Drive(4, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 3 for every devId, sharing that index with s_ResetL_ValueChanged.
        /// </summary>
        private void s_ModABS_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if (s_modabs.Value == 1)
                {
                    wrapper.Sig_Drive(3, 1);
                }
                else
                {
                    wrapper.Sig_Drive(3, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 5, the only index in this file that just one slider uses.
        /// </summary>
        private void s_txdis_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if (s_txdis.Value == 1)
                {
                    wrapper.Sig_Drive(5, 1);
                }
                else
                {
                    wrapper.Sig_Drive(5, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 1 for every devId, sharing that index with s_IntL_ValueChanged.
        /// </summary>
        private void s_RS0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if (s_rs0.Value == 1)
                {
                    wrapper.Sig_Drive(1, 1);
                }
                else
                {
                    wrapper.Sig_Drive(1, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

        /// <summary>
        /// Drives line index 2 for every devId, sharing that index with s_LPMode_ValueChanged. The
        /// pattern is the same: the connection check, then StopMonitor, one drive call,
        /// StartMonitor, and StartMonitor again in the catch.
        /// </summary>
        private void s_RS1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);


                    return;
                }

                StopMonitor();
                if (s_rs1.Value == 1)
                {
                    wrapper.Sig_Drive(2, 1);
                }
                else
                {
                    wrapper.Sig_Drive(2, 0);
                }
                StartMonitor();
            }
            catch (Exception ex)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();

            }
        }

    }
}
