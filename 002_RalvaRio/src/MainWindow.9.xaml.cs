/*
 * Event handlers for an SFP analyzer window that read and write module memory through the wrapper,
 * in master or slave-EEPROM mode as chosen by cb_i2c, and that show status pins. Before paged
 * access to 0xA2, a page number (MemPage or a fixed page) is written to byte 127 of 0xA2. The
 * single-byte and range handlers display values directly. The MSA handlers share msaTable as a
 * working table with label, hex, decimal, character and description columns. That table is filled
 * from hardware or from a CSV file, saved back to CSV, written to the module, and shown in msaGrid
 * as a copy. Most handlers that touch the bus wrap their work in StopMonitor and StartMonitor, and
 * the range read and CSV load also hold softwarePause.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.IO;
using Microsoft.Win32;
using Timer = System.Threading.Timer;
using AnalyzerAPIWrapper;

namespace RalvaRio {
    public partial class MainWindow {

        /// <summary>
        /// Reads one byte from device slaveAdd at the decimal address in tb_ByteAddressDecimal1 and
        /// shows it as hex and binary. Index 1 of cb_i2c uses the master calls and index 0 uses the
        /// slave EEPROM calls. Any other index does no bus work but still restarts the monitor at
        /// the end.
        /// </summary>
        private void b_ReadSingleByteSFP_Click(object sender, RoutedEventArgs e) {

            if (!isConnected) {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // From here every path, including the invalid-address path, reaches StartMonitor at
            // the end.
            StopMonitor();

            byte Data;
            // A one-element buffer is passed by ref, and only RxData[0] is shown.
            byte[] RxData = new byte[1];

            string TextBox = tb_ByteAddressDecimal1.Text;
            if (VerifyAddress(ref TextBox) == false) {
                tb_ByteAddressDecimal1.Text = "";
                MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Error);
            } else {
                if (cb_i2c.SelectedIndex == 1) {
                    // The master write takes device, register, value, so MemPage goes into
                    // register 127 of 0xA2. The 100 ms pauses space the page write from the read.
                    wrapper.I2C_Master_Write(0xA2, Convert.ToByte(127), MemPage);
                    System.Threading.Thread.Sleep(100);
                    // The text is converted through Int32 to byte, so "200" gives register 0xC8.
                    Data = (Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal1.Text)));
                    wrapper.I2C_Master_Read(slaveAdd, Data, ref RxData);
                    System.Threading.Thread.Sleep(100);
                    // X2 gives two uppercase hex digits, so 10 becomes "0A". The binary text is
                    // then left-padded with zeros to eight characters.
                    tb_SingleByteHexadecimal1.Text = RxData[0].ToString("X2");
                    tb_SingleByteMEmoryContentbinary1.Text = hex2binary(tb_SingleByteHexadecimal1.Text).PadLeft(8, Convert.ToChar("0"));
                    StringIntoValue(tb_SingleByteHexadecimal1.Text);
                } else if (cb_i2c.SelectedIndex == 0) {

                    // This is the same page selection as in master mode: MemPage goes to byte 0x7F
                    // (127) of 0xA2 through the slave EEPROM path.
                    wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA2);
                    System.Threading.Thread.Sleep(100);

                    Data = (Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal1.Text)));

                    // The slave EEPROM calls take the register first and the device last, which is
                    // the reverse of the master call order.
                    wrapper.I2C_Slave_EEPROM_Read(Data, ref RxData, slaveAdd);
                    System.Threading.Thread.Sleep(100);
                    tb_SingleByteHexadecimal1.Text = RxData[0].ToString("X2");
                    tb_SingleByteMEmoryContentbinary1.Text = hex2binary(tb_SingleByteHexadecimal1.Text).PadLeft(8, Convert.ToChar("0"));
                    StringIntoValue(tb_SingleByteHexadecimal1.Text);
                }
            }

            StartMonitor();

        }

        /// <summary>
        /// Writes one byte to device slaveAdd at the decimal address in tb_ByteAddressDecimal1,
        /// taking the value from the first two characters of the hex box. The hex text is checked
        /// before the address. In either bus mode MemPage is written to byte 127 of 0xA2 before the
        /// data byte.
        /// </summary>
        private void b_WriteSingleByteSFP_Click(object sender, RoutedEventArgs e) {
            if (!isConnected) {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            StopMonitor();

            byte Add = 0;
            byte Data = 0;

            string TextBox = tb_ByteAddressDecimal1.Text;
            // At least two hex characters are required. Only the first two are used, so "A5FF"
            // writes 0xA5. Two characters that are not hex count as insufficient data.
            if (tb_SingleByteHexadecimal1.Text.Length > 1 && byte.TryParse(tb_SingleByteHexadecimal1.Text.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out Data)) {
                if (VerifyAddress(ref TextBox) == true) {
                    // The decimal address text becomes the register byte, so "17" gives 0x11.
                    Add = (Convert.ToByte(Convert.ToInt32(tb_ByteAddressDecimal1.Text)));

                    if (cb_i2c.SelectedIndex == 1) {
                        wrapper.I2C_Master_Write(0xA2, Convert.ToByte(127), MemPage);
                        System.Threading.Thread.Sleep(100);

                        // The order is device, register, value, so the parsed byte lands at
                        // register Add of slaveAdd.
                        wrapper.I2C_Master_Write(slaveAdd, Add, Data);
                        System.Threading.Thread.Sleep(100);

                    } else if (cb_i2c.SelectedIndex == 0) {
                        wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA2);
                        System.Threading.Thread.Sleep(100);
                        // The slave call order is register, value, device.
                        wrapper.I2C_Slave_EEPROM_Write(Add, Data, slaveAdd);
                        System.Threading.Thread.Sleep(100);
                    }
                } else {
                    // Only a bad address clears the address box; bad hex leaves both boxes as
                    // typed.
                    tb_ByteAddressDecimal1.Text = "";
                    MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            } else {
                MessageBox.Show("Insufficient Data to Write", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            StartMonitor();
        }

        /// <summary>
        /// Reads every byte from the start address to the end address inclusive and adds one
        /// formatted row per byte to lb_MultiByteDisplay1. softwarePause is held true for the whole
        /// range and cleared next to StartMonitor on every path after the connection check. Each
        /// byte selects MemPage again before its read, with 10 ms pauses instead of the 100 ms used
        /// for single bytes.
        /// </summary>
        private void b_ReadMultiByteSFP_Click(object sender, RoutedEventArgs e) {

            if (!isConnected) {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            byte Add = 0;
            // The buffer is reused for every byte, and each read overwrites RxData[0].
            byte[] RxData = new byte[1];
            int Amount;
            int Indx;
            int Address_int;
            string ASCIIString;
            string Str1 = tb_StartingAddressDecimal1.Text;
            string Str2 = tb_EndAddress1.Text;

            StopMonitor();
            softwarePause = true;

            if (VerifyAddress(ref Str1) == true && VerifyAddress(ref Str2) == true) {

                // The count is inclusive: start 10 and end 20 give 11 reads. An end below the
                // start gives zero or less and leads to the message below.
                Amount = Convert.ToInt32(tb_EndAddress1.Text) - Convert.ToInt32(tb_StartingAddressDecimal1.Text) + 1;

                // From 1 to 256 bytes are read; 256 covers the full range 0..255.
                if (Amount > 0 && Amount < 257) {

                    ASCIIString = "";
                    lb_MultiByteDisplay1.Items.Clear();
                    Add = Convert.ToByte(Convert.ToUInt32(tb_StartingAddressDecimal1.Text));

                    for (Indx = 0; Indx < Amount; Indx++) {
                        // The modulo keeps the register within 0..255, so 250 + 10 would wrap to
                        // 4.
                        Address_int = (Add + Indx) % 256;

                        if (cb_i2c.SelectedIndex == 1) {
                            wrapper.I2C_Master_Write(0xA2, Convert.ToByte(127), MemPage);
                            System.Threading.Thread.Sleep(10);

                            wrapper.I2C_Master_Read(slaveAdd, Convert.ToByte(Address_int), ref RxData);
                            System.Threading.Thread.Sleep(10);

                        } else if (cb_i2c.SelectedIndex == 0) {

                            wrapper.I2C_Slave_EEPROM_Write(0x7F, MemPage, 0xA2);
                            System.Threading.Thread.Sleep(10);

                            wrapper.I2C_Slave_EEPROM_Read(Convert.ToByte(Address_int), ref RxData, slaveAdd);
                            System.Threading.Thread.Sleep(10);
                        } else {
                            // With no bus mode selected the range read ends here; softwarePause is
                            // reset and the monitor restarted below.
                            break;
                        }
                        // The row holds the address as three decimal digits, then the byte as two
                        // hex digits, each padded with spaces. The CSV save later collapses these
                        // space runs into single commas.
                        ASCIIString = String.Format("{0,5:000}             {1,7:X2}       {2,4}   ", Address_int, RxData[0], "");
                        // The byte is turned into base 2 and left-padded to eight digits, so 5
                        // becomes 00000101.
                        ASCIIString += Convert.ToString(Convert.ToInt64(Convert.ToUInt32(RxData[0])), 2).PadLeft(8, Convert.ToChar("0"));
                        // The row built so far is passed back in as argument 0, so the byte's
                        // character form is appended after it. For example, 0x41 adds 'A'.
                        ASCIIString = String.Format("{0,5:000}{1,7:X2}{2,4}", ASCIIString, System.Convert.ToChar(RxData[0]), "");
                        lb_MultiByteDisplay1.Items.Add(ASCIIString);
                    }


                } else {
                    MessageBox.Show("Address Required: From 0 to 255", "ML Analyzer", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            } else {
                // Only the start box is cleared when either address fails VerifyAddress, and no
                // message is shown here.
                tb_StartingAddressDecimal1.Text = "";
            }


            softwarePause = false;
            StartMonitor();
        }

        /// <summary>
        /// Writes the rows of lb_MultiByteDisplay1 to a CSV file after three header lines. It reads
        /// only the list box, so it saves whatever the last range read displayed, and it needs no
        /// connection or monitor stop.
        /// </summary>
        private void b_SaveMultiByteSFP_Click(object sender, RoutedEventArgs e) {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".csv";
            dlg.Filter = "Comma Separated Values (.csv)|*.csv";

            var result = dlg.ShowDialog();
            if (result != true)
                return;

                // Removing ".csv" and appending it once gives a single extension whether or not
                // the user typed it, so "dump.csv" and "dump" both become "dump.csv".
                // FileMode.Create replaces an existing file, and the text is written as ASCII.
                StreamWriter file = new System.IO.StreamWriter(new System.IO.FileStream(dlg.FileName.Replace(".csv", "") + ".csv",
                    System.IO.FileMode.Create, System.IO.FileAccess.Write,
                    System.IO.FileShare.ReadWrite), System.Text.Encoding.ASCII);

                // The first header line is the current local time in the current culture's format.
                file.WriteLine(DateTime.Now);
                //Name and Date
                file.WriteLine("QSFP MultiByte Reading");
                //Entry column name
                file.WriteLine("Address, Hex, Binary, ASCII");

                string Text = "";
                for (int i = 0; i < lb_MultiByteDisplay1.Items.Count; i++) {
                    // Each space becomes a comma, then five passes replace ",," with "," to
                    // collapse the runs left by column padding. For example, "  010" becomes
                    // ",,010" and then ",010".
                    Text = lb_MultiByteDisplay1.Items[i].ToString().Replace(" ", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",").Replace(",,", ",");
                    // The width-5 address field starts with spaces, which leave a leading comma
                    // after collapsing. Substring from 1 drops that comma.
                    file.WriteLine(Text.Substring(1, Text.Length - 1));
                }
                file.Flush();
                file.Close();
                file = null;
        }
        /// <summary>
        /// Reloads columns 1 to 3 of msaTable from hardware, using combo_pages in master mode or
        /// combo_pagesSlave in slave mode, then binds a copy to msaGrid. Labels and descriptions
        /// are left as they are. Any exception in the sequence is reported as a lost USB connection
        /// and the monitor is restarted. An unconnected board returns without a message.
        /// </summary>
        private void b_refreshGridSFP_Click(object sender, RoutedEventArgs e) {
            try {
                // Master reads fill 32 bytes per call, while slave reads use only Data[0].
                byte[] Data = new byte[32];

                if (!isConnected) {
                    return;
                }
                StopMonitor();

                if (cb_i2c.SelectedIndex == 1) {

                    //I2C Master

                    if (combo_pages.SelectedIndex == 0) {
                        // Eight 32-byte block reads cover registers 0..255. The block start plus
                        // the offset gives the table row, so i = 64 and j = 5 give row 69.
                        for (int i = 0; i < 256; i += 32) {
                            Data = new byte[32];
                            wrapper.I2C_Master_Read(0xA0, (byte)i, ref Data);
                            for (int j = 0; j < 32; j++) {
                                msaTable.Rows[i + j][1] = Data[j].ToString("X2");
                                // The decimal column is parsed back from the hex text just stored,
                                // so "7F" gives 127. The character column is that value as a char.
                                msaTable.Rows[i + j][2] = (int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));
                            }
                        }
                    }

                    if (combo_pages.SelectedIndex == 1) {
                        // Page 0 is selected through byte 127 of 0xA2 before the page is read.
                        wrapper.I2C_Master_Write(0xA2, (127), (byte)0);
                        System.Threading.Thread.Sleep(10);
                        for (int i = 0; i < 256; i += 32) {
                            Data = new byte[32];
                            // The register expression gives i itself for every i in 0..255; for
                            // example, 160 % 128 + 128 = 160.
                            wrapper.I2C_Master_Read(0xA2, (byte)((i < 128) ? i : (i % 128 + 128)), ref Data);//A2
                            for (int j = 0; j < 32; j++) {
                                msaTable.Rows[i + j][1] = Data[j].ToString("X2");
                                msaTable.Rows[i + j][2] = (int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));
                            }
                        }
                    }

                    if (combo_pages.SelectedIndex == 2) {

                        // This is the same read as the branch above, except that page 1 is written
                        // to byte 127 instead of page 0.
                        wrapper.I2C_Master_Write(0xA2, (127), (byte)1);
                        System.Threading.Thread.Sleep(10);
                        for (int i = 0; i < 256; i += 32) {
                            Data = new byte[32];
                            wrapper.I2C_Master_Read(0xA2, (byte)((i < 128) ? i : (i % 128 + 128)), ref Data);
                            for (int j = 0; j < 32; j++) {
                                msaTable.Rows[i + j][1] = Data[j].ToString("X2");
                                msaTable.Rows[i + j][2] = (int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));
                            }
                        }
                    }

                    // This is the combined view: rows 0..255 come from 0xA0 and rows 256..511 from
                    // page 0 of 0xA2, so msaTable needs at least 512 rows here.
                    if (combo_pages.SelectedIndex == 3) {
                        for (int i = 0; i < 256; i += 32) {
                            Data = new byte[32];
                            wrapper.I2C_Master_Read(0xA0, (byte)i, ref Data);
                            for (int j = 0; j < 32; j++) {
                                msaTable.Rows[i + j][1] = Data[j].ToString("X2");
                                msaTable.Rows[i + j][2] = (int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));
                            }
                        }

                        wrapper.I2C_Master_Write(0xA2, (127), (byte)0);
                        System.Threading.Thread.Sleep(10);

                        for (int i = 256; i < 512; i += 32) {
                            Data = new byte[32];
                            // Subtracting 256 maps the second half back to registers, so row 288
                            // reads register 32.
                            wrapper.I2C_Master_Read(0xA2, (byte)(i - 256), ref Data);
                            for (int j = 0; j < 32; j++) {
                                msaTable.Rows[i + j][1] = Data[j].ToString("X2");
                                msaTable.Rows[i + j][2] = (int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i + j][3] = Convert.ToChar(int.Parse(msaTable.Rows[i + j][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));
                            }
                        }
                    }
                    // With no page chosen, this returns without rebinding the grid.
                    if (combo_pages.SelectedIndex == -1) {
                        System.Windows.Forms.MessageBox.Show("Select a memory value from the drop down list.", "SFP Analyzer",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        StartMonitor();
                        return;
                    }


                } else {
                    // Slave mode makes one call per byte, so 256 calls per page. The 0xA2 read is
                    // done without a page write to byte 127.
                    if (cb_i2c.SelectedIndex == 0) {
                        if (combo_pagesSlave.SelectedIndex == 0) {
                            //I2C Slave
                            for (int i = 0; i < 256; i++) {
                                Data = new byte[32];
                                wrapper.I2C_Slave_EEPROM_Read(
                                    (byte)i,
                                    ref Data, 0xA0);

                                msaTable.Rows[i][1] = Data[0].ToString("X2");
                                msaTable.Rows[i][2] = (int.Parse(msaTable.Rows[i][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i][3] = Convert.ToChar(int.Parse(msaTable.Rows[i][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                            }

                        }
                        if (combo_pagesSlave.SelectedIndex == 1) {
                            for (int i = 0; i < 256; i++) {
                                Data = new byte[32];
                                wrapper.I2C_Slave_EEPROM_Read(
                                    (byte)((i < 128) ? i : (i % 128 + 128)),
                                    ref Data, 0xA2);

                                msaTable.Rows[i][1] = Data[0].ToString("X2");
                                msaTable.Rows[i][2] = (int.Parse(msaTable.Rows[i][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                                msaTable.Rows[i][3] = Convert.ToChar(int.Parse(msaTable.Rows[i][1].ToString(),
                                    System.Globalization.NumberStyles.HexNumber));

                            }

                        }
                        if (combo_pagesSlave.SelectedIndex == -1) {
                            System.Windows.Forms.MessageBox.Show("Select a memory value from the drop down list.", "SFP Analyzer",
                                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            StartMonitor();
                            return;
                        }

                    } else {
                        // With neither bus mode selected, nothing is read and the grid keeps its
                        // previous data.
                        StartMonitor();
                        return;
                    }
                }



                // The grid gets a copy, so msaTable stays the table that the load, save and
                // hardware-write handlers here read and change.
                msaGrid.DataSource = msaTable.Copy();

                StartMonitor();

            } catch (Exception) {
                MessageBox.Show("USB connection lost. Analyzer disconnected.", "ML4066 Analyzer", MessageBoxButton.OK, MessageBoxImage.Warning);
                StartMonitor();
            }

        }

        /// <summary>
        /// Loads 512 rows of hex values from a CSV file in the layout that b_SaveMSASFP_Click
        /// writes, filling columns 1 to 3 of msaTable. Labels and descriptions in the file are not
        /// read. The monitor is stopped and softwarePause set while loading, though no bus traffic
        /// takes place.
        /// </summary>
        private void b_LoadMSASFP_Click(object sender, RoutedEventArgs e) {
            var FileDialog = new System.Windows.Forms.OpenFileDialog();
            FileDialog.Filter = "Comma Separated Values (.csv)|*.csv";

            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;

            var sr = new StreamReader(FileDialog.FileName);
            string[] Line;
            int Tempvalue= 0;
            System.Globalization.CultureInfo InvariantCulture = System.Globalization.CultureInfo.InvariantCulture;

            StopMonitor();
            softwarePause = true;

            // Skips the three header lines the save writes: timestamp, title and column names.
            sr.ReadLine();
            sr.ReadLine();
            sr.ReadLine();

            int b = 0;
            // Exactly 512 data rows are read, one per table row. A missing row or hex field
            // counts as a hex field that does not parse.
            for (int i = 0; i < 512; i++) {
                // Only field 1 is used, so commas inside the character or description fields after
                // it do not move the hex value.
                Line = (sr.ReadLine() ?? "").Split(',');

                // Remove(0, 2) strips the "0x" prefix the save adds, so "0x3F" becomes "3F". A
                // field of "0x" alone ends up empty and fails the parse below.
                msaTable.Rows[b][1] = Line.Length > 1 && Line[1].Length > 1 ? Line[1].Remove(0, 2) : "";
                // Rows before a failing line are already written into msaTable. On failure the
                // grid is not rebound and keeps showing its earlier copy.
                if (!int.TryParse(msaTable.Rows[b][1].ToString(), System.Globalization.NumberStyles.HexNumber, InvariantCulture, out Tempvalue)) {
                    sr.Close();
                    MessageBox.Show("Invalid File format.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    StartMonitor();
                    softwarePause = false;
                    return;
                }
                msaTable.Rows[b][2] = int.Parse(msaTable.Rows[b][1].ToString(),
                       System.Globalization.NumberStyles.HexNumber);

                msaTable.Rows[b][3] = (System.Convert.ToChar(int.Parse(msaTable.Rows[b][1].ToString(),
                       System.Globalization.NumberStyles.HexNumber)));
                b++;
            }

            // Fills the data grid view with the loaded csv.
            msaGrid.DataSource = msaTable.Copy();

            sr.Close();
            StartMonitor();
            softwarePause = false;
        }

        /// <summary>
        /// Saves all 512 rows of msaTable as CSV after three header lines, one label, "0x"-prefixed
        /// hex, decimal, character and description per row. It uses the same file name and
        /// overwrite handling as the multi-byte save and touches no hardware.
        /// </summary>
        private void b_SaveMSASFP_Click(object sender, RoutedEventArgs e) {
            var FileDialog = new System.Windows.Forms.SaveFileDialog();
            FileDialog.DefaultExt = ".csv";
            FileDialog.Filter = "Comma Separated Values (.csv)|*.csv";
            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;

            var sr = new System.IO.StreamWriter(new System.IO.FileStream(FileDialog.FileName.Replace(".csv", "") + ".csv",
                                   System.IO.FileMode.Create, System.IO.FileAccess.Write,
                                   System.IO.FileShare.ReadWrite), System.Text.Encoding.ASCII);
            sr.WriteLine(DateTime.Now);
            sr.WriteLine("SFP Analyzer: MSA");
            sr.WriteLine("Address, Hex, Decimal, ASCII, MSA Description");
            string item;

            for (int i = 0; i < 512; i++) {
                // Fields are joined with plain commas and are not quoted.
                item = msaTable.Rows[i][0] + ",0x"
                    + msaTable.Rows[i][1] + "," + (msaTable.Rows[i][2]) + "," + msaTable.Rows[i][3] + "," + msaTable.Rows[i][4];

                // CR and LF become spaces so each table row stays on one line of the file, which
                // the loader's line-by-line read relies on.
                sr.WriteLine(item.Replace('\n', ' ').Replace('\r', ' '));
            }
            sr.Flush();
            sr.Close();
        }

        /// <summary>
        /// Writes the hex column of msaTable to hardware for the selected page and bus mode, one
        /// byte per call. Each row used is parsed with byte.Parse as hex, so it must hold a hex
        /// value that fits in a byte. It returns without a message when no board is connected.
        /// </summary>
        private void b_writeMSAtoHWSFP_Click(object sender, RoutedEventArgs e) {
            if (!isConnected) {
                return;
            }
            StopMonitor();
            if (cb_i2c.SelectedIndex == 1) {
                if (combo_pages.SelectedIndex == 0) {
                    for (int i = 0; i < 256; i++) {
                        wrapper.I2C_Master_Write((byte)0xA0, (byte)i,
                                                byte.Parse(msaTable.Rows[i][1].ToString(),
                                                System.Globalization.NumberStyles.HexNumber));
                        // A 5 ms pause follows each 0xA0 byte in both master and slave modes; the
                        // 0xA2 loops write without pauses.
                        System.Threading.Thread.Sleep(5);
                    }
                }
                if (combo_pages.SelectedIndex == 1) {
                    for (int i = 0; i < 256; i++) {
                        // This condition is true only at i = 128. At that point page 0 is written
                        // to byte 127.
                        if (i % 128 == 0 && i != 0) {
                            wrapper.I2C_Master_Write(0xA2, (127), (byte)0);
                        }
                        // As in the refresh, the register equals i for every i in 0..255.
                        wrapper.I2C_Master_Write(0xA2, (byte)((i < 128) ? i : (i % 128 + 128)),
                                                    byte.Parse(msaTable.Rows[i][1].ToString(),
                                                    System.Globalization.NumberStyles.HexNumber));

                    }
                }
                if (combo_pages.SelectedIndex == 2) {
                    for (int i = 0; i < 256; i++) {
                        if (i % 128 == 0 && i != 0) {
                            // In this branch page 1, not page 0, goes to byte 127 at i = 128.
                            wrapper.I2C_Master_Write(0xA2, (127), (byte)1);
                        }
                        wrapper.I2C_Master_Write(0xA2, (byte)((i < 128) ? i : (i % 128 + 128)),
                                                byte.Parse(msaTable.Rows[i][1].ToString(),
                                                System.Globalization.NumberStyles.HexNumber));
                    }
                }
                if (combo_pages.SelectedIndex == 3) {
                    for (int i = 0; i < 256; i++) {
                        // The first 256 rows go to 0xA0, where the refresh reads them.
                        wrapper.I2C_Master_Write(0xA0,
                                                (byte)i,
                                                byte.Parse(msaTable.Rows[i][1].ToString(),
                                                System.Globalization.NumberStyles.HexNumber));
                        System.Threading.Thread.Sleep(5);
                    }


                    // i % 128 is zero at 256 and 384, so page 0 is written to byte 127 twice. The
                    // registers run 0..255 through i - 256.
                    for (int i = 256; i < 512; i++) {
                        if (i % 128 == 0 && i != 0) {
                            wrapper.I2C_Master_Write(0xA2, (127), (byte)0);
                        }
                        wrapper.I2C_Master_Write(0xA2, (byte)(i - 256),
                                                byte.Parse(msaTable.Rows[i][1].ToString(),
                                                System.Globalization.NumberStyles.HexNumber));
                    }
                }


            } else if (cb_i2c.SelectedIndex == 0) {
                // Slave mode writes with the register first and the device last, and the 0xA2 loop
                // writes no page byte.
                if (combo_pagesSlave.SelectedIndex == 0) {

                    for (int i = 0; i < 256; i++) {
                        wrapper.I2C_Slave_EEPROM_Write((byte)i, byte.Parse(msaTable.Rows[i][1].ToString(),
                            System.Globalization.NumberStyles.HexNumber), 0xA0);
                        System.Threading.Thread.Sleep(5);
                    }
                }
                if (combo_pagesSlave.SelectedIndex == 1) {

                    for (int i = 0; i < 256; i++) {
                        wrapper.I2C_Slave_EEPROM_Write((byte)((i < 128) ? i : (i % 128 + 128)),
                                                        byte.Parse(msaTable.Rows[i][1].ToString(),
                                                        System.Globalization.NumberStyles.HexNumber), 0xA2);
                    }

                }

            }

            StartMonitor();
        }

        /// <summary>
        /// Relabels msaTable for the page chosen in combo_pages and fills descriptions through the
        /// FillMSADescription methods. It reads no hardware. Index 0 and the first half of index 3
        /// label rows as 0xA0 bytes, and indexes 1 and 2 label them as 0xA2 bytes, matching the
        /// devices the refresh reads for those indexes.
        /// </summary>
        private void combo_pages_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            this.StopMonitor();

            switch (combo_pages.SelectedIndex) {
                case 0:
                    FillMSADescriptionSaA0();
                    for (int i = 0; i < 256; i++) {
                        msaTable.Rows[i][0] = "S.A. A0  Byte " + i + "  (" + (i).ToString("X2") + "h)";
                    }

                    break;
                case 1:
                case 2:
                    FillMSADescriptionSaA2();
                    for (int i = 0; i < 256; i++) {
                        // The page number comes from the index: 1 gives "Page00" and 2 gives
                        // "Page01".
                        msaTable.Rows[i][0] = "S.A. A2 Page0" + (combo_pages.SelectedIndex - 1).ToString()
                           + "  Byte " + i + "  (" + (i).ToString("X2") + "h)";
                    }
                    break;
                case 3:

                    FillMSADescriptionSaA0andA2();
                    for (int i = 0; i < 256; i++) {
                        msaTable.Rows[i][0] = "S.A. A0  Byte " + i + "  (" + (i).ToString("X2") + "h)";
                    }

                    for (int i = 256; i < 512; i++) {
                        // Rows 256..511 are labelled with their register, so row 300 becomes "Byte
                        // 44 (2Ch)".
                        msaTable.Rows[i][0] = "S.A. A2 Page00" + "  Byte " + (i - 256).ToString() + "  (" + (i - 256).ToString("X2") + "h)";
                    }

                    break;
                case -1:
                    System.Windows.Forms.MessageBox.Show("Select a memory value from the drop down list.", "SFP",
                             System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
            }
            this.StartMonitor();
        }

        /// <summary>
        /// Reads six status signals and shows them. Five ellipses turn red for a non-zero reading,
        /// and six sliders follow bit 0. The six mode settings are saved first, settings 0..4 are
        /// set to 1 for the reads, and all six are restored afterwards.
        /// </summary>
        private void btn_RefreshSFP_Click(object sender, RoutedEventArgs e) {
            if (!isConnected) {
                MessageBox.Show("Board not connected.", "Analyser connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            StopMonitor();

            byte TXFault = 0;
            byte RS0 = 0;
            byte RS1 = 0;
            byte Status_Modabs = 0;
            byte Rxlos = 0;
            byte TxDis = 0;

            byte OEMode = 0;
            byte CPModePullUp = 0;
            byte CPModeNoPU = 0;
            byte RXSMode = 0;
            byte RXSinkPullDown = 0;
            byte RXSinkNoPD = 0;

            wrapper.Sig_Mode_Status(0, ref OEMode);
            wrapper.Sig_Mode_Status(1, ref CPModePullUp);
            wrapper.Sig_Mode_Status(2, ref CPModeNoPU);
            wrapper.Sig_Mode_Status(3, ref RXSMode);
            wrapper.Sig_Mode_Status(4, ref RXSinkPullDown);
            wrapper.Sig_Mode_Status(5, ref RXSinkNoPD);

            // Mode setting 5 is not changed before the reads; it is only restored afterwards.
            wrapper.Sig_Mode(0, 1);
            wrapper.Sig_Mode(1, 1);
            wrapper.Sig_Mode(2, 1);
            wrapper.Sig_Mode(3, 1);
            wrapper.Sig_Mode(4, 1);

            wrapper.Sig_Read(0, ref TXFault);
            wrapper.Sig_Read(1, ref RS0);
            wrapper.Sig_Read(2, ref RS1);
            wrapper.Sig_Read(3, ref Status_Modabs);
            wrapper.Sig_Read(4, ref Rxlos);
            wrapper.Sig_Read(5, ref TxDis);

            // The ellipses test the whole byte while the sliders test bit 0, so a reading of 2
            // turns the ellipse red but sets the slider to 0.
            if (TXFault > 0) {
                elps_txFault.Fill = System.Windows.Media.Brushes.Red;
            } else {
                elps_txFault.Fill = System.Windows.Media.Brushes.LightGray;
            }

            if (RS0 > 0) {
                elps_rs0.Fill = System.Windows.Media.Brushes.Red;
            } else {
                elps_rs0.Fill = System.Windows.Media.Brushes.LightGray;
            }

            if (RS1 > 0) {
                elps_rs1.Fill = System.Windows.Media.Brushes.Red;
            } else {
                elps_rs1.Fill = System.Windows.Media.Brushes.LightGray;
            }

            if (Status_Modabs > 0) {
                elps_modabs.Fill = System.Windows.Media.Brushes.Red;
            } else {
                elps_modabs.Fill = System.Windows.Media.Brushes.LightGray;
            }

            if (Rxlos > 0) {
                elps_RxLos.Fill = System.Windows.Media.Brushes.Red;
            } else {
                elps_RxLos.Fill = System.Windows.Media.Brushes.LightGray;
            }

            // The saved modes are restored after all pins are read and before the sliders
            // are set, since a slider that moves drives its pin.
            wrapper.Sig_Mode(0, OEMode);
            wrapper.Sig_Mode(1, CPModePullUp);
            wrapper.Sig_Mode(2, CPModeNoPU);
            wrapper.Sig_Mode(3, RXSMode);
            wrapper.Sig_Mode(4, RXSinkPullDown);
            wrapper.Sig_Mode(5, RXSinkNoPD);

            if (IsBitSet(TXFault, BITS.BIT0)) {
                s_txfault.Value = 1;
            } else {
                s_txfault.Value = 0;
            }

            if (IsBitSet(RS0, BITS.BIT0)) {
                s_rs0.Value = 1;
            } else {
                s_rs0.Value = 0;
            }
            if (IsBitSet(RS1, BITS.BIT0)) {
                s_rs1.Value = 1;
            } else {
                s_rs1.Value = 0;
            }
            if (IsBitSet(Status_Modabs, BITS.BIT0)) {
                s_modabs.Value = 1;
            } else {
                s_modabs.Value = 0;
            }

            if (IsBitSet(Rxlos, BITS.BIT0)) {
                s_rxlos.Value = 1;
            } else {
                s_rxlos.Value = 0;
            }

            // TxDis has no ellipse and drives only this slider.
            if (IsBitSet(TxDis, BITS.BIT0)) {
                s_txdis.Value = 1;
            } else {
                s_txdis.Value = 0;
            }

            StartMonitor();
        }

        #region Slave Address 0x50

        /// <summary>
        /// Slave-mode counterpart of combo_pages_SelectionChanged. Index 0 labels the 256 rows as
        /// 0xA0 bytes and index 1 labels them as page 00 of 0xA2, each with descriptions from the
        /// matching FillMSADescription method.
        /// </summary>
        private void combo_pagesSlave_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            this.StopMonitor();

            switch (combo_pagesSlave.SelectedIndex) {
                case 0:
                    FillMSADescriptionSaA0();
                    for (int i = 0; i < 256; i++) {
                        msaTable.Rows[i][0] = "S.A. A0  Byte " + i + "  (" + (i).ToString("X2") + "h)";

                    }

                    break;
                case 1:

                    FillMSADescriptionSaA2();
                    for (int i = 0; i < 256; i++) {
                        msaTable.Rows[i][0] = "S.A. A2 Page00" +
                                               "  Byte " + i + "  (" + (i).ToString("X2") + "h)";
                    }
                    break;

                case -1:
                    System.Windows.Forms.MessageBox.Show("Select a memory value from the drop down list.", "SFP",
                             System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
            }
            this.StartMonitor();
        }
        #endregion
    }
}
