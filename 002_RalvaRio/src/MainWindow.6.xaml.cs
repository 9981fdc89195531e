/*
 * Reads and writes bytes of a paged EEPROM-style memory at I2C address 0xA0 through the analyzer
 * wrapper, and handles the related tab, bus mode and display controls. The page radio buttons set
 * MemPage. Each single or multi-byte access first writes MemPage to register 127 to select the
 * page, then touches the byte, either as bus initiator (I2C_Master_*) or through the analyzer's
 * target EEPROM (I2C_Slave_EEPROM_*), as cb_i2c selects. Bus accesses are bracketed by StopMonitor
 * and StartMonitor. Range reads become formatted list rows, which the save handler turns back into
 * CSV lines. Tab and mode changes send a direction byte to the analyzer and start or stop the
 * monitor.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Globalization;

using AnalyzerAPIWrapper;
using System.Windows.Threading;
using Microsoft.Win32;
namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 

    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region ANALYZERSTATE
        /// <summary>
        /// Sent as the bus direction byte while the state machine tab is selected, in place of the
        /// (byte)AnalyzerState value used on every other tab.
        /// </summary>
        private const byte I2C_DIRECTION_ANALYZER_AS_STATEMACHINE_TEST = 0x01;      //analyzer will act as a state machine test
        #endregion

        /// <summary>
        /// Sets MemPage, the page number that the byte and range handlers write to register 127
        /// before each access. The setting applies to the reads and writes that come after it.
        /// </summary>
        private void rb_UpperPage01_Checked(object sender, RoutedEventArgs e)
        {
            // Device ids 0, 1, 3 and 4 use the tbox_pageNum controls, and SFP (2) the SFP ones. A
            // fixed page disables custom page entry, and rb_none enables it again.
            if (fwInfo.FWDeviceID == 0 || fwInfo.FWDeviceID == 1 || fwInfo.FWDeviceID == 3 || fwInfo.FWDeviceID == 4)
            {
                MemPage = 1;
                tbox_pageNum.Clear();
                tbox_pageNum.IsEnabled = false;
                btn_setPageNum.IsEnabled = false;
            }
            else
            {
                MemPage = 1;
                tbox_pageNumSFP.Clear();
                tbox_pageNumSFP.IsEnabled = false;
                btn_setPageNum1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same pattern as rb_UpperPage01_Checked, but selects page 2.
        /// </summary>
        private void rb_UpperPage02_Checked(object sender, RoutedEventArgs e)
        {
            if (fwInfo.FWDeviceID == 0 || fwInfo.FWDeviceID == 1 || fwInfo.FWDeviceID == 3 || fwInfo.FWDeviceID == 4)
            {
                MemPage = 2;
                tbox_pageNum.Clear();
                tbox_pageNum.IsEnabled = false;
                btn_setPageNum.IsEnabled = false;
            }
            else
            {
                MemPage = 2;
                tbox_pageNumSFP.Clear();
                tbox_pageNumSFP.IsEnabled = false;
                btn_setPageNum1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same pattern again, for page 3.
        /// </summary>
        private void rb_UpperPage03_Checked(object sender, RoutedEventArgs e)
        {
            if (fwInfo.FWDeviceID == 0 || fwInfo.FWDeviceID == 1 || fwInfo.FWDeviceID == 3 || fwInfo.FWDeviceID == 4)
            {
                MemPage = 3;
                tbox_pageNum.Clear();
                tbox_pageNum.IsEnabled = false;
                btn_setPageNum.IsEnabled = false;
            }
            else
            {
                MemPage = 3;
                tbox_pageNumSFP.Clear();
                tbox_pageNumSFP.IsEnabled = false;
                btn_setPageNum1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only re-enables custom page entry and leaves MemPage unchanged, so the last page chosen
        /// stays in effect until a page is set from the text box.
        /// </summary>
        private void rb_none_Checked(object sender, RoutedEventArgs e)
        {
            if (fwInfo.FWDeviceID == 0 || fwInfo.FWDeviceID == 1 || fwInfo.FWDeviceID == 3 || fwInfo.FWDeviceID == 4)
            {
                tbox_pageNum.IsEnabled = true;
                btn_setPageNum.IsEnabled = true;
            }
            else
            {
                tbox_pageNumSFP.IsEnabled = true;
                btn_setPageNum1.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true only for decimal text from 0 to 255 inclusive. For example "255" passes,
        /// while "256", "-1" and "" fail. The ref text is not changed, and callers parse the
        /// control text again after this check passes.
        /// </summary>
        private Boolean VerifyAddress(ref string textEntry)
        {
            int value = 0;
            if (textEntry.Length < 1)
            {
                return (false);
            }

            // Callers pass decimal text; text that is not a whole number is rejected like an
            // address out of range.
            if (!int.TryParse(textEntry, out value) || (value < 0) || (value > 255))
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Accepts 0 to 400 inclusive. Empty text returns false before any conversion is attempted.
        /// </summary>
        private Boolean VerifySpeed(ref string textEntry)
        {
            int value = 0;
            if (textEntry.Length < 1)
            {
                return (false);
            }

            value = System.Convert.ToUInt16(textEntry);
            if ((value < 0) || (value > 400))
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Converts hex text to binary digits with no leading zeros, so "0A" gives "1010". Callers
        /// pad the result to 8 characters ("00001010").
        /// </summary>
        public string hex2binary(string hexvalue)
        {
            var output = Convert.ToString(Convert.ToInt32(hexvalue,16), 2);
            return (output);
        }

        /// <summary>
        /// Parses bare hex digits, so "FF" gives 255. NumberStyles.HexNumber does not accept a "0x"
        /// prefix.
        /// </summary>
        public Int32 StringIntoValue(string textvalue)
        {
            Int32 c = Int32.Parse(textvalue, System.Globalization.NumberStyles.HexNumber);
            return (c);
        }

        private void b_ReadSingleByte_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The monitor is stopped before any bus traffic and restarted at the end on every path
            // past the connection check, including an invalid address.
            StopMonitor();
            byte adr = 0;
            var bcopy = new byte[1];
            string aRange = tb_ByteAddressDecimal.Text;
            if (VerifyAddress(ref aRange))
            {
                // Bus access happens only for device ids 0, 1, 3 and 4. For any other id the
                // handler falls through and only restarts the monitor.
                if (devId == 0 || devId == 1 || devId == 3 || devId == 4)
                {
                    if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.INITIATOR)
                    {
                        // Writing MemPage to register 127 selects the upper memory page before the
                        // byte read. The 100 ms pause gives the device time before the next
                        // transaction.
                        wrapper.I2C_Master_Write(0xA0, 127, MemPage);
                        System.Threading.Thread.Sleep(100);
                        adr = Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal.Text));
                        wrapper.I2C_Master_Read(0xA0, adr, ref bcopy);
                        System.Threading.Thread.Sleep(100);
                        // The byte is shown as two hex digits and as 8 binary digits. For example
                        // 0x05 shows as "05" and "00000101".
                        tb_SingleByteHexadecimal.Text = bcopy[0].ToString("X2");
                        tb_SingleByteMEmoryContentbinary.Text = hex2binary(tb_SingleByteHexadecimal.Text).PadLeft(8, Convert.ToChar("0"));
                        StringIntoValue(tb_SingleByteHexadecimal.Text);
                    }
                    else if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.TARGET)
                    {
                        // In target mode the page byte is stored at offset 0x7F of the analyzer's
                        // own EEPROM image for address 0xA0, and the byte is then read from that
                        // image.
                        wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA0);
                        System.Threading.Thread.Sleep(100);
                        adr = Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal.Text));
                        wrapper.I2C_Slave_EEPROM_Read(adr, ref bcopy, 0xA0);
                        System.Threading.Thread.Sleep(100);
                        tb_SingleByteHexadecimal.Text = bcopy[0].ToString("X2");
                        tb_SingleByteMEmoryContentbinary.Text = hex2binary(tb_SingleByteHexadecimal.Text).PadLeft(8, Convert.ToChar("0"));
                        StringIntoValue(tb_SingleByteHexadecimal.Text);
                    }
                }
            }
            else
            {
                tb_ByteAddressDecimal.Text = "";
                System.Windows.MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            StartMonitor();
        }

        private void b_WriteSingleByte_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            StopMonitor();
            byte adr = 0;
            byte dta = 0;
            string aRange = tb_ByteAddressDecimal.Text;
            // At least two characters are required, and only the first two are written as hex:
            // "1F3" writes 0x1F. Two characters that are not hex count as insufficient data.
            if (tb_SingleByteHexadecimal.Text.Length > 1 && byte.TryParse(tb_SingleByteHexadecimal.Text.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out dta))
            {
                if (VerifyAddress(ref aRange))
                {
                    // The data byte was parsed above. Here the decimal address text is converted
                    // once it has passed VerifyAddress.
                    adr = Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal.Text));
                    if (devId == 0 || devId == 1 || devId == 3 || devId == 4)
                    {
                        if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.INITIATOR)
                        {
                            // The page select and the data write are sent back to back, without
                            // the pauses used by the single-byte read.
                            wrapper.I2C_Master_Write(0xA0, 127, MemPage);
                            wrapper.I2C_Master_Write(0xA0, adr, dta);
                        }
                        else if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.TARGET)
                        {
                            // Target mode: the arguments are offset, value and device address, so
                            // the first call stores MemPage at 0x7F and the second stores dta at
                            // adr.
                            wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA0);
                            wrapper.I2C_Slave_EEPROM_Write(adr, dta, 0xA0);
                        }
                    }
                }
                else
                {
                    tb_ByteAddressDecimal.Text = "";
                    System.Windows.MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Insufficient Data to Write", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
          
            StartMonitor();
        }
     
        private void b_ReadMultiByte_Click(object sender, RoutedEventArgs e)
        {
            if (!isConnected)
            {
                System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            byte address;
            byte[] bytearray = new byte[1];
            int range_cnt;
            int adr_cur;
            int i;

            string disp_str;

            string strStartAddress = tb_StartingAddressDecimal.Text;
            string strEndAddress = tb_EndAddress.Text;

            // Unlike the single-byte handlers, the monitor is stopped only after the connection
            // check, so a disconnected board returns without stopping or restarting it.
            StopMonitor();
            if (VerifyAddress(ref strStartAddress) && VerifyAddress(ref strEndAddress))
            {
                // Both ends are inclusive. For example start 10 and end 13 give range_cnt 4. If
                // end is below start, range_cnt is 0 or negative and the range message is shown.
                range_cnt = Convert.ToInt32(tb_EndAddress.Text) - Convert.ToInt32(tb_StartingAddressDecimal.Text) + 1;
                if ((range_cnt > 0) && (range_cnt < 257))
                {
                    disp_str = "";
                    lb_MultiByteDisplay.Items.Clear();

                    address = Convert.ToByte(Convert.ToUInt32(tb_StartingAddressDecimal.Text));
                    for (i = 0; i < range_cnt; i++)
                    {
                        // Each address in the range is read by its own transaction, preceded by
                        // its own page select.
                        adr_cur = (address + i) % 256;
                        if (devId == 0 || devId == 1 || devId == 3 || devId == 4)
                        {
                            if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.INITIATOR)
                            {
                                wrapper.I2C_Master_Write(0xA0, 127, MemPage);
                                wrapper.I2C_Master_Read(0xA0, Convert.ToByte(adr_cur), ref bytearray);
                            }
                            else if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.TARGET)
                            {
                                wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA0);
                                wrapper.I2C_Slave_EEPROM_Read(Convert.ToByte(adr_cur), ref bytearray, 0xA0);
                            }
                            else
                            {
                                // With no bus mode selected the range read ends here, and the
                                // monitor is restarted below.
                                break;
                            }
                        }
                        // A row is built in fixed-width columns. For address 5 holding 0x41 it is
                        // "  005", then padding, "41", padding, "01000001".
                        disp_str = string.Format("{0,5:000}", adr_cur);
                        disp_str += "             ";
                        disp_str += string.Format("{0,7:X2}", bytearray[0]);
                        disp_str += "       ";
                        disp_str += string.Format("{0,4}", "");
                        disp_str += "   ";
                        disp_str += Convert.ToString(Convert.ToUInt32(bytearray[0]), 2).PadLeft(8, Convert.ToChar("0"));
                        // Wraps the whole row again. A string argument ignores the "000" format
                        // and is longer than 5 characters, so it passes through unchanged. The
                        // byte as a character is right-aligned in 7 columns ("A" for 0x41), then 4
                        // spaces are added. The save handler depends on this layout.
                        disp_str = string.Format("{0,5:000}{1,7:X2}{2,4}", disp_str, System.Convert.ToChar(bytearray[0]), "");
                        lb_MultiByteDisplay.Items.Add(disp_str);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                tb_StartingAddressDecimal.Text = "";
            }
            StartMonitor();
        }

        private void b_SaveMultiByte_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".csv";
            dlg.Filter = "Comma Separated Values (.csv)|*.csv";

            Nullable<bool> result = dlg.ShowDialog();
            if (result == false || result == null) return; //cancel
            // Any ".csv" in the chosen name is removed and one is appended, so "data.csv" and
            // "data" both give "data.csv". FileMode.Create replaces an existing file.
            FileStream filestream = new FileStream(dlg.FileName.Replace(".csv", "") + ".csv", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

            // The file starts with a timestamp line, a title line and a column header line. Then
            // comes one line per list row.
            StreamWriter streamwriter = new StreamWriter(filestream, Encoding.ASCII);
            streamwriter.WriteLine(DateTime.Now);
            streamwriter.WriteLine("QSFP MultiByte Reading");
            streamwriter.WriteLine("Address, Hex, Binary, ASCII");
            string var = "";
            string disp_str = "";

            for (int i = 0; i < lb_MultiByteDisplay.Items.Count; i++)
            {

                // Turns each space into a comma, then five collapses of ",," shrink runs of
                // commas. The longest run, 18 spaces between address and hex, goes 18, 9, 5, 3, 2,
                // 1. For the 0x41 row this gives ",005,41,01000001,A,".
                var = lb_MultiByteDisplay.Items[i].ToString().Replace(" ", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",");
                disp_str = var.Substring(1, var.Length - 2);
                // Drops the leading comma, so the line written is "005,41,01000001,A,", with a
                // trailing comma left by the final padding.
                streamwriter.WriteLine(var.Substring(1, var.Length - 1));
            }
            streamwriter.Flush();
            streamwriter.Close();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the window is still loading. Handling is skipped
            // until IsLoaded.
            if (!IsLoaded) return;

            if (isConnected)
            {
                // Direction is switched before the prompt below, so it has already changed even if
                // the user stays on tab 9.
                if (tbi_stateMachine.IsSelected)
                    wrapper.I2C_Bus_Direction(I2C_DIRECTION_ANALYZER_AS_STATEMACHINE_TEST);
                else
                    wrapper.I2C_Bus_Direction((byte)AnalyzerState);
            }

            // Tab index 4 runs the monitor, and every other tab stops it. These handlers rely on
            // this fixed tab order.
            if (tabcntrl.SelectedIndex == 4) StartMonitor();
            else
            {
                StopMonitor();

                if (tabcntrl.SelectedIndex == 9) //mux test tab open
                {
                    // previousTab records that tab 9 was entered, so leaving it can be detected on
                    // the next change.
                    previousTab = 9;

                    return;
                }

                if (stateMachineTest_isInitialized)  //not in the mux test.  we need to check if we are currently running the mux test and leave the tab
                {
                    if (previousTab == 9)
                    {
                        if (System.Windows.MessageBox.Show("Switching to a new tab will end the current test. Do you want to continue?", "Warning", MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) == MessageBoxResult.No)
                        {
                            // Answering No puts the selection back on tab 9 and deselects the tab
                            // that was just chosen. The handler returns, so previousTab stays 9.
                            TabItem temp = tabcntrl.SelectedItem as TabItem;
                            tabcntrl.SelectedIndex = 9;
                            temp.IsSelected = false;
                            return;
                        }
                        else
                        {
                           
                            // Yes resets the test before the new tab takes over. previousTab is
                            // then cleared below.
                            RefreshStateMachineTest();
                        }
                    }

                    previousTab = -1;
                }

            }
        }

        private void cb_i2c_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                if (!isConnected)
                {
                    System.Windows.MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Device id 2 in target mode uses the combo_pagesSlave page list, and every other
                // combination uses combo_pages.
                if (cb_i2c.SelectedIndex == (int)ANALYZERSTATE.TARGET && devId == 2)
                {
                    combo_pagesSlave.Visibility = Visibility.Visible;
                    combo_pages.Visibility = Visibility.Collapsed;
                }
                else
                {
                    combo_pagesSlave.Visibility = Visibility.Collapsed;
                    combo_pages.Visibility = Visibility.Visible;
                }

                // The combo index is used directly as the ANALYZERSTATE value and as the direction
                // byte, so the combo items must stay in the enum's order.
                AnalyzerState = (ANALYZERSTATE)(cb_i2c.SelectedIndex);
                wrapper.I2C_Bus_Direction((byte)cb_i2c.SelectedIndex);
            }
        }

        #region Notify Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propName)
        {
            // Copying the delegate to a local means a handler removed after the null check cannot
            // leave a null to be invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        private void chk_freeRun_Click(object sender, RoutedEventArgs e)
        {
            // Sets the isFreeRun flag to the box's checked state.
            if (chk_freeRun.IsChecked.Value) isFreeRun = true;
            else isFreeRun = false;
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection (-1) is shown as packet 0.
            if (this.IsLoaded)
                sciChartI2C.UpdateScichartView(lbx_I2CPackets.SelectedIndex == -1 ? 0 : lbx_I2CPackets.SelectedIndex);
        }
    }
}
