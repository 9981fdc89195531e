/*
 * Drives a USB-connected analyzer from the main window. A background loop pings the analyzer while
 * it is connected, and button handlers capture I2C waveforms, read and write a 640-row memory
 * table, load and save CSV files, and connect or disconnect. Handlers that capture or move table
 * data over the bus first call StopMonitor, which sets requestSleep and pumps the dispatcher until
 * the loop sets threadIsSleep; StartMonitor then clears both flags so pinging resumes. Captured
 * samples are scaled to volts, written to text files, and passed through the wrapper's edge,
 * binary and packet routines to the chart and list boxes. msaTable holds each byte as hex text in
 * column 1 with decimal and character forms in columns 2 and 3, and msaGrid shows a copy of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Threading;
using SciChart.Data.Model;
using System.Data.SqlClient;
using System.IO;
using System.IO.Ports;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Loop continuously to ping connected analyzer when enableMonitor set true
        /// </summary>      
        public void Monitor()
        {
            // The loop never exits. Each pass either idles for 50 ms or makes at most one ping,
            // and any exception is caught inside the pass so the loop keeps running.
            while (true)
            {
                try
                {
                    // While a pause is requested or nothing is connected, the loop sets
                    // threadIsSleep, which is the acknowledgement StopMonitor waits for. The 50 ms
                    // sleep keeps the idle loop from spinning.
                    if (requestSleep == true || isConnected == false)
                    {
                        threadIsSleep = true;
                        System.Threading.Thread.Sleep(50);
                        continue;
                    }
                    if (requestSleep == true)
                        continue;
                    // Element 0 is read only when the array has at least one element, so an empty
                    // enableMonitor simply skips the ping.
                    if (enableMonitor.Length != 0 && enableMonitor[0] == true)
                    {
                        // Ping fills fwInfo. A success resets the count of consecutive failures,
                        // so only an unbroken run of failures leads to a disconnect.
                        if (wrapper.Ping(ref fwInfo))
                        {
                            usbConTimesLost = 0;
                        }
                        else
                        {
                            // The count is tested before it is raised. Starting from 0, failures
                            // one to four raise it to 1, 2, 3 and 4, and the fifth failure in a
                            // row finds it above 3 and disconnects.
                            if (usbConTimesLost > 3)
                            {
                                System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                                // With enableMonitor[0] and isConnected both false, later passes
                                // stop at the idle check at the top of the loop.
                                enableMonitor[0] = false;
                                isConnected = false;
                                wrapper.CloseUSBPort();
                                // The button and the device list belong to the UI thread, so they
                                // are reset through the application dispatcher. Invoke waits until
                                // that reset has run.
                                System.Windows.Application.Current.Dispatcher.Invoke(
                                    new System.Action(() =>
                                    {
                                        b_connect.Content = "Connect";
                                        dev_id.IsEnabled = true;
                                    }));
                                // usbConTimesLost is left at its value here. b_Connect_Click sets
                                // it back to 0 on the next connect or disconnect.
                                continue;
                            }
                            usbConTimesLost++;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception is taken as a lost connection: the loop goes idle, and keeps
                    // acknowledging StopMonitor, until the analyzer is connected again.
                    System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                    isConnected = false;
                }
            }
        }
        /// <summary>
        /// To process the application message, which prevent the main window to hang up when waiting for sleep threadloop
        /// </summary>
        private void DoEvents()
        {
            // A Normal-priority callback is queued that sets the frame's Continue to false.
            // PushFrame then runs a nested message loop that handles work queued ahead of that
            // callback, such as input and rendering, and returns once the callback has run.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal,
                new SendOrPostCallback(delegate(object arg)
                {
                    var f = arg as DispatcherFrame;
                    f.Continue = false;
                }), frame);
            Dispatcher.PushFrame(frame);
        }
        /// <summary>
        /// Stop threadloop and release resource for I2C bus
        /// </summary>
        private void StopMonitor()
        {
            // The monitor thread checks requestSleep only at the top of each pass, so a ping
            // already in progress finishes before the thread acknowledges. threadIsSleep is
            // cleared first, so an acknowledgement left from an idle period does not count; the
            // bus is free only after the thread sets it true again.
            threadIsSleep = false;
            // The wait below has no timeout and ends only when threadIsSleep becomes true, which
            // Monitor does at the top of a pass. Calling this while Monitor is not looping blocks
            // the caller.
            requestSleep = true;
            while (threadIsSleep == false)  //Loop until the monitor thread sets threadIsSleep
            {
                DoEvents();     //Allow screen to update etc.
            }
        }
        /// <summary>
        /// Start threadloop
        /// </summary>
        public void StartMonitor()
        {
            // Clearing requestSleep lets the next Monitor pass go on to ping, provided isConnected
            // is still true.
            requestSleep = false;
            threadIsSleep = false;  //threadIsSleep will get set to true by the monitor thread
        }
        /// <summary>
        /// Event handle to update MSA table buffer when MSA table cell value is modified
        /// </summary>
        public void msaGrid_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // A hex-column edit that is not one byte in hex is refused, and the cell gets back the
            // value msaTable holds.
            byte value;
            // Only column 1 is validated. Byte.TryParse with HexNumber accepts values up to FF, so
            // "3F" passes while "100" (too large) and "G1" (not hex) fail.
            if (e.ColumnIndex == 1 && !byte.TryParse(msaGrid[1, e.RowIndex].Value.ToString(), System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // msaTable still holds the earlier text at this point, because the table is
                // updated only after the check passes.
                msaGrid[1, e.RowIndex].Value = msaTable.Rows[e.RowIndex][1];
                return;
            }
            // An accepted edit in any column is copied into msaTable as text. b_SaveMSA_Click and
            // b_writeMSAtoHW_Click both read msaTable, not the grid.
            msaTable.Rows[e.RowIndex][e.ColumnIndex] = msaGrid[e.ColumnIndex, e.RowIndex].Value.ToString();

            // Only a hex-column edit regenerates the decimal and ASCII columns. For example, "41"
            // becomes 65 and 'A'.
            if (e.ColumnIndex == 1) //Byte Hex
            {
                // Both derived cells are computed from the hex text just stored in msaTable, so
                // they always agree with column 1.
                msaGrid[2, e.RowIndex].Value = int.Parse(msaTable.Rows[e.RowIndex][e.ColumnIndex].ToString(), System.Globalization.NumberStyles.HexNumber); //Byte Dec
                msaGrid[3, e.RowIndex].Value = Convert.ToChar(int.Parse(msaTable.Rows[e.RowIndex][e.ColumnIndex].ToString(), System.Globalization.NumberStyles.HexNumber)); //Byte Ascii
            }
        }
        /// <summary>
        /// Capture SCL and SDA waveform from I2C bus
        /// </summary>
        private void btn_I2C_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a connection nothing is stopped or allocated, so there is no state to
                // restore on this return.
                if (!isConnected)
                {
                    MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // The sample count comes from the text box, and a non-numeric or negative entry
                // is refused before any capture starts.
                UInt32 n;
                if (!UInt32.TryParse(txt_nb_samples.Text, out n))
                {
                    MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // The cursor changes first so it shows while StopMonitor pumps messages waiting
                // for the monitor loop. The capture then runs with the loop idle.
                Cursor = System.Windows.Input.Cursors.Wait;
                StopMonitor();

                // These arrays are fields, so after the handler returns they still hold the last
                // capture for other members to use. Each has n entries.
                scl = new double[n];
                sda = new double[n];
                tempsda = new UInt16[n];
                tempscl = new UInt16[n];
                xaxis = new double[n];
                double sampleRate = 0;
                starts = new double[n];
                stops = new double[n];
                xAt1 = new double[n];
                ySDAat1 = new double[n];
                // nbEdge, nbrOfPackets and nbBits start at 0 and are filled by reference by the
                // wrapper and chart calls below, in that order.
                int nbEdge = 0;
                int nbrOfPackets = 0;
                int nbBits = 0;
                double highest = 0;
                string packetsInHex = "";
                // lastBitLength has a fixed 100 entries, whatever n is. I2C_Get_Packets receives
                // it, and UpdateList reads it.
                double[] lastBitLength = new double[100];

                // binaryData is a field and is sized to n. I2C_ConvertYdataToBinary fills it, and
                // UpdateList later reads it.
                binaryData = new int[n];
                //Read Configuration Status
                wrapper.I2C_Monitor_Config_Status(ref sampleRate);

                //Configurate the sampling rate
                int config = Periodsel.SelectedIndex + 1;
                // Periodsel index 0 is sent as config 1, index 1 as 2, and so on. sampleRate,
                // passed by reference, is then used as the time step between samples.
                wrapper.I2C_Monitor_Config((byte)config, ref sampleRate);

                // I2C_Monitor receives isFreeRun and fills tempscl and tempsda with n raw samples
                // each. They are converted below.
                wrapper.I2C_Monitor(isFreeRun, n, tempscl, tempsda);

                //Populating Lists
                // Each capture starts xaxisList, sdaList and sclList afresh. Those lists feed the
                // CSV export and the highest-point calculation.
                xaxisList.Clear();
                sdaList.Clear();
                sclList.Clear();
                // Worked example: with a sampleRate of 0.5, sample 4 lands at x = 2.0. A raw
                // reading of 4095 becomes 3.3 V, 2048 becomes about 1.650 V, and 0 stays 0 V.
                for (UInt32 i = 0; i < n; i++)
                {
                    xaxis[i] = i * sampleRate;
                    xaxisList.Add(xaxis[i]);
                    sda[i] = tempsda[i] * 3.3 / 4095;
                    sdaList.Add(sda[i]);
                    scl[i] = tempscl[i] * 3.3 / 4095;
                    sclList.Add(scl[i]);
                }

                //Export the waveforms to text files
                var filestreamSCL = new FileStream("i2cSCL.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                var filestreamSDA = new FileStream("i2cSDA.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                var filestreamX = new FileStream("i2cX.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                // FileMode.Create replaces i2cSDA.txt, i2cSCL.txt and i2cX.txt, relative to the
                // current directory, on every capture. Each file holds one value per line in
                // sample order, and disposing each StreamWriter also closes its FileStream.
                using (StreamWriter sr = new StreamWriter(filestreamSDA))
                    for (int i = 0; i < n; i++)
                    {
                        sr.WriteLine(sda[i]);
                    }
                using (StreamWriter sr = new StreamWriter(filestreamSCL))
                    for (int i = 0; i < n; i++)
                    {
                        sr.WriteLine(scl[i]);
                    }
                using (StreamWriter sr = new StreamWriter(filestreamX))
                    for (int i = 0; i < n; i++)
                    {
                        sr.WriteLine(xaxis[i]);
                    }

                //Getting Edges
                wrapper.I2C_Get_Edges(xaxis, scl, sda, (int)n, starts, stops, xAt1, ySDAat1, ref nbEdge);

                //Getting the highest point to draw the rectangles
                highest = sclList.Max();

                // Clear scichart
                sciChartI2C.sciChartSurfaceI2C.Annotations.Clear();

                //Drawing Edges on SciChart
                sciChartI2C.DrawEdges(starts, stops, xAt1, ySDAat1, nbEdge, highest, ref nbrOfPackets, ref nbBits);

                //Drawing the two waveforms on SciChart
                sciChartI2C.DrawSCL(xaxis, scl);
                // Annotations are cleared before DrawEdges, so only the new capture's edge
                // rectangles remain. The two traces are then drawn over them.
                sciChartI2C.DrawSDA("SDA", xaxis, sda);

                // This call relies on the order above. nbEdge comes from I2C_Get_Edges, and
                // nbrOfPackets comes from DrawEdges. 2.4 is passed as the threshold, the same
                // value btn_I2CSave_Click gives ConvertYdataToBinary.
                wrapper.I2C_ConvertYdataToBinary(xAt1, starts, ySDAat1, ref nbEdge, nbrOfPackets, 2.4, binaryData);

                // packetsInHex comes back as one string. UpdateList is given ',' as its separator
                // when it fills lbx_I2CPackets from that string, together with lastBitLength,
                // binaryData and xAt1.
                wrapper.I2C_Get_Packets(starts, nbrOfPackets, stops, nbBits, xAt1, binaryData, nbEdge, ref packetsInHex, lastBitLength);

                //Updating Packets List
                sciChartI2C.UpdateList(lbx_I2CPackets, packetsInHex, ',', lastBitLength, binaryData, xAt1);
                // Any stretching durations shown belong to an earlier clock-stretching run, so
                // they are cleared to keep the list in step with the new capture.
                lbx_StretchingDuration.Items.Clear();

                //Updating SciChart depending on the content of the Packets list (Updates when clicking on an Item in the list).
                if (lbx_I2CPackets.Items.Count > 0)
                {
                    // Index 0 is the first listed packet. With an empty list, the chart keeps the
                    // full view drawn above.
                    sciChartI2C.UpdateScichartView(0);
                }
                // The cursor and the monitor are restored here and in the catch, so the monitor
                // loop resumes whether or not the capture succeeded.
                Cursor = System.Windows.Input.Cursors.Arrow;
                StartMonitor();
            }

            catch (Exception)
            {
                // Every exception, including one from the text files or from Max on an empty
                // sample list, shows the lost-connection message. The monitor is restarted, so a
                // real disconnect will still be found by its pings.
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                Cursor = System.Windows.Input.Cursors.Arrow;
                StartMonitor();
            }
        }

        /// <summary>
        /// Automatically detect clock stretching on i2c waveform
        /// </summary>
        private void btn_ClockStretchingTest_Click(object sender, RoutedEventArgs e)
        {
            // The connection and sample-count checks match btn_I2C_Click and return before the
            // monitor is stopped.
            if (!isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            UInt32 n;
            if (!UInt32.TryParse(txt_nb_samples.Text, out n))
            {
                MessageBox.Show("Invalid value inputed.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            Cursor = System.Windows.Input.Cursors.Wait;
            StopMonitor();
            // Unlike btn_I2C_Click, these arrays are locals that hide the fields of the same
            // names. The fields keep the previous capture, while xaxisList, sdaList and sclList
            // are refilled from this one.
            double[] scl = new double[n];
            double[] sda = new double[n];
            UInt16[] tempsda = new UInt16[n];
            UInt16[] tempscl = new UInt16[n];
            double[] xaxis = new double[n];
            double sampleRate = 0;
            double[] starts = new double[n];
            double[] stops = new double[n];
            double[] xAt1 = new double[n];
            double[] ySDAat1 = new double[n];

            string packetsInHex = "";
            int nbEdge = 0;
            int nbrOfPackets = 0;
            int nbBits = 0;
            // stretchingDuration is sized to n, but only the first nbEdge entries are read by the
            // loop at the end.
            double[] stretchingDuration = new double[n];
            double[] lastBitLength = new double[100];
            int[] binaryData = new int[n];

            double highest = 0;

            //Read Configuration Status
            wrapper.I2C_Monitor_Config_Status(ref sampleRate);

            //Configurate the sampling rate
            int config = Periodsel.SelectedIndex + 1;
            wrapper.I2C_Monitor_Config((byte)config, ref sampleRate);

            wrapper.I2C_Monitor(isFreeRun, n, tempscl, tempsda);

            //Converting to Volts(v)
            xaxisList.Clear();
            sdaList.Clear();
            sclList.Clear();
            // The time axis and the voltage scaling are the same as in btn_I2C_Click, e.g. raw
            // 2048 gives about 1.650 V.
            for (UInt32 i = 0; i < n; i++)
            {
                xaxis[i] = i * sampleRate;
                xaxisList.Add(xaxis[i]);

                sda[i] = tempsda[i] * 3.3 / 4095;
                sdaList.Add(sda[i]);
                scl[i] = tempscl[i] * 3.3 / 4095;
                sclList.Add(scl[i]);
            }

            //Export the waveforms to text files
            var filestreamSCL = new FileStream("i2cSCL.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            var filestreamSDA = new FileStream("i2cSDA.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            var filestreamX = new FileStream("i2cX.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            // The same three text files as btn_I2C_Click are overwritten, one value per line.
            using (StreamWriter sr = new StreamWriter(filestreamSDA))
                for (int i = 0; i < n; i++)
                {
                    sr.WriteLine(sda[i]);
                }
            using (StreamWriter sr = new StreamWriter(filestreamSCL))
                for (int i = 0; i < n; i++)
                {
                    sr.WriteLine(scl[i]);
                }
            using (StreamWriter sr = new StreamWriter(filestreamX))
                for (int i = 0; i < n; i++)
                {
                    sr.WriteLine(xaxis[i]);
                }

            //Getting Edges
            wrapper.I2C_Get_Edges(xaxis, scl, sda, (int)n, starts, stops, xAt1, ySDAat1, ref nbEdge);

            //Getting the highest point to draw the rectangles
            highest = sclList.Max();

            // Clear scichart
            sciChartI2C.sciChartSurfaceI2C.Annotations.Clear();

            //Drawing Edges on SciChart
            sciChartI2C.DrawEdges(starts, stops, xAt1, ySDAat1, nbEdge, highest, ref nbrOfPackets, ref nbBits);

            //Drawing the two waveforms on SciChart
            sciChartI2C.DrawSCL(xaxis, scl);
            sciChartI2C.DrawSDA("SDA", xaxis, sda);

            // As in btn_I2C_Click, these calls depend on nbEdge from I2C_Get_Edges and on
            // nbrOfPackets and nbBits from DrawEdges, so their order must stay.
            wrapper.I2C_ConvertYdataToBinary(xAt1, starts, ySDAat1, ref nbEdge, nbrOfPackets, 2.4, binaryData);

            wrapper.I2C_Get_Packets(starts, nbrOfPackets, stops, nbBits, xAt1, binaryData, nbEdge, ref packetsInHex, lastBitLength);

            // this.stretchingDuration is the field, which is replaced by a zero-filled array of
            // nbEdge entries. The local of the same name is the one that receives the analysis
            // below.
            this.stretchingDuration = new double[nbEdge];

            //Updating Packets List
            sciChartI2C.UpdateList(lbx_I2CPackets, packetsInHex, ',', lastBitLength, binaryData, xAt1);

            //Updating SciChart depending on the content of the Packets list (Updates when clicking on an Item in the list).
            if (lbx_I2CPackets.Items.Count > 0)
            {
                sciChartI2C.UpdateScichartView(0);
            }

            //Performing the automatic clock stretching analysis and saving it to a list.
            wrapper.I2C_ClockStretching(sampleRate, starts, nbrOfPackets, stops, nbBits, xAt1, nbEdge, stretchingDuration);

            // Earlier results are cleared before the new durations are listed.
            lbx_StretchingDuration.Items.Clear();
            for (int i = 0; i < nbEdge; i++)
            {
                // Listing stops at the first zero, so results are taken as packed from the start.
                // For example, {1.234, 0.5, 0, 2.0} lists "1.23" and "0.50" only.
                if (stretchingDuration[i] == 0)
                    break;
                // "0.00" rounds to two decimals using the current culture's decimal separator.
                lbx_StretchingDuration.Items.Add(stretchingDuration[i].ToString("0.00"));
            }

            // The cursor and the monitor are restored only at the end of the normal path.
            Cursor = System.Windows.Input.Cursors.Arrow;
            StartMonitor();
        }

        /// <summary>
        /// Save I2C packets and waveform to selected csv file
        /// </summary>
        private void btn_I2CSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty xaxisList means no capture has filled the lists. The check runs before
            // StopMonitor, so this return has nothing to restore.
            if(xaxisList.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("No data to save.", "Empty Data");
                return;
            }
            StopMonitor();

            StreamWriter sr;
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog()
            {
                DefaultExt = ".csv",
                Filter = "Comma Separated Values (.csv)|*.csv"
            };
            // The default names run "I2C Data", "I2C Data1", "I2C Data2" and so on. saveCounter
            // rises only after a confirmed dialog, so cancelling does not move it on.
            if (saveCounter != 0)
            {
                saveFileDialog.FileName = "I2C Data" + saveCounter;
            }
            else
            {
                saveFileDialog.FileName = "I2C Data";
            }

            // ShowDialog returns a nullable bool, cast here. A cancel restarts the monitor stopped
            // above before returning.
            if ((bool)saveFileDialog.ShowDialog())
            {
                Application.Current.Dispatcher.Invoke(
                    new System.Action(() =>
                    {
                        Cursor = System.Windows.Input.Cursors.Wait;
                    }));
            }
            else
            {
                StartMonitor();
                return;
            }

            saveCounter++;

            // Any ".csv" in the name is removed and the extension is appended once, so the file
            // always ends in .csv.
            sr = new System.IO.StreamWriter(new FileStream((saveFileDialog.FileName.Replace(".csv", "") + ".csv"), FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.ASCII);
            // The "s" format writes a sortable local timestamp, yyyy-MM-ddTHH:mm:ss.
            sr.WriteLine(DateTime.Now.ToString("s"));
            sr.WriteLine("I2C Captured Packets");
            // Each packet list item is written through its string form, one per line, ahead of the
            // sample table.
            for (int j = 0; j < lbx_I2CPackets.Items.Count; j++)
            {
                sr.WriteLine(lbx_I2CPackets.Items[j]);
            }

            sr.WriteLine("I2C Binary Data");
            sr.WriteLine("X-axis, SCL, SDA, Binary");
            // The row count comes from xaxisList, and sclList and sdaList have the same length
            // because one loop fills all three. The Binary column compares SDA with 2.4: 3.1 V
            // gives 1, and exactly 2.4 V gives 0 because the test is strictly greater.
            for (int i = 0; i < xaxisList.Count; i++)
            {
                var line = xaxisList[i] + "," + sclList[i] + "," + sdaList[i] + "," + ConvertYdataToBinary(sdaList, 2.4)[i];
                // Line breaks are turned into spaces so each sample stays on a single CSV row.
                sr.WriteLine(line.Replace('\n', ' ').Replace('\r', ' '));
            }
            // Flush and Close finish the file before the cursor and the monitor are restored.
            sr.Flush();
            sr.Close();
            Cursor = System.Windows.Input.Cursors.Arrow;
            StartMonitor();
        }

        /// <summary>
        /// Maps each value to 1 when it is strictly above threshold and to 0 otherwise, keeping
        /// length and order; an empty list gives an empty result. btn_I2CSave_Click passes SDA
        /// voltages here, e.g. {0.1, 2.5, 2.4} with 2.4 gives {0, 1, 0}.
        /// </summary>
        public List<int> ConvertYdataToBinary(List<double> xAt1, double threshold)
        {
            List<int> binaryData = new List<int>();
            for (int i = 0; i < xAt1.Count; i++)
            {
                if (xAt1[i] > threshold)
                {
                    binaryData.Add(1);
                }
                else
                {
                    binaryData.Add(0);
                }
            }
            return binaryData;
        }

        /// <summary>
        /// Clear all the voltage cursors on VCC waveform
        /// </summary>
        private void btn_ClearVCC_Click(object sender, RoutedEventArgs e)
        {
            sciChartVCC.ClearAnnotations();
        }

        private void about_Click(object sender, RoutedEventArgs e)
        {
            // Show opens the box without blocking, so the main window stays usable while it is
            // open.
            AboutBox about = new AboutBox();
            about.Show();
        }

        /// <summary>
        /// Refresh MSA Table by reading the data by from the board using the I2C read commands
        /// </summary>
        private void b_RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The table is refreshed only for devId 0, 1, 3 and 4. For any other id the
                // handler does nothing.
                if (devId == 0 || devId == 1 || devId == 3 || devId == 4)
                {
                    byte[] buf = new byte[32];
                    // do not change if disconnected
                    if (!isConnected)
                        return;
                    StopMonitor();
                    // softwarePause stays true for the whole read and is cleared after the monitor
                    // restarts.
                    softwarePause = true;
                    if (cb_i2c.SelectedIndex == 1)  //Host Mode
                    {
                        for (int i = 0; i < 640; i += 32)  //Go through 640 addr in the analyzer, 32 bytes at a time
                        {
                            // Rows go in blocks of 32, and since 32 divides 128 a page change
                            // always falls on a block start. For i = 256 the page byte is (256 /
                            // 128) - 1 = 1 and the read address is (256 % 128) + 128 = 128, so
                            // rows 128–255, 256–383 and so on up to 639 come from pages 0 to 3 at
                            // addresses 128–255.
                            if (i % 128 == 0 && i != 0)
                            {
                                wrapper.I2C_Master_Write(0xA0, 0x7F, (byte)((i / 128) - 1)); //Change EEPROM page to read from
                            }

                            buf = new byte[32];

                            wrapper.I2C_Master_Read(0xA0,
                                (byte)(i < 128 ?
                                    i :
                                    (i % 128) + 128)    //Transform the expected index for read address, if it is upper page or not
                                , ref buf);
                            
                            // msaTable needs at least 640 rows. X2 gives two uppercase hex digits,
                            // e.g. 10 becomes "0A", and columns 2 and 3 are rebuilt from that
                            // text.
                            for (var j = 0; j < 32; j++) //Update the memory map grid
                            {
                                msaTable.Rows[i + j][1] = buf[j].ToString("X2");
                                msaTable.Rows[i + j][2] = int.Parse(msaTable.Rows[i + j][1].ToString(), System.Globalization.NumberStyles.HexNumber);
                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(), System.Globalization.NumberStyles.HexNumber));
                            }
                        }
                    }
                    else if (cb_i2c.SelectedIndex == 0)  //Slave EEPROM Mode
                    {
                        // Slave mode reads one byte per call and uses the same page and address
                        // mapping as host mode, e.g. row 300 is page 1 at address 172.
                        for (int i = 0; i < 640; i++)   //Go through 640 addr, 1 byte at a time
                        {
                            if (i % 128 == 0 && i != 0)
                            {
                                wrapper.I2C_Slave_EEPROM_Write(0x7F, (byte)((i / 128) - 1), 0xA0);  //Change EEPROM page to write to
                            }

                            buf = new byte[1];

                            wrapper.I2C_Slave_EEPROM_Read((byte)(i < 128 ? i : ((i % 128) + 128)), ref buf, 0xA0);

                            msaTable.Rows[i][1] = buf[0].ToString("X2");
                            msaTable.Rows[i][2] = int.Parse(msaTable.Rows[i][1].ToString(), System.Globalization.NumberStyles.HexNumber);
                            msaTable.Rows[i][3] = Convert.ToChar(int.Parse(msaTable.Rows[i][1].ToString(), System.Globalization.NumberStyles.HexNumber));
                        }
                    }
                    else
                        return;

                    // The grid is bound to a copy. Its edits reach msaTable only through
                    // msaGrid_CellValueChanged.
                    msaGrid.DataSource = msaTable.Copy();

                    // The monitor restarts before softwarePause is cleared.
                    StartMonitor();
                    softwarePause = false;
                }
            }
            catch (Exception)
            {
                // An exception shows the lost-connection message.
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Connect to or disconnect from the analyzer
        /// </summary>
        private void b_Connect_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no analyzer type is chosen, and the handler stops before
            // touching the port.
            if (dev_id.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show("Please Select an Analyzer", "Device Selection");
                return;
            }

            try
            {
                byte busDirection = 0;
                byte signalMode = 0;
                // The failure counter is reset on both connect and disconnect, so the next session
                // starts counting from zero.
                usbConTimesLost = 0;
                if (isConnected)
                {
                    // State changes only when CloseUSBPort reports success. Otherwise the window
                    // stays in the connected state.
                    if (wrapper.CloseUSBPort())
                    {
                        isConnected = false;
                        enableMonitor[0] = false;
                        b_connect.Content = "Connect";
                        dev_id.IsEnabled = true;
                        // RefreshStateMachineTest runs after a disconnect for every wrapper type
                        // except ML4099.
                        if (wrapper.type != AnalyzerAPIWrapper.AnalyzerType.ML4099)
                        {
                            RefreshStateMachineTest();
                        }
                    }
                }
                else
                {
                    // The device checks below are separate if statements taken in order. A
                    // successful ping in the 0/1 and 2 branches replaces devId with
                    // fwInfo.FWDeviceID, so later checks test the firmware's id.
                    if (devId == 0 || devId == 1)
                    {
                        if (wrapper.OpenUSBPort())
                        {
                            isConnected = true;
                            // In this handler, only this branch sets enableMonitor[0], so Monitor
                            // pings after connects taken through devId 0 or 1.
                            enableMonitor[0] = true;
                            b_connect.Content = "Disconnect";
                            dev_id.IsEnabled = false;

                            if (wrapper.Ping(ref fwInfo))
                            {
                                devId = fwInfo.FWDeviceID;
                                fwrev = fwInfo.FWRev;
                                // devId 0 with firmware 22 or lower hides the config tab, and
                                // firmware 23 or devId 1 shows it. devId 0 with firmware above 23
                                // leaves the tab as it was.
                                if (devId == 0 && fwrev <= 22)
                                {
                                    I2CConfig_tab.Visibility = Visibility.Collapsed;
                                }
                                if ((devId == 0 && fwrev == 23) || devId == 1)
                                {
                                    I2CConfig_tab.Visibility = Visibility.Visible;
                                }
                            }
                            // The bus direction byte is used both as the cb_i2c index and as
                            // AnalyzerState, so the combo order must match that enum.
                            wrapper.I2C_Bus_Direction_Status(ref busDirection);
                            cb_i2c.SelectedIndex = busDirection;
                            AnalyzerState = (ANALYZERSTATE)busDirection;
                            WarningTextVisibility = true;
                            // Signal channels 0, 2, 3 and 4 are kept in the init fields before
                            // being cast to combo indexes. Channel 1 goes through the local
                            // signalMode.
                            wrapper.Sig_Mode_Status(0, ref initModPrsMode);
                            cb_modprs.SelectedIndex = (int)initModPrsMode;
                            wrapper.Sig_Mode_Status(1, ref signalMode);
                            cb_intl.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(2, ref initLowPwrSMode);
                            cb_lpmode.SelectedIndex = (int)initLowPwrSMode;
                            wrapper.Sig_Mode_Status(3, ref initResetSMode);
                            cb_reset.SelectedIndex = (int)initResetSMode;
                            wrapper.Sig_Mode_Status(4, ref initModSelLMode);
                            cb_modsel.SelectedIndex = (int)initModSelLMode;
                            // The refresh handler is called directly with null sender and args.
                            btn_Refresh_Click(null, null);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to connect to the Analyzer, please check the connection or the selected device type", "Connection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }
                    }
                    // For devId 2 the config tab is always shown, and channels 0 to 5 are read
                    // into six combos.
                    if (devId == 2)
                    {
                        if (wrapper.OpenUSBPort())
                        {
                            isConnected = true;
                            b_connect.Content = "Disconnect";
                            dev_id.IsEnabled = false;
                            if (wrapper.Ping(ref fwInfo))
                            {
                                devId = fwInfo.FWDeviceID;
                                fwrev = fwInfo.FWRev;
                            }
                            I2CConfig_tab.Visibility = Visibility.Visible;
                            wrapper.I2C_Bus_Direction_Status(ref busDirection);
                            cb_i2c.SelectedIndex = busDirection;
                            AnalyzerState = (ANALYZERSTATE)busDirection;
                            WarningTextVisibility = true;
                            wrapper.Sig_Mode_Status(0, ref signalMode);
                            cb_txfault.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(1, ref signalMode);
                            cb_rs0.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(2, ref signalMode);
                            cb_rs1.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(3, ref signalMode);
                            cb_modabs.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(4, ref signalMode);
                            cb_rxlos.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(5, ref signalMode);
                            cb_txdis.SelectedIndex = signalMode;
                            btn_RefreshSFP_Click(null, null);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to connect to the Analyzer, please check the connection or the selected device type", "Connection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }
                    }
                    // For devId 3 the firmware revision is divided by 10. devId is not replaced
                    // from the firmware here, and dev_id stays enabled.
                    if (devId == 3)
                    {
                        if (wrapper.OpenUSBPort())
                        {
                            isConnected = true;
                            b_connect.Content = "Disconnect";
                            if (wrapper.Ping(ref fwInfo))
                            {
                                fwrev = fwInfo.FWRev / 10;
                            }
                            I2CConfig_tab.Visibility = Visibility.Visible;
                            wrapper.I2C_Bus_Direction_Status(ref busDirection);
                            cb_i2c.SelectedIndex = busDirection;
                            AnalyzerState = (ANALYZERSTATE)busDirection;
                            WarningTextVisibility = true;
                            wrapper.Sig_Mode_Status(0, ref signalMode);
                            cb_LPWnPRSn.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(1, ref signalMode);
                            cb_INTRSTn.SelectedIndex = signalMode;
                            btn_Refresh_Click(null, null);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to connect to the Analyzer, please check the connection or the selected device type", "Connection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }
                    }
                    // devId 4 reads signal channels 0 to 13, one per combo, then refreshes through
                    // btn_RefreshSFPDD_Click.
                    if (devId == 4)
                    {
                        if (wrapper.OpenUSBPort())
                        {
                            isConnected = true;
                            b_connect.Content = "Disconnect";
                            if (wrapper.Ping(ref fwInfo))
                            {
                                fwrev = fwInfo.FWRev / 10;
                            }
                            I2CConfig_tab.Visibility = Visibility.Visible;
                            wrapper.I2C_Bus_Direction_Status(ref busDirection);
                            cb_i2c.SelectedIndex = busDirection;
                            AnalyzerState = (ANALYZERSTATE)busDirection;
                            WarningTextVisibility = true;
                            wrapper.Sig_Mode_Status(0, ref signalMode);
                            cb_txfault1.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(1, ref signalMode);
                            cb_txdis1.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(2, ref signalMode);
                            cb_modabs1.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(3, ref signalMode);
                            cb_rs01.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(4, ref signalMode);
                            cb_rxlos1.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(5, ref signalMode);
                            cb_rs11.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(6, ref signalMode);
                            cb_rs1dd.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(7, ref signalMode);
                            cb_rxlosdd.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(8, ref signalMode);
                            cb_rs0dd.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(9, ref signalMode);
                            cb_resetl.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(10, ref signalMode);
                            cb_lpmodedd.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(11, ref signalMode);
                            cb_epps.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(12, ref signalMode);
                            cb_txdisdd.SelectedIndex = signalMode;
                            wrapper.Sig_Mode_Status(13, ref signalMode);
                            cb_txfaultdd_intldd.SelectedIndex = signalMode;
                            btn_RefreshSFPDD_Click(null, null);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to connect to the Analyzer, please check the connection or the selected device type", "Connection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during connect or disconnect shows its own message.
                MessageBox.Show(ex.Message, "Connection error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Load QSFP MSA csv file and update MSA Table
        /// </summary>
        private void b_LoadMSA_Click_1(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Comma Separated Values (.csv)|*.csv";
            StreamReader reader;
            // A cancel returns before the file is opened or the monitor is stopped.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;
            // The file is opened before the monitor is stopped.
            reader = new StreamReader(openFileDialog.FileName);
            string[] values;
            int parsedValue = 0;
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;

            StopMonitor();
            softwarePause = true;

            // The three skipped lines match the timestamp, title and column header that
            // b_SaveMSA_Click writes.
            reader.ReadLine(); //Skip first line
            reader.ReadLine(); //Skip second line
            reader.ReadLine(); //Skip third line

            int j = 0;
            for (int i = 0; i < 640; i++)
            {
                // Exactly 640 data lines are expected. A missing line or hex field counts as a
                // non-hex value below.
                values = (reader.ReadLine() ?? "").Split(',');

                // The second field is expected as "0x3F". Remove(0, 2) drops the prefix to give
                // "3F", and a field shorter than two characters becomes empty.
                msaTable.Rows[j][1] = values.Length > 1 && values[1].Length > 1 ? values[1].Remove(0, 2) : "";
                // Hex is parsed as an int, so "3F" gives 63 and an empty field fails. Rows before
                // a bad line keep their new values in msaTable, but the grid is not rebound.
                if (!int.TryParse(msaTable.Rows[j][1].ToString(), System.Globalization.NumberStyles.HexNumber, culture, out parsedValue))
                {
                    System.Windows.MessageBox.Show("Invalid File format.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    reader.Close();
                    StartMonitor();
                    softwarePause = false;
                    return;
                }
                msaTable.Rows[j][2] = int.Parse(msaTable.Rows[j][1].ToString(), System.Globalization.NumberStyles.HexNumber);
                // The character column holds the parsed value as a character, e.g. 65 gives 'A'.
                msaTable.Rows[j][3] = Convert.ToChar(int.Parse(msaTable.Rows[j][1].ToString(), System.Globalization.NumberStyles.HexNumber));
                j++;
            }
            // The grid is rebound to a fresh copy only after all 640 rows have parsed.
            msaGrid.DataSource = msaTable.Copy();

            reader.Close();
            StartMonitor();
            softwarePause = false;
        }

        /// <summary>
        /// Save MSA data to QSFP MSA csv file
        /// </summary>
        private void b_SaveMSA_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog1 = new System.Windows.Forms.SaveFileDialog()
            {
                DefaultExt = ".csv",
                Filter = "Comma Separated Values (.csv)|*.csv",
            };

            // Only file output follows, so the monitor is not stopped.
            if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            // Any ".csv" in the chosen name is removed and the extension is added once.
            StreamWriter sr = new System.IO.StreamWriter(new FileStream((saveFileDialog1.FileName.Replace(".csv", "") + ".csv"), FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.ASCII);
            // DateTime.Now is written in the current culture's default format, unlike the "s"
            // format used for I2C saves.
            sr.WriteLine(DateTime.Now);
            sr.WriteLine("QSFP MSA");
            // With this header, three lines come before the data, matching the three that
            // b_LoadMSA_Click_1 skips.
            sr.WriteLine("Address, Hex, Decimal, ASCII, MSA Description");

            for (int i = 0; i < 640; i++)
            {
                // The row order is address, "0x" plus hex, decimal, character and description.
                // Byte 0A's character column holds a line feed, which the Replace below turns into
                // a space.
                var line = (msaTable.Rows[i][0].ToString() + ",0x" + msaTable.Rows[i][1].ToString() + "," + msaTable.Rows[i][2].ToString() + "," + msaTable.Rows[i][3].ToString() + "," + msaTable.Rows[i][4].ToString());
                sr.WriteLine(line.Replace('\n', ' ').Replace('\r', ' '));
            }
            sr.Flush();
            sr.Close();
        }

        /// <summary>
        /// Write MSA table changes to the board by slave or host I2C commands
        /// </summary>
        private void b_writeMSAtoHW_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                // Without a connection the handler returns without a message and without stopping
                // the monitor.
                return;
            }
            // The monitor is stopped before the device check, so for other devIds it is simply
            // stopped and restarted.
            StopMonitor();

            if (devId == 0 || devId == 1 || devId == 3 || devId == 4)
            {
                if (cb_i2c.SelectedIndex == 1)  //Host
                {
                    // Each row is written with the same paging as the reads. For i = 300, page 1
                    // was set at i = 256, and the byte goes to address (300 % 128) + 128 = 172.
                    for (int i = 0; i < 640; i++)
                    {
                        if (i % 128 == 0 && i != 0)
                        {
                            wrapper.I2C_Master_Write(0xA0, 0x7F, (byte)((i / 128) - 1));
                        }

                        wrapper.I2C_Master_Write(0xA0, (byte)(i < 128 ? i : ((i % 128) + 128)), byte.Parse(msaTable.Rows[i][1].ToString(), System.Globalization.NumberStyles.HexNumber));
                        // The 5 ms pause after every byte makes a full 640-byte write take at
                        // least about 3.2 seconds.
                        System.Threading.Thread.Sleep(5);
                    }
                }
                else if (cb_i2c.SelectedIndex == 0)  //Slave
                {
                    for (int i = 0; i < 640; i++)
                    {
                        if (i % 128 == 0 && i != 0)
                        {
                            // Slave mode changes page at every 128th row, just like host mode,
                            // before the byte for that row is written.
                            wrapper.I2C_Slave_EEPROM_Write(0x7F, (byte)((i / 128) - 1), 0xA0);
                        }
                        wrapper.I2C_Slave_EEPROM_Write((byte)(i < 128 ? i : (i % 128) + 128), byte.Parse(msaTable.Rows[i][1].ToString(), System.Globalization.NumberStyles.HexNumber), 0xA0);
                        System.Threading.Thread.Sleep(5);
                    }
                }
            }

            StartMonitor();
        }

        private void btn_setPageNum_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Device id 2 reads the SFP page box and every other id reads tbox_pageNum.
                // Convert.ToByte accepts decimal 0 to 255, and other text throws into the catch
                // below.
                if (fwInfo.FWDeviceID == 2)
                {
                    MemPage = Convert.ToByte(tbox_pageNumSFP.Text);
                }
                else
                {
                    MemPage = Convert.ToByte(tbox_pageNum.Text);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ZALVITEC Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void rb_UpperPage00_Checked(object sender, RoutedEventArgs e)
        {
            // Checked events raised before the window has loaded are ignored.
            if (this.IsLoaded)
            {
                // Both branches set MemPage to 0. They differ only in which page box and button
                // are cleared and disabled.
                if (fwInfo.FWDeviceID == 0 || fwInfo.FWDeviceID == 1 || fwInfo.FWDeviceID == 3 || fwInfo.FWDeviceID == 4)
                {
                    MemPage = 0x00;
                    tbox_pageNum.Clear();
                    tbox_pageNum.IsEnabled = false;
                    btn_setPageNum.IsEnabled = false;
                }
                else
                {
                    MemPage = 0x00;
                    tbox_pageNumSFP.Clear();
                    tbox_pageNumSFP.IsEnabled = false;
                    btn_setPageNum1.IsEnabled = false;
                }
            }
        }
    }
}
