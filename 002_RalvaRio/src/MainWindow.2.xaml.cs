/*
 * Labels the rows of msaTable with readable descriptions. The method first blanks the description
 * column (index 4) of every row. It then writes fixed text into that column for selected row
 * indices, and finally has msaGrid size its columns to fit all cells. The MSB/LSB pairs show that
 * each row stands for one byte, so fields that span several bytes repeat the same label on
 * consecutive rows, and rows with no entry stay blank. The table must already hold its rows and
 * columns before this runs.
 */
namespace RalvaRio
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Media;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    using Microsoft.Win32;
    
    using SciChart.Charting.ChartModifiers;
    using SciChart.Charting.Visuals.RenderableSeries;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals;
    using SciChart.Data.Model;

    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The highest index written is 630, so msaTable needs at least 631 rows and a fifth column
        /// that accepts strings. Otherwise an indexer throws partway through, and the labels
        /// written before the failing row stay in place. Calling the method again gives the same
        /// result, because the clearing loop and the fixed assignments don't depend on what was
        /// there before.
        /// </summary>
        public void FillMSADescription()
        {
            // Blanking every row first means any row not named below ends up as an empty string
            // rather than whatever the column held before; rows 1, 5 and 8, for example, stay
            // empty. The loop is bounded by Rows.Count, so it works for any table length, unlike
            // the fixed indices that follow.
            for (int i=0; i < msaTable.Rows.Count; i++) msaTable.Rows[i][4] = "";
            // Rows 0 to 127 form the first block of 128, ending with the page-select label at row
            // 127. Rows 128 to 255 form the next block, which again starts with an identifier at
            // row 128.
            msaTable.Rows[0][4] = "Identifier";
            msaTable.Rows[2][4] = "Status";
            msaTable.Rows[3][4] = "Latched Tx/Rx LOS";
            msaTable.Rows[4][4] = "Latched Tx Fault";
            msaTable.Rows[6][4] = "Latched Temp Low/High Alarm/Warning";
            msaTable.Rows[7][4] = "Latched Vcc Low/High Alarm/Warning";
            msaTable.Rows[9][4] = "Latched Rx1/Rx2 Power High/Low Alarm/Warning";
            msaTable.Rows[10][4] = "Latched Rx3/Rx4 Power Low/High Alarm/Warning";
            msaTable.Rows[11][4] = "Latched Tx1/Tx2 Bias Low/High Alarm/Warning";
            msaTable.Rows[12][4] = "Latched Tx3/Tx4 Bias Low/High Alarm/Warning";
            // Two-byte monitor values are split into an MSB row followed by its LSB row.
            // Temperature uses rows 22 and 23 and Vcc uses rows 26 and 27, with the two reserved
            // rows 24 and 25 between them.
            msaTable.Rows[22][4] = "Module Monitors: Temp MSB";
            msaTable.Rows[23][4] = "Module Monitors: Temp LSB";
            msaTable.Rows[24][4] = "Reserved";
            msaTable.Rows[25][4] = "Reserved";
            msaTable.Rows[26][4] = "Module Monitors: Vcc MSB";
            msaTable.Rows[27][4] = "Module Monitors: Vcc LSB";
            // The receive power and transmit bias monitors run as eight consecutive two-row pairs
            // from row 34 to row 49. Rx1 to Rx4 power take rows 34 to 41, then Tx1 to Tx4 bias
            // take rows 42 to 49.
            msaTable.Rows[34][4] = "Channel Monitors:Rx1 Power MSB";
            msaTable.Rows[35][4] = "Channel Monitors:Rx1 Power LSB";
            msaTable.Rows[36][4] = "Channel Monitors:Rx2 Power MSB";
            msaTable.Rows[37][4] = "Channel Monitors:Rx2 Power LSB";
            msaTable.Rows[38][4] = "Channel Monitors:Rx3 Power MSB";
            msaTable.Rows[39][4] = "Channel Monitors:Rx3 Power LSB";
            msaTable.Rows[40][4] = "Channel Monitors:Rx4 Power MSB";
            msaTable.Rows[41][4] = "Channel Monitors:Rx4 Power LSB";
            msaTable.Rows[42][4] = "Channel Monitors:Tx1 Bias MSB";
            msaTable.Rows[43][4] = "Channel Monitors:Tx1 Bias LSB";
            msaTable.Rows[44][4] = "Channel Monitors:Tx2 Bias MSB";
            msaTable.Rows[45][4] = "Channel Monitors:Tx2 Bias LSB";
            msaTable.Rows[46][4] = "Channel Monitors:Tx3 Bias MSB";
            msaTable.Rows[47][4] = "Channel Monitors:Tx3 Bias LSB";
            msaTable.Rows[48][4] = "Channel Monitors:Tx4 Bias MSB";
            msaTable.Rows[49][4] = "Channel Monitors:Tx4 Bias LSB";
            // The application-select labels run in descending channel order: Rx4 at row 89 down to
            // Rx1 at row 92, and Tx4 at row 94 down to Tx1 at row 97. The power row 93 sits
            // between the two groups.
            msaTable.Rows[86][4] = "Tx Disable";
            msaTable.Rows[87][4] = "Rx Rate Select";
            msaTable.Rows[88][4] = "Tx Rate Select";
            msaTable.Rows[89][4] = "Rx4 Application Select";
            msaTable.Rows[90][4] = "Rx3 Application Select";
            msaTable.Rows[91][4] = "Rx2 Application Select";
            msaTable.Rows[92][4] = "Rx1 Application Select";
            msaTable.Rows[93][4] = "Power set/Power override";
            msaTable.Rows[94][4] = "Tx4 Application Select";
            msaTable.Rows[95][4] = "Tx3 Application Select";
            msaTable.Rows[96][4] = "Tx2 Application Select";
            msaTable.Rows[97][4] = "Tx1 Application Select";
            // Masked rows 100, 101, 103 and 104 mirror the latched rows 3, 4, 6 and 7, each offset
            // by 97 rows (3 + 97 = 100).
            msaTable.Rows[100][4] = "Masked Tx/Rx LOS";
            msaTable.Rows[101][4] = "Masked Tx Fault";
            msaTable.Rows[103][4] = "Masked Temp Low/High Alarm/Warning";
            msaTable.Rows[104][4] = "Masked Vcc Low/High Alarm/Warning";
            // Eight password rows follow: 119 to 122 for changing and 123 to 126 for entry. Each
            // four-row area repeats its label on all four rows.
            msaTable.Rows[119][4] = "Password change entry area";
            msaTable.Rows[120][4] = "Password change entry area";
            msaTable.Rows[121][4] = "Password change entry area";
            msaTable.Rows[122][4] = "Password change entry area";
            msaTable.Rows[123][4] = "Password  entry area";
            msaTable.Rows[124][4] = "Password  entry area";
            msaTable.Rows[125][4] = "Password  entry area";
            msaTable.Rows[126][4] = "Password  entry area";
            msaTable.Rows[127][4] = "Page Select Byte";
            msaTable.Rows[128][4] = "Identifier";
            msaTable.Rows[129][4] = "Extended Identifier";
            msaTable.Rows[130][4] = "Connector";
            msaTable.Rows[131][4] = "10G Ethernet Compliance codes";
            msaTable.Rows[132][4] = "SONET Compliance Codes";
            msaTable.Rows[133][4] = "SONET Compliance Codes";
            msaTable.Rows[134][4] = "1G Ethernet Compliance Codes";
            msaTable.Rows[135][4] = "Fiber Channel link length/transmitter technology";
            msaTable.Rows[136][4] = "Fiber Channel transmitter technology";
            msaTable.Rows[137][4] = "Fiber Channel transmition media";
            msaTable.Rows[138][4] = "Fiber Channel speed";
            msaTable.Rows[139][4] = "Encoding";
            msaTable.Rows[140][4] = "Nominal BER";
            msaTable.Rows[141][4] = "Extended Rate Select Compliance";
            msaTable.Rows[142][4] = "SMF-km";
            msaTable.Rows[143][4] = "OM3";
            msaTable.Rows[144][4] = "OM2";
            msaTable.Rows[145][4] = "OM1";
            msaTable.Rows[146][4] = "Copper";
            msaTable.Rows[147][4] = "Device Technology";
            // Text fields get one label per byte. Vendor name covers 16 rows (148 to 163), part
            // number 16 rows (168 to 183), revision 2 rows (184 and 185) and serial number 16 rows
            // (196 to 211).
            msaTable.Rows[148][4] = "Vendor Name";
            msaTable.Rows[149][4] = "Vendor Name";
            msaTable.Rows[150][4] = "Vendor Name";
            msaTable.Rows[151][4] = "Vendor Name";
            msaTable.Rows[152][4] = "Vendor Name";
            msaTable.Rows[153][4] = "Vendor Name";
            msaTable.Rows[154][4] = "Vendor Name";
            msaTable.Rows[155][4] = "Vendor Name";
            msaTable.Rows[156][4] = "Vendor Name";
            msaTable.Rows[157][4] = "Vendor Name";
            msaTable.Rows[158][4] = "Vendor Name";
            msaTable.Rows[159][4] = "Vendor Name";
            msaTable.Rows[160][4] = "Vendor Name";
            msaTable.Rows[161][4] = "Vendor Name";
            msaTable.Rows[162][4] = "Vendor Name";
            msaTable.Rows[163][4] = "Vendor Name";
            msaTable.Rows[164][4] = "Extended Tranceiver Codes";
            msaTable.Rows[165][4] = "Vendor OUI";
            msaTable.Rows[166][4] = "Vendor OUI";
            msaTable.Rows[167][4] = "Vendor OUI";
            msaTable.Rows[168][4] = "Vendor PN";
            msaTable.Rows[169][4] = "Vendor PN";
            msaTable.Rows[170][4] = "Vendor PN";
            msaTable.Rows[171][4] = "Vendor PN";
            msaTable.Rows[172][4] = "Vendor PN";
            msaTable.Rows[173][4] = "Vendor PN";
            msaTable.Rows[174][4] = "Vendor PN";
            msaTable.Rows[175][4] = "Vendor PN";
            msaTable.Rows[176][4] = "Vendor PN";
            msaTable.Rows[177][4] = "Vendor PN";
            msaTable.Rows[178][4] = "Vendor PN";
            msaTable.Rows[179][4] = "Vendor PN";
            msaTable.Rows[180][4] = "Vendor PN";
            msaTable.Rows[181][4] = "Vendor PN";
            msaTable.Rows[182][4] = "Vendor PN";
            msaTable.Rows[183][4] = "Vendor PN";
            msaTable.Rows[184][4] = "Vendor Rev";
            msaTable.Rows[185][4] = "Vendor Rev";
            msaTable.Rows[186][4] = "Wavelength";
            msaTable.Rows[187][4] = "Wavelength";
            msaTable.Rows[188][4] = "Wavelength Tolerance";
            msaTable.Rows[189][4] = "Wavelength Tolerance";
            msaTable.Rows[190][4] = "Max case Temp";
            msaTable.Rows[191][4] = "CC_Base";
            msaTable.Rows[192][4] = "Options";
            msaTable.Rows[193][4] = "Options";
            msaTable.Rows[194][4] = "Options";
            msaTable.Rows[195][4] = "Options";
            msaTable.Rows[196][4] = "Vendor SN";
            msaTable.Rows[197][4] = "Vendor SN";
            msaTable.Rows[198][4] = "Vendor SN";
            msaTable.Rows[199][4] = "Vendor SN";
            msaTable.Rows[200][4] = "Vendor SN";
            msaTable.Rows[201][4] = "Vendor SN";
            msaTable.Rows[202][4] = "Vendor SN";
            msaTable.Rows[203][4] = "Vendor SN";
            msaTable.Rows[204][4] = "Vendor SN";
            msaTable.Rows[205][4] = "Vendor SN";
            msaTable.Rows[206][4] = "Vendor SN";
            msaTable.Rows[207][4] = "Vendor SN";
            msaTable.Rows[208][4] = "Vendor SN";
            msaTable.Rows[209][4] = "Vendor SN";
            msaTable.Rows[210][4] = "Vendor SN";
            msaTable.Rows[211][4] = "Vendor SN";
            // The date code uses two rows each for year, month and day (212 to 217), followed by
            // two lot-code rows at 218 and 219.
            msaTable.Rows[212][4] = "Date Code: Year";
            msaTable.Rows[213][4] = "Date Code: Year";
            msaTable.Rows[214][4] = "Date Code: Month";
            msaTable.Rows[215][4] = "Date Code: Month";
            msaTable.Rows[216][4] = "Date Code: Day";
            msaTable.Rows[217][4] = "Date Code: Day";
            msaTable.Rows[218][4] = "Vendor LOT Code";
            msaTable.Rows[219][4] = "Vendor LOT Code";
            msaTable.Rows[220][4] = "Diagnostic Monitoring type";
            msaTable.Rows[221][4] = "Enhanced Options";
            // Row 222 is skipped, so it keeps the empty string from the clearing loop. The 32 rows
            // from 224 to 255 are all labelled vendor specific.
            msaTable.Rows[223][4] = "CC_EXT";
            msaTable.Rows[224][4] = "Vendor Specific";
            msaTable.Rows[225][4] = "Vendor Specific";
            msaTable.Rows[226][4] = "Vendor Specific";
            msaTable.Rows[227][4] = "Vendor Specific";
            msaTable.Rows[228][4] = "Vendor Specific";
            msaTable.Rows[229][4] = "Vendor Specific";
            msaTable.Rows[230][4] = "Vendor Specific";
            msaTable.Rows[231][4] = "Vendor Specific";
            msaTable.Rows[232][4] = "Vendor Specific";
            msaTable.Rows[233][4] = "Vendor Specific";
            msaTable.Rows[234][4] = "Vendor Specific";
            msaTable.Rows[235][4] = "Vendor Specific";
            msaTable.Rows[236][4] = "Vendor Specific";
            msaTable.Rows[237][4] = "Vendor Specific";
            msaTable.Rows[238][4] = "Vendor Specific";
            msaTable.Rows[239][4] = "Vendor Specific";
            msaTable.Rows[240][4] = "Vendor Specific";
            msaTable.Rows[241][4] = "Vendor Specific";
            msaTable.Rows[242][4] = "Vendor Specific";
            msaTable.Rows[243][4] = "Vendor Specific";
            msaTable.Rows[244][4] = "Vendor Specific";
            msaTable.Rows[245][4] = "Vendor Specific";
            msaTable.Rows[246][4] = "Vendor Specific";
            msaTable.Rows[247][4] = "Vendor Specific";
            msaTable.Rows[248][4] = "Vendor Specific";
            msaTable.Rows[249][4] = "Vendor Specific";
            msaTable.Rows[250][4] = "Vendor Specific";
            msaTable.Rows[251][4] = "Vendor Specific";
            msaTable.Rows[252][4] = "Vendor Specific";
            msaTable.Rows[253][4] = "Vendor Specific";
            msaTable.Rows[254][4] = "Vendor Specific";
            msaTable.Rows[255][4] = "Vendor Specific";
            // Rows 256 to 259 open the third block of 128 (256 = 2 × 128). Only these first four
            // rows get labels; rows 260 to 383 stay blank.
            msaTable.Rows[256][4] = "CC_APS";
            msaTable.Rows[257][4] = "AST Table Length";
            msaTable.Rows[258][4] = "Application code 0";
            msaTable.Rows[259][4] = "Application code 0";
            // The CLEI code spans ten rows, 384 to 393, at the start of the fourth block (384 = 3
            // × 128). The rest of that block, up to row 511, stays blank.
            msaTable.Rows[384][4] = "CLEI Code";
            msaTable.Rows[385][4] = "CLEI Code";
            msaTable.Rows[386][4] = "CLEI Code";
            msaTable.Rows[387][4] = "CLEI Code";
            msaTable.Rows[388][4] = "CLEI Code";
            msaTable.Rows[389][4] = "CLEI Code";
            msaTable.Rows[390][4] = "CLEI Code";
            msaTable.Rows[391][4] = "CLEI Code";
            msaTable.Rows[392][4] = "CLEI Code";
            msaTable.Rows[393][4] = "CLEI Code";
            // The fifth block starts at row 512 (4 × 128). Each threshold set is four MSB/LSB
            // pairs in the order high alarm, low alarm, high warning, low warning. Temperature
            // therefore takes rows 512 to 519 and Vcc rows 528 to 535, with rows 520 to 527 left
            // blank.
            msaTable.Rows[512][4] = "Module Thresholds:Temp High Alarm MSB";
            msaTable.Rows[513][4] = "Module Thresholds:Temp High Alarm LSB";
            msaTable.Rows[514][4] = "Module Thresholds:Temp Low Alarm MSB";
            msaTable.Rows[515][4] = "Module Thresholds:Temp Low Alarm LSB";
            msaTable.Rows[516][4] = "Module Thresholds:Temp High Warning MSB";
            msaTable.Rows[517][4] = "Module Thresholds:Temp High Warning LSB";
            msaTable.Rows[518][4] = "Module Thresholds:Temp low Warning MSB";
            msaTable.Rows[519][4] = "Module Thresholds:Temp low Warning LSB";
            msaTable.Rows[528][4] = "Module Thresholds:Vcc High Alarm MSB";
            msaTable.Rows[529][4] = "Module Thresholds:Vcc High Alarm LSB";
            msaTable.Rows[530][4] = "Module Thresholds:Vcc low Alarm MSB";
            msaTable.Rows[531][4] = "Module Thresholds:Vcc low Alarm LSB";
            msaTable.Rows[532][4] = "Module Thresholds:Vcc High Warning MSB";
            msaTable.Rows[533][4] = "Module Thresholds:Vcc High Warning LSB";
            msaTable.Rows[534][4] = "Module Thresholds:Vcc Low Warning MSB";
            msaTable.Rows[535][4] = "Module Thresholds:Vcc Low Warning LSB";
            // Rx power thresholds take rows 560 to 567 and Tx bias thresholds rows 568 to 575,
            // again four MSB/LSB pairs each. Unlike the monitor labels, these carry no channel
            // number.
            msaTable.Rows[560][4] = "Module Thresholds:Rx Power High Alarm MSB";
            msaTable.Rows[561][4] = "Module Thresholds:Rx Power High Alarm LSB";
            msaTable.Rows[562][4] = "Module Thresholds:Rx Power Low Alarm MSB";
            msaTable.Rows[563][4] = "Module Thresholds:Rx Power Low Alarm LSB";
            msaTable.Rows[564][4] = "Module Thresholds:Rx Power High Warning MSB";
            msaTable.Rows[565][4] = "Module Thresholds:Rx Power High Warning LSB";
            msaTable.Rows[566][4] = "Module Thresholds:Rx Power Low Warning MSB";
            msaTable.Rows[567][4] = "Module Thresholds:Rx Power Low Warning LSB";
            msaTable.Rows[568][4] = "Module Thresholds:Tx Bias High Alarm MSB";
            msaTable.Rows[569][4] = "Module Thresholds:Tx Bias High Alarm LSB";
            msaTable.Rows[570][4] = "Module Thresholds:Tx Bias Low Alarm MSB";
            msaTable.Rows[571][4] = "Module Thresholds:Tx Bias Low Alarm LSB";
            msaTable.Rows[572][4] = "Module Thresholds:Tx Bias High Warning MSB";
            msaTable.Rows[573][4] = "Module Thresholds:Tx Bias High Warning LSB";
            msaTable.Rows[574][4] = "Module Thresholds:Tx Bias Low Warning MSB";
            msaTable.Rows[575][4] = "Module Thresholds:Tx Bias Low Warning LSB";
            // The last labelled rows, 625 to 630, hold the squelch, output-disable and
            // per-channel-pair masking labels. Row 630 is the highest index the method touches,
            // and any rows after it keep only the empty string.
            msaTable.Rows[625][4] = "Rx/Tx Squelch Disable";
            msaTable.Rows[626][4] = "Rx Output Disable";
            msaTable.Rows[627][4] = "Masking Rx1/Rx2 Power High/Low Alarm/Warning";
            msaTable.Rows[628][4] = "Masking Rx3/Rx4 Power High/Low Alarm/Warning";
            msaTable.Rows[629][4] = "Masking Tx1/Tx2 Bias High/Low Alarm/Warning";
            msaTable.Rows[630][4] = "Masking Tx3/Tx4 Bias High/Low Alarm/Warning";

            // AllCells sizes each column to fit its header and the content of every cell. Setting
            // it after the labels are written lets the description column widen to its longest
            // text, such as the masking labels just above.
            msaGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }

    }
}
