/*
 * Writes a text label into column index 4 of msaTable for each row, naming the transceiver memory
 * field that row's position falls in, following the layout the labels themselves cite as SFF-8472.
 * One method labels a 512-row table laid out as two 256-row blocks, another labels only the second
 * block as a 256-row table, and the third labels only the first block. Each method overwrites
 * column 4 of every row in its range and touches no other column, then sets msaGrid to size its
 * columns to all cell contents. The table must already hold the required rows and at least five
 * columns before any of them is called.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Converters;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using System.Windows.Controls.Primitives;

#pragma warning disable 1587


namespace RalvaRio
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Labels rows 0 through 511. Rows 0 to 255 get the same labels as FillMSADescriptionSaA0,
        /// and rows 256 to 511 get the labels of FillMSADescriptionSaA2 shifted up by 256, so row
        /// 351 here matches row 95 there. With fewer than 512 rows the row indexer throws partway
        /// through, and the rows before that point stay labelled.
        /// </summary>
        private void FillMSADescriptionSaA0andA2()
        {
            this.msaTable.Rows[0][4] = "Identifier";
            this.msaTable.Rows[1][4] = "Ext. Identifier";
            this.msaTable.Rows[2][4] = "Connector";
            // Loop bounds are half-open, so i runs from 3 to 10 and eight rows share this label;
            // every loop below follows the same pattern.
            for (var i = 3; i < 11; i++) this.msaTable.Rows[i][4] = "Transceiver";

            this.msaTable.Rows[11][4] = "Encoding";
            this.msaTable.Rows[12][4] = "BR, Nominal";
            this.msaTable.Rows[13][4] = "Rate Identifier";
            this.msaTable.Rows[14][4] = "Length(SMF,km)";
            this.msaTable.Rows[15][4] = "Length(SMF)";
            // A field that covers several rows repeats its label on each of them, so rows 16 to 19
            // all read Length instead of showing one merged entry.
            this.msaTable.Rows[16][4] = "Length";
            this.msaTable.Rows[17][4] = "Length";
            this.msaTable.Rows[18][4] = "Length";
            this.msaTable.Rows[19][4] = "Length";

            for (var i = 20; i < 36; i++) this.msaTable.Rows[i][4] = "Vendor Name";

            this.msaTable.Rows[36][4] = "Transceiver";

            for (var i = 37; i < 40; i++) this.msaTable.Rows[i][4] = "Vendor OUI";
            for (var i = 40; i < 56; i++) this.msaTable.Rows[i][4] = "Vendor PN";
            for (var i = 56; i < 60; i++) this.msaTable.Rows[i][4] = "Vendor rev";

            this.msaTable.Rows[60][4] = "Wavelength";
            this.msaTable.Rows[61][4] = "Wavelength";
            this.msaTable.Rows[62][4] = "Unallocated";

            this.msaTable.Rows[63][4] = "CC_BASE";
            this.msaTable.Rows[64][4] = "Options";
            this.msaTable.Rows[65][4] = "Options";

            this.msaTable.Rows[66][4] = "BR,max";
            this.msaTable.Rows[67][4] = "BR,min";

            for (var i = 68; i < 84; i++) this.msaTable.Rows[i][4] = "Vendor SN";
            for (var i = 84; i < 92; i++) this.msaTable.Rows[i][4] = "Date code";

            this.msaTable.Rows[92][4] = "Diagnostic Monitoring Type";
            this.msaTable.Rows[93][4] = "Enhanced Options";
            this.msaTable.Rows[94][4] = "SFF-8472 Compliance";
            this.msaTable.Rows[95][4] = "CC_EXT";

            for (var i = 96; i < 128; i++) this.msaTable.Rows[i][4] = "Vendor Specific";
            for (var i = 128; i < 256; i++) this.msaTable.Rows[i][4] = "Reserved";
            // The second 256-row block starts here. Rows 256 to 295 make 40 rows, matching rows 0
            // to 39 in FillMSADescriptionSaA2.
            for (var i = 256; i < 296; i++) this.msaTable.Rows[i][4] = "Alarm and Warning Thresholds";
            for (var i = 296; i < 312; i++) this.msaTable.Rows[i][4] = "Optional A/W Thresholds";
            for (var i = 312; i < 348; i++) this.msaTable.Rows[i][4] = "Ext Cal Constants";
            for (var i = 348; i < 351; i++) this.msaTable.Rows[i][4] = "Unallocated";

            this.msaTable.Rows[351][4] = "CC_DMI";

            for (var i = 352; i < 362; i++) this.msaTable.Rows[i][4] = "Diagnostics";
            for (var i = 362; i < 366; i++) this.msaTable.Rows[i][4] = "Optional Diagnostics";

            this.msaTable.Rows[366][4] = "Status/Control";
            this.msaTable.Rows[367][4] = "Reserved";
            this.msaTable.Rows[368][4] = "Alarm flags";
            this.msaTable.Rows[369][4] = "Alarm flags";
            this.msaTable.Rows[370][4] = "Unallocated";
            this.msaTable.Rows[371][4] = "CDR Unlocked";
            this.msaTable.Rows[372][4] = "Warning flags";
            this.msaTable.Rows[373][4] = "Warning flags";
            this.msaTable.Rows[374][4] = "Ext status/control";
            this.msaTable.Rows[375][4] = "Ext status/control";

            for (var i = 376; i < 383; i++) this.msaTable.Rows[i][4] = "Vendor Specific";

            this.msaTable.Rows[383][4] = "Page Select Byte";

            // Rows 384 to 503 make 120 rows, which leaves the last eight, 504 to 511, for the
            // final label.
            for (var i = 384; i < 504; i++) this.msaTable.Rows[i][4] = "User Writable EEPROM";
            for (var i = 504; i < 512; i++) this.msaTable.Rows[i][4] = "Vendor control";

            // AllCells makes the grid size each column to fit its widest cell, including long
            // labels such as Alarm and Warning Thresholds.
            msaGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        }

        /// <summary>
        /// Labels rows 0 through 255 with the second block's layout. Each row index is 256 less
        /// than the matching row in FillMSADescriptionSaA0andA2; for example, Page Select Byte sits
        /// at 127 here and at 383 there. The table needs at least 256 rows.
        /// </summary>
        private void FillMSADescriptionSaA2()
        {
            for (var i = 0; i < 40; i++) this.msaTable.Rows[i][4] = "Alarm and Warning Thresholds";
            for (var i = 40; i < 56; i++) this.msaTable.Rows[i][4] = "Optional A/W Thresholds";
            for (var i = 56; i < 92; i++) this.msaTable.Rows[i][4] = "Ext Cal Constants";
            for (var i = 92; i < 95; i++) this.msaTable.Rows[i][4] = "Unallocated";
            this.msaTable.Rows[95][4] = "CC_DMI";

            for (var i = 96; i < 106; i++) this.msaTable.Rows[i][4] = "Diagnostics";
            for (var i = 106; i < 110; i++) this.msaTable.Rows[i][4] = "Optional Diagnostics";

            this.msaTable.Rows[110][4] = "Status/Control";
            this.msaTable.Rows[111][4] = "Reserved";
            this.msaTable.Rows[112][4] = "Alarm flags";
            this.msaTable.Rows[113][4] = "Alarm flags";
            this.msaTable.Rows[114][4] = "Unallocated";
            this.msaTable.Rows[115][4] = "CDR Unlocked";
            this.msaTable.Rows[116][4] = "Warning flags";
            this.msaTable.Rows[117][4] = "Warning flags";
            this.msaTable.Rows[118][4] = "Ext status/control";
            this.msaTable.Rows[119][4] = "Ext status/control";

            for (var i = 120; i < 127; i++) this.msaTable.Rows[i][4] = "Vendor Specific";

            this.msaTable.Rows[127][4] = "Page Select Byte";

            // Rows 128 to 247 make 120 rows and 248 to 255 the remaining eight, so the labels end
            // exactly at row 255.
            for (var i = 128; i < 248; i++) this.msaTable.Rows[i][4] = "User Writable EEPROM";
            for (var i = 248; i < 256; i++) this.msaTable.Rows[i][4] = "Vendor control";

            msaGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        }

        /// <summary>
        /// Labels rows 0 through 255 with the first block's layout, the same as the first 256 rows
        /// written by FillMSADescriptionSaA0andA2. Any rows past 255 keep whatever column 4 already
        /// held.
        /// </summary>
        private void FillMSADescriptionSaA0()
        {
            this.msaTable.Rows[0][4] = "Identifier";
            this.msaTable.Rows[1][4] = "Ext. Identifier";
            this.msaTable.Rows[2][4] = "Connector";
            for (var i = 3; i < 11; i++) this.msaTable.Rows[i][4] = "Transceiver";

            this.msaTable.Rows[11][4] = "Encoding";
            this.msaTable.Rows[12][4] = "BR, Nominal";
            this.msaTable.Rows[13][4] = "Rate Identifier";
            this.msaTable.Rows[14][4] = "Length(SMF,km)";
            this.msaTable.Rows[15][4] = "Length(SMF)";
            this.msaTable.Rows[16][4] = "Length";
            this.msaTable.Rows[17][4] = "Length";
            this.msaTable.Rows[18][4] = "Length";
            this.msaTable.Rows[19][4] = "Length";

            for (var i = 20; i < 36; i++) this.msaTable.Rows[i][4] = "Vendor Name";

            // Row 36 also gets Transceiver, apart from the eight-row range 3 to 10, so this label
            // appears in two places.
            this.msaTable.Rows[36][4] = "Transceiver";

            for (var i = 37; i < 40; i++) this.msaTable.Rows[i][4] = "Vendor OUI";
            for (var i = 40; i < 56; i++) this.msaTable.Rows[i][4] = "Vendor PN";
            for (var i = 56; i < 60; i++) this.msaTable.Rows[i][4] = "Vendor rev";

            this.msaTable.Rows[60][4] = "Wavelength";
            this.msaTable.Rows[61][4] = "Wavelength";
            this.msaTable.Rows[62][4] = "Unallocated";

            this.msaTable.Rows[63][4] = "CC_BASE";
            this.msaTable.Rows[64][4] = "Options";
            this.msaTable.Rows[65][4] = "Options";

            this.msaTable.Rows[66][4] = "BR,max";
            this.msaTable.Rows[67][4] = "BR,min";

            for (var i = 68; i < 84; i++) this.msaTable.Rows[i][4] = "Vendor SN";
            for (var i = 84; i < 92; i++) this.msaTable.Rows[i][4] = "Date code";

            this.msaTable.Rows[92][4] = "Diagnostic Monitoring Type";
            this.msaTable.Rows[93][4] = "Enhanced Options";
            this.msaTable.Rows[94][4] = "SFF-8472 Compliance";
            this.msaTable.Rows[95][4] = "CC_EXT";

            for (var i = 96; i < 128; i++) this.msaTable.Rows[i][4] = "Vendor Specific";
            // Rows 128 to 255, 128 rows in all, read Reserved and complete the 256-row block.
            for (var i = 128; i < 256; i++) this.msaTable.Rows[i][4] = "Reserved";
            msaGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        }
    }
}
