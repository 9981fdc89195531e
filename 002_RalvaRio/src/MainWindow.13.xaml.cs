/*
 * Handles the analyser window's controls and its background VCC scan. Two sliders each send a
 * drive value to the board, pausing the monitor around the call. A checkbox switches continuous
 * VCC mode and the scan button's label. UpdateParamsForBW copies the scan settings from the UI
 * into fields; the background worker then reads those fields, samples the chosen rail until
 * cancelled, turns raw counts into volts and reports each set to the chart. The CMIS checkbox
 * picks version 5 or 4 and rebuilds the MSA grid.
 */
using AnalyzerAPIWrapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace RalvaRio
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// A slider raises ValueChanged for each value change, so dragging it sends one drive
        /// command per step.
        /// </summary>
        private void s_rs0dd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Without a connection the handler returns at once, and the monitor is neither
                // stopped nor restarted.
                if (!isConnected)
                {
                    System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }
                // The monitor is stopped before the drive command and started again after it, so
                // the two never share the board at the same time.
                StopMonitor();
                // The cast to byte drops the fraction, so a slider value of 12.7 is sent as 12.
                wrapper.Sig_Drive(8, (byte)s_rs0dd.Value);
                StartMonitor();
            }
            catch (Exception ex)
            {
                // Any exception, whether from the wrapper or from StopMonitor, is reported as a
                // lost USB link, and the monitor is restarted anyway.
                System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ML4066 Analyzer", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        /// <summary>
        /// Same pattern as the slider above, except that its value goes to drive channel 6 instead
        /// of 8.
        /// </summary>
        private void s_rs1dd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!isConnected)
                {
                    System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }
                StopMonitor();
                wrapper.Sig_Drive(6, (byte)s_rs1dd.Value);
                StartMonitor();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ML4066 Analyzer", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        private void cb_continuousVCC_Click(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) state counts as unchecked. Only the flag and the button label
            // change here, and no scan is started.
            if (cb_continuousVCC.IsChecked == true)
            {
                isContinuousMode = true;
                btn_vcc.Content = "Start VCC Scan";
            }
            else
            {
                isContinuousMode = false;
                btn_vcc.Content = "VCC Scan";
            }
        }


        /// <summary>
        /// Sets every field the worker reads, so it has to run before the worker starts. A
        /// non-numeric sample count makes Convert throw FormatException, and a count above 65535
        /// throws OverflowException.
        /// </summary>
        private void UpdateParamsForBW()
        {
            #region vcc
            //Initials for Voltage Monitor
            nbSamplesVCCBW = Convert.ToUInt16(txt_vccSamples.Text);
            // The sample buffer is allocated here once and reused by every pass of the worker
            // loop.
            voltagedataVCCBW = new ushort[nbSamplesVCCBW];
            indexVCCtype = (byte)cb_vcc.SelectedIndex;
            // Combo index 0 goes to the board as 1. With nothing selected, SelectedIndex is -1 and
            // the board gets 0.
            indexVCCPeriodBW = VCCPeriod.SelectedIndex + 1;
            #endregion
        }

        #region Background worker-vcc
        /// <summary>
        /// Each pass configures the period, reads nbSamplesVCCBW raw samples and reports one curve.
        /// It then waits for the next pass until CancellationPending is set.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                StopMonitor();
                while (!measurementWorker.CancellationPending)
                {
                    #region vcc
                    // New arrays are made on every pass because ReportProgress hands them to the
                    // UI side, and refilling the same arrays could change a curve while it is
                    // being drawn.
                    xaxisArrVCCBW = new double[nbSamplesVCCBW];
                    yaxisArrVCCBW = new double[nbSamplesVCCBW];

                    wrapper.VCC_Monitor_Config_Status(ref PeriodVCCBW);
                    // PeriodVCCBW, as left by the config calls, is the x step. With a period of
                    // 0.5, sample 4 lands at 2.0.
                    wrapper.VCC_Monitor_Config((byte)indexVCCPeriodBW, ref PeriodVCCBW);
                    wrapper.VCC_Monitor(indexVCCtype, nbSamplesVCCBW, voltagedataVCCBW);

                    switch ((byte)indexVCCtype)
                    {
                        case 0: //VCC
                            for (int i = 0; i < nbSamplesVCCBW; i++)
                            {
                                xaxisArrVCCBW[i] = i * PeriodVCCBW;
                                // Raw count to volts: 4095 gives 2.5 and 2048 gives 2048*2.5/4095
                                // ≈ 1.2503.
                                yaxisArrVCCBW[i] = voltagedataVCCBW[i] * 2.5 / 4095;
                            }
                            var dataVCC = new List<double[]>{
                                xaxisArrVCCBW , yaxisArrVCCBW
                            };

                            // The pause keeps each pass at least 100 ms apart, on top of the
                            // measurement time. A rail index outside 0 to 2 reports nothing.
                            Thread.Sleep(100);
                            measurementWorker.ReportProgress(0, dataVCC);
                            break;
                        case 1: //VCCRX
                            for (int i = 0; i < nbSamplesVCCBW; i++)
                            {
                                xaxisArrVCCBW[i] = i * PeriodVCCBW;
                                yaxisArrVCCBW[i] = voltagedataVCCBW[i] * 2.5 / 4095;
                            }

                            var dataVCCRX = new List<double[]>
                            {
                                xaxisArrVCCBW, yaxisArrVCCBW
                            };

                            Thread.Sleep(100);
                            measurementWorker.ReportProgress(0, dataVCCRX);
                            break;
                        case 2: //VCC1
                            for (int i = 0; i < nbSamplesVCCBW; i++)
                            {
                                xaxisArrVCCBW[i] = i * PeriodVCCBW;
                                yaxisArrVCCBW[i] = voltagedataVCCBW[i] * 2.5 / 4095;
                            }
                            var dataVCC1 = new List<double[]>
                            {
                                xaxisArrVCCBW, yaxisArrVCCBW
                            };

                            Thread.Sleep(100);
                            measurementWorker.ReportProgress(0, dataVCC1);
                            break;
                    }
                    #endregion
                }

                // Runs only after cancellation ends the loop, handing the board back to the
                // monitor.
                StartMonitor();
            }

            catch (Exception ex)
            {
                // This runs on the worker thread, so any exception, including a failed conversion
                // or a bad index, shows up as a lost USB connection. The monitor is restarted.
                System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ML4066 Analyzer", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                StartMonitor();
            }
        }

        private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The label comes from the rail index the worker captured, so the curve keeps the name
            // of the rail it was measured on.
            switch (indexVCCtype)
            {
                case 0: //VCCTX
                    var dataVCCTX = (List<double[]>)e.UserState;
                    // ToArray gives the chart its own copies, so the chart holds no reference to
                    // the worker's arrays.
                    sciChartVCC.DrawVCC("VCCTX", dataVCCTX[0].ToArray(), dataVCCTX[1].ToArray());
                    break;
                case 1: //VCCRX
                    var dataVCCRX = (List<double[]>)e.UserState;
                    sciChartVCC.DrawVCC("VCCRX", dataVCCRX[0].ToArray(), dataVCCRX[1].ToArray());
                    break;
                case 2: //VCC1
                    var dataVCC1 = (List<double[]>)e.UserState;
                    sciChartVCC.DrawVCC("VCC1", dataVCC1[0].ToArray(), dataVCC1[1].ToArray());
                    break;
                default: //invalid option
                    break;
            }
        }
        #endregion

        private void cb_cmis51_Click(object sender, RoutedEventArgs e)
        {
            // A checked box gives version 5. Unchecked or indeterminate gives 4.
            moduleCMISVersion = cb_cmis51.IsChecked == true ? 5 : 4;
            FillCMISMSADescription();
            // Clearing the columns first drops those built for the previous table before the new
            // source is bound.
            msaGrid.Columns.Clear();
            // The grid is bound to a copy, so edits made in the grid do not reach msaTable.
            msaGrid.DataSource = msaTable.Copy();
            wfh_DataGridView.Child = msaGrid;
        }
    }
}
