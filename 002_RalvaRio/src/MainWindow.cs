/*
 * Writes a human-readable description into column 4 of each row 0 through 639 of msaTable, one row
 * per byte, then sets msaGrid to size its columns to the new text. Row numbers follow the byte
 * layout the labels describe. Rows 0–127 cover the lower block. Rows 126 and 127 are labelled as
 * bank and page select. Rows 128 onward come in further 128-row blocks. Most labels are fixed, but
 * 64 rows switch text on whether moduleCMISVersion equals 5. The moduleCMISVersion field must be
 * set before the method runs. Calling it again after the version changes rewrites those rows to
 * match.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Markup;

namespace RalvaRio
{
public partial class MainWindow : System.Windows.Window, INotifyPropertyChanged, IComponentConnector
{

        /// <summary>
        /// Fills only column index 4 and leaves every other column as it was. msaTable must already
        /// hold at least 640 rows and at least five columns, because the last write is row 639,
        /// column 4. With fewer rows or columns, the row or column indexing throws partway through,
        /// leaving earlier rows labelled and later ones not. The version test is a plain equality
        /// with 5. A value of 4, 0, 6 or anything else takes the non-5 text. The method only writes
        /// values, so running it twice with the same version gives the same result.
        /// </summary>
        public void FillCMISMSADescription()
        {
            // Row numbers in this first block equal the byte offset, 0–127. A field several bytes
            // wide repeats its label on each of its rows, so a reader of the grid sees where a
            // field starts and ends.
            msaTable.Rows[0][4] = "Identifier";
            msaTable.Rows[1][4] = "Revision Compliance";
            msaTable.Rows[2][4] = "CLEI code present";
            msaTable.Rows[3][4] = "Module State";
            msaTable.Rows[4][4] = "Bank 0 flag summary";
            msaTable.Rows[5][4] = "Bank 1 flag summary";
            msaTable.Rows[6][4] = "Bank 2 flag summary";
            msaTable.Rows[7][4] = "Bank 3 flag summary";
            // Row 8 carries the longest label in this block. AutoSizeColumnsMode at the end of the
            // method is what lets the whole text show.
            msaTable.Rows[8][4] = "Data Path/Module firmware fault and Module State changed flag";
            // Rows 9 through 11 each describe a latched alarm and warning byte. The labels pair
            // two quantities per row, for example VCC3.3 with Temp on row 9.
            msaTable.Rows[9][4] = "Latched VCC3.3/Temp Alarm and Warning";
            msaTable.Rows[10][4] = "Latched AUX1/2 Alarm and Warning";
            msaTable.Rows[11][4] = "Latched Vendor Defined/AUX3 Alarm and Warning";
            msaTable.Rows[12][4] = "Reserved";
            msaTable.Rows[13][4] = "Custom";
            // Each measured value spans two rows, MSB first and LSB next. Temperature 1 takes rows
            // 14 and 15, and supply 3.3 V takes 16 and 17. The pattern runs in pairs through the
            // Custom value at rows 24 and 25. Code that joins a 16-bit value from this table
            // should read the even row as the high byte. For example, 0x1A in row 14 and 0x40 in
            // row 15 give 0x1A40.
            msaTable.Rows[14][4] = "Internally measured Temperature 1 MSB";
            msaTable.Rows[15][4] = "Internally measured Temperature 1 LSB";
            msaTable.Rows[16][4] = "Internally measured Supply 3.3v MSB";
            msaTable.Rows[17][4] = "Internally measured Supply 3.3v LSB";
            msaTable.Rows[18][4] = "Internally measured AUX1 MSB";
            msaTable.Rows[19][4] = "Internally measured AUX1 LSB";
            msaTable.Rows[20][4] = "Internally measured AUX2 MSB";
            msaTable.Rows[21][4] = "Internally measured AUX2 LSB";
            msaTable.Rows[22][4] = "Internally measured AUX3 MSB";
            msaTable.Rows[23][4] = "Internally measured AUX3 LSB";
            msaTable.Rows[24][4] = "Internally measured Custom MSB";
            msaTable.Rows[25][4] = "Internally measured Custom LSB";
            // Row 26 is the only row in this stretch labelled as a reset control. Rows 27 through
            // 30 after it are Reserved or Custom.
            msaTable.Rows[26][4] = "Software reset";
            msaTable.Rows[27][4] = "Reserved";
            msaTable.Rows[28][4] = "Reserved";
            msaTable.Rows[29][4] = "Custom";
            msaTable.Rows[30][4] = "Custom";
            // Rows 31 through 34 are mask bytes. Their labels mirror the latched flag rows 8
            // through 11, in the same order of state, voltage/temperature, AUX2/AUX1 and
            // vendor/AUX3.
            msaTable.Rows[31][4] = "State Changed Mask";
            msaTable.Rows[32][4] = "Voltage/Temperature Mask";
            msaTable.Rows[33][4] = "AUX2/AUX1 mask";
            msaTable.Rows[34][4] = "Vendor Defined/AUX3 Mask";
            msaTable.Rows[35][4] = "Reserved";
            msaTable.Rows[36][4] = "Custom";
            // Rows 37 through 41 depend on the version. With moduleCMISVersion equal to 5, rows 37
            // and 38 both read "CDB command status" and rows 39 and 40 read the firmware version
            // text. With 4, or any value other than 5, all five rows read "Reserved".
            msaTable.Rows[37][4] = moduleCMISVersion == 5 ? "CDB command status" : "Reserved";
            msaTable.Rows[38][4] = moduleCMISVersion == 5 ? "CDB command status" : "Reserved";
            msaTable.Rows[39][4] = moduleCMISVersion == 5 ? "Module Active Firmware Version number" : "Reserved";
            msaTable.Rows[40][4] = moduleCMISVersion == 5 ? "Module Active Firmware Version number" : "Reserved";
            msaTable.Rows[41][4] = moduleCMISVersion == 5 ? "Fault cause for entering ModuleFault state" : "Reserved";
            // Rows 42 through 63 are Reserved for every version, 22 rows in all.
            msaTable.Rows[42][4] = "Reserved";
            msaTable.Rows[43][4] = "Reserved";
            msaTable.Rows[44][4] = "Reserved";
            msaTable.Rows[45][4] = "Reserved";
            msaTable.Rows[46][4] = "Reserved";
            msaTable.Rows[47][4] = "Reserved";
            msaTable.Rows[48][4] = "Reserved";
            msaTable.Rows[49][4] = "Reserved";
            msaTable.Rows[50][4] = "Reserved";
            msaTable.Rows[51][4] = "Reserved";
            msaTable.Rows[52][4] = "Reserved";
            msaTable.Rows[53][4] = "Reserved";
            msaTable.Rows[54][4] = "Reserved";
            msaTable.Rows[55][4] = "Reserved";
            msaTable.Rows[56][4] = "Reserved";
            msaTable.Rows[57][4] = "Reserved";
            msaTable.Rows[58][4] = "Reserved";
            msaTable.Rows[59][4] = "Reserved";
            msaTable.Rows[60][4] = "Reserved";
            msaTable.Rows[61][4] = "Reserved";
            msaTable.Rows[62][4] = "Reserved";
            msaTable.Rows[63][4] = "Reserved";
            // Rows 64 through 84 carry the Custom label, 21 rows in all.
            msaTable.Rows[64][4] = "Custom";
            msaTable.Rows[65][4] = "Custom";
            msaTable.Rows[66][4] = "Custom";
            msaTable.Rows[67][4] = "Custom";
            msaTable.Rows[68][4] = "Custom";
            msaTable.Rows[69][4] = "Custom";
            msaTable.Rows[70][4] = "Custom";
            msaTable.Rows[71][4] = "Custom";
            msaTable.Rows[72][4] = "Custom";
            msaTable.Rows[73][4] = "Custom";
            msaTable.Rows[74][4] = "Custom";
            msaTable.Rows[75][4] = "Custom";
            msaTable.Rows[76][4] = "Custom";
            msaTable.Rows[77][4] = "Custom";
            msaTable.Rows[78][4] = "Custom";
            msaTable.Rows[79][4] = "Custom";
            msaTable.Rows[80][4] = "Custom";
            msaTable.Rows[81][4] = "Custom";
            msaTable.Rows[82][4] = "Custom";
            msaTable.Rows[83][4] = "Custom";
            msaTable.Rows[84][4] = "Custom";
            // Row 85 is a single-byte code. The next 32 rows, 86 through 117, all share one label,
            // so the grid shows one long advertising area rather than the individual descriptors
            // inside it.
            msaTable.Rows[85][4] = "Module Type Advertising Code";
            msaTable.Rows[86][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[87][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[88][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[89][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[90][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[91][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[92][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[93][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[94][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[95][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[96][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[97][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[98][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[99][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[100][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[101][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[102][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[103][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[104][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[105][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[106][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[107][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[108][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[109][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[110][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[111][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[112][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[113][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[114][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[115][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[116][4] = "Cable Host-Media Interfaces Advertising Option";
            msaTable.Rows[117][4] = "Cable Host-Media Interfaces Advertising Option";
            // Rows 118 through 125 are the eight password rows. Their label keeps a trailing
            // space, and that space is part of the displayed text.
            msaTable.Rows[118][4] = "Password area ";
            msaTable.Rows[119][4] = "Password area ";
            msaTable.Rows[120][4] = "Password area ";
            msaTable.Rows[121][4] = "Password area ";
            msaTable.Rows[122][4] = "Password area ";
            msaTable.Rows[123][4] = "Password area ";
            msaTable.Rows[124][4] = "Password area ";
            msaTable.Rows[125][4] = "Password area ";
            // Rows 126 and 127 close the first block. Every row from 128 on belongs to a 128-row
            // block whose bytes the labels number from 128 to 255 within that block.
            msaTable.Rows[126][4] = "Bank Select Byte";
            msaTable.Rows[127][4] = "Page Select Byte";
            // Row 128 starts the second block and repeats the "Identifier" label of row 0. A row's
            // offset within this block is its row number minus 128, so row 129 is offset 1.
            msaTable.Rows[128][4] = "Identifier";
            // The vendor name occupies 16 rows, 129 through 144, one character byte per row.
            msaTable.Rows[129][4] = "Vendor Name";
            msaTable.Rows[130][4] = "Vendor Name";
            msaTable.Rows[131][4] = "Vendor Name";
            msaTable.Rows[132][4] = "Vendor Name";
            msaTable.Rows[133][4] = "Vendor Name";
            msaTable.Rows[134][4] = "Vendor Name";
            msaTable.Rows[135][4] = "Vendor Name";
            msaTable.Rows[136][4] = "Vendor Name";
            msaTable.Rows[137][4] = "Vendor Name";
            msaTable.Rows[138][4] = "Vendor Name";
            msaTable.Rows[139][4] = "Vendor Name";
            msaTable.Rows[140][4] = "Vendor Name";
            msaTable.Rows[141][4] = "Vendor Name";
            msaTable.Rows[142][4] = "Vendor Name";
            msaTable.Rows[143][4] = "Vendor Name";
            msaTable.Rows[144][4] = "Vendor Name";
            // The vendor OUI takes three rows, 145 through 147.
            msaTable.Rows[145][4] = "Vendor OUI";
            msaTable.Rows[146][4] = "Vendor OUI";
            msaTable.Rows[147][4] = "Vendor OUI";
            // The vendor part number takes 16 rows, 148 through 163, the same width as the vendor
            // name.
            msaTable.Rows[148][4] = "Vendor PN";
            msaTable.Rows[149][4] = "Vendor PN";
            msaTable.Rows[150][4] = "Vendor PN";
            msaTable.Rows[151][4] = "Vendor PN";
            msaTable.Rows[152][4] = "Vendor PN";
            msaTable.Rows[153][4] = "Vendor PN";
            msaTable.Rows[154][4] = "Vendor PN";
            msaTable.Rows[155][4] = "Vendor PN";
            msaTable.Rows[156][4] = "Vendor PN";
            msaTable.Rows[157][4] = "Vendor PN";
            msaTable.Rows[158][4] = "Vendor PN";
            msaTable.Rows[159][4] = "Vendor PN";
            msaTable.Rows[160][4] = "Vendor PN";
            msaTable.Rows[161][4] = "Vendor PN";
            msaTable.Rows[162][4] = "Vendor PN";
            msaTable.Rows[163][4] = "Vendor PN";
            // The vendor revision is two rows, 164 and 165. The serial number takes the 16 rows
            // from 166 to 181.
            msaTable.Rows[164][4] = "Vendor Rev";
            msaTable.Rows[165][4] = "Vendor Rev";
            msaTable.Rows[166][4] = "Vendor SN";
            msaTable.Rows[167][4] = "Vendor SN";
            msaTable.Rows[168][4] = "Vendor SN";
            msaTable.Rows[169][4] = "Vendor SN";
            msaTable.Rows[170][4] = "Vendor SN";
            msaTable.Rows[171][4] = "Vendor SN";
            msaTable.Rows[172][4] = "Vendor SN";
            msaTable.Rows[173][4] = "Vendor SN";
            msaTable.Rows[174][4] = "Vendor SN";
            msaTable.Rows[175][4] = "Vendor SN";
            msaTable.Rows[176][4] = "Vendor SN";
            msaTable.Rows[177][4] = "Vendor SN";
            msaTable.Rows[178][4] = "Vendor SN";
            msaTable.Rows[179][4] = "Vendor SN";
            msaTable.Rows[180][4] = "Vendor SN";
            msaTable.Rows[181][4] = "Vendor SN";
            // The date code spans eight rows, 182 through 189.
            msaTable.Rows[182][4] = "Date Code";
            msaTable.Rows[183][4] = "Date Code";
            msaTable.Rows[184][4] = "Date Code";
            msaTable.Rows[185][4] = "Date Code";
            msaTable.Rows[186][4] = "Date Code";
            msaTable.Rows[187][4] = "Date Code";
            msaTable.Rows[188][4] = "Date Code";
            msaTable.Rows[189][4] = "Date Code";
            // The CLEI code spans ten rows, 190 through 199.
            msaTable.Rows[190][4] = "CLEI Code";
            msaTable.Rows[191][4] = "CLEI Code";
            msaTable.Rows[192][4] = "CLEI Code";
            msaTable.Rows[193][4] = "CLEI Code";
            msaTable.Rows[194][4] = "CLEI Code";
            msaTable.Rows[195][4] = "CLEI Code";
            msaTable.Rows[196][4] = "CLEI Code";
            msaTable.Rows[197][4] = "CLEI Code";
            msaTable.Rows[198][4] = "CLEI Code";
            msaTable.Rows[199][4] = "CLEI Code";
            // Rows 200 and 201 share the power characteristics label. Rows 202 and 203 are
            // single-byte fields.
            msaTable.Rows[200][4] = "Module Power Characteristics";
            msaTable.Rows[201][4] = "Module Power Characteristics";
            msaTable.Rows[202][4] = "Cable assembly length";
            msaTable.Rows[203][4] = "Media Connector Type";
            // The copper cable attenuation label covers six rows, 204 through 209.
            msaTable.Rows[204][4] = "Copper Cable Attenuation";
            msaTable.Rows[205][4] = "Copper Cable Attenuation";
            msaTable.Rows[206][4] = "Copper Cable Attenuation";
            msaTable.Rows[207][4] = "Copper Cable Attenuation";
            msaTable.Rows[208][4] = "Copper Cable Attenuation";
            msaTable.Rows[209][4] = "Copper Cable Attenuation";
            // Only row 210 of the lane information pair changes with the version. Row 211 keeps
            // "Cable Assembly Lane Information" for every version, so with version 5 the two rows
            // show different text.
            msaTable.Rows[210][4] = moduleCMISVersion == 5 ? "Media Lane Information " : "Cable Assembly Lane Information";
            msaTable.Rows[211][4] = "Cable Assembly Lane Information";
            msaTable.Rows[212][4] = "Media Interface Technology";
            // Rows 213 through 220 are Reserved and row 221 is Custom, just ahead of the checksum
            // row.
            msaTable.Rows[213][4] = "Reserved";
            msaTable.Rows[214][4] = "Reserved";
            msaTable.Rows[215][4] = "Reserved";
            msaTable.Rows[216][4] = "Reserved";
            msaTable.Rows[217][4] = "Reserved";
            msaTable.Rows[218][4] = "Reserved";
            msaTable.Rows[219][4] = "Reserved";
            msaTable.Rows[220][4] = "Reserved";
            msaTable.Rows[221][4] = "Custom";
            // Row 222 is the checksum of the second block. It sits at offset 94 within the block
            // that starts at row 128.
            msaTable.Rows[222][4] = "Checksum";
            // Rows 223 through 255 share the "User Custom Info NV" label, 33 rows in all, and fill
            // the second block to its end.
            msaTable.Rows[223][4] = "User Custom Info NV";
            msaTable.Rows[224][4] = "User Custom Info NV";
            msaTable.Rows[225][4] = "User Custom Info NV";
            msaTable.Rows[226][4] = "User Custom Info NV";
            msaTable.Rows[227][4] = "User Custom Info NV";
            msaTable.Rows[228][4] = "User Custom Info NV";
            msaTable.Rows[229][4] = "User Custom Info NV";
            msaTable.Rows[230][4] = "User Custom Info NV";
            msaTable.Rows[231][4] = "User Custom Info NV";
            msaTable.Rows[232][4] = "User Custom Info NV";
            msaTable.Rows[233][4] = "User Custom Info NV";
            msaTable.Rows[234][4] = "User Custom Info NV";
            msaTable.Rows[235][4] = "User Custom Info NV";
            msaTable.Rows[236][4] = "User Custom Info NV";
            msaTable.Rows[237][4] = "User Custom Info NV";
            msaTable.Rows[238][4] = "User Custom Info NV";
            msaTable.Rows[239][4] = "User Custom Info NV";
            msaTable.Rows[240][4] = "User Custom Info NV";
            msaTable.Rows[241][4] = "User Custom Info NV";
            msaTable.Rows[242][4] = "User Custom Info NV";
            msaTable.Rows[243][4] = "User Custom Info NV";
            msaTable.Rows[244][4] = "User Custom Info NV";
            msaTable.Rows[245][4] = "User Custom Info NV";
            msaTable.Rows[246][4] = "User Custom Info NV";
            msaTable.Rows[247][4] = "User Custom Info NV";
            msaTable.Rows[248][4] = "User Custom Info NV";
            msaTable.Rows[249][4] = "User Custom Info NV";
            msaTable.Rows[250][4] = "User Custom Info NV";
            msaTable.Rows[251][4] = "User Custom Info NV";
            msaTable.Rows[252][4] = "User Custom Info NV";
            msaTable.Rows[253][4] = "User Custom Info NV";
            msaTable.Rows[254][4] = "User Custom Info NV";
            msaTable.Rows[255][4] = "User Custom Info NV";
            // Row 256 starts the third block. Its first four rows, 256 through 259, all switch
            // between the revisions wording for version 5 and the major/minor revision wording
            // otherwise.
            msaTable.Rows[256][4] = moduleCMISVersion == 5 ? "Inactive Firmware and Hardware revisions" : "Module Hardware and Firmware major/minor revision codes";
            msaTable.Rows[257][4] = moduleCMISVersion == 5 ? "Inactive Firmware and Hardware revisions" : "Module Hardware and Firmware major/minor revision codes";
            msaTable.Rows[258][4] = moduleCMISVersion == 5 ? "Inactive Firmware and Hardware revisions" : "Module Hardware and Firmware major/minor revision codes";
            msaTable.Rows[259][4] = moduleCMISVersion == 5 ? "Inactive Firmware and Hardware revisions" : "Module Hardware and Firmware major/minor revision codes";
            // Rows 260 through 264 hold one link length per fibre type. The labels start with a
            // space, which stays in the displayed text. Row 265 between the lengths and the
            // wavelength pairs is Reserved.
            msaTable.Rows[260][4] = " link length SMF";
            msaTable.Rows[261][4] = " link length (OM5)";
            msaTable.Rows[262][4] = " link length (OM4)";
            msaTable.Rows[263][4] = " link length (OM3 50um)";
            msaTable.Rows[264][4] = " link length (OM2 50um)";
            msaTable.Rows[265][4] = " Reserved";
            // The nominal wavelength and the wavelength tolerance each take two rows, 266–267 and
            // 268–269.
            msaTable.Rows[266][4] = " Nominal Wavelength";
            msaTable.Rows[267][4] = " Nominal Wavelength";
            msaTable.Rows[268][4] = " Wavelength Tolerance";
            msaTable.Rows[269][4] = " Wavelength Tolerance";
            // Only the first of rows 270 through 272 depends on the version. With version 5 it
            // reads "Supported banks", while 271 and 272 keep the advertising label either way.
            msaTable.Rows[270][4] = moduleCMISVersion == 5 ? "Supported banks" : " Implemented Management Interface features advertising ";
            msaTable.Rows[271][4] = " Implemented Management Interface features advertising ";
            msaTable.Rows[272][4] = " Implemented Management Interface features advertising ";
            // Rows 273 through 282 are ten rows that all take "Module Characteristics" with
            // version 5 and the advertising wording otherwise.
            msaTable.Rows[273][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[274][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[275][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[276][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[277][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            // The non-5 text on row 278 has two trailing spaces where its neighbours have one. Any
            // code that compares these labels as strings would see that row as different from its
            // neighbours.
            msaTable.Rows[278][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising  ";
            msaTable.Rows[279][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[280][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[281][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            msaTable.Rows[282][4] = moduleCMISVersion == 5 ? "Module Characteristics" : " Module Characteristics advertising ";
            // Rows 283 through 290 come as four two-row pairs: controls, flags, monitors and
            // signal integrity controls. With version 5 each pair uses the "Supported" wording,
            // otherwise the "Implemented … advertising" wording.
            msaTable.Rows[283][4] = moduleCMISVersion == 5 ? "Supported Controls" : " Implemented Controls advertising";
            msaTable.Rows[284][4] = moduleCMISVersion == 5 ? "Supported Controls" : " Implemented Controls advertising";
            msaTable.Rows[285][4] = moduleCMISVersion == 5 ? "Supported Flags" : " Implemented Flags advertising";
            msaTable.Rows[286][4] = moduleCMISVersion == 5 ? "Supported Flags" : " Implemented Flags advertising";
            msaTable.Rows[287][4] = moduleCMISVersion == 5 ? "Supported Monitors" : " Implemented Monitors advertising";
            msaTable.Rows[288][4] = moduleCMISVersion == 5 ? "Supported Monitors" : " Implemented Monitors advertising";
            msaTable.Rows[289][4] = moduleCMISVersion == 5 ? "Supported Signal Integrity Controls" : " Implemented Signal Integrity Controls advertising";
            msaTable.Rows[290][4] = moduleCMISVersion == 5 ? "Supported Signal Integrity Controls" : " Implemented Signal Integrity Controls advertising";
            // Rows 291 through 297 carry content only for version 5, with four rows of CDB
            // functionality and three rows of durations. For any other version all seven read "
            // Reserved". Rows 298 through 303 are Reserved in every case.
            msaTable.Rows[291][4] = moduleCMISVersion == 5 ? "Supported CDB Functionality" : " Reserved";
            msaTable.Rows[292][4] = moduleCMISVersion == 5 ? "Supported CDB Functionality" : " Reserved";
            msaTable.Rows[293][4] = moduleCMISVersion == 5 ? "Supported CDB Functionality" : " Reserved";
            msaTable.Rows[294][4] = moduleCMISVersion == 5 ? "Supported CDB Functionality" : " Reserved";
            msaTable.Rows[295][4] = moduleCMISVersion == 5 ? "Additional Durations Advertisements" : " Reserved";
            msaTable.Rows[296][4] = moduleCMISVersion == 5 ? "Additional Durations Advertisements" : " Reserved";
            msaTable.Rows[297][4] = moduleCMISVersion == 5 ? "Additional Durations Advertisements" : " Reserved";
            msaTable.Rows[298][4] = " Reserved";
            msaTable.Rows[299][4] = " Reserved";
            msaTable.Rows[300][4] = " Reserved";
            msaTable.Rows[301][4] = " Reserved";
            msaTable.Rows[302][4] = " Reserved";
            msaTable.Rows[303][4] = " Reserved";
            // The media lane advertising label spans 15 rows, 304 through 318.
            msaTable.Rows[304][4] = " Module Media Lane Advertising";
            msaTable.Rows[305][4] = " Module Media Lane Advertising";
            msaTable.Rows[306][4] = " Module Media Lane Advertising";
            msaTable.Rows[307][4] = " Module Media Lane Advertising";
            msaTable.Rows[308][4] = " Module Media Lane Advertising";
            msaTable.Rows[309][4] = " Module Media Lane Advertising";
            msaTable.Rows[310][4] = " Module Media Lane Advertising";
            msaTable.Rows[311][4] = " Module Media Lane Advertising";
            msaTable.Rows[312][4] = " Module Media Lane Advertising";
            msaTable.Rows[313][4] = " Module Media Lane Advertising";
            msaTable.Rows[314][4] = " Module Media Lane Advertising";
            msaTable.Rows[315][4] = " Module Media Lane Advertising";
            msaTable.Rows[316][4] = " Module Media Lane Advertising";
            msaTable.Rows[317][4] = " Module Media Lane Advertising";
            msaTable.Rows[318][4] = " Module Media Lane Advertising";
            // Rows 319 through 350 are Custom, 32 rows in all.
            msaTable.Rows[319][4] = "Custom";
            msaTable.Rows[320][4] = "Custom";
            msaTable.Rows[321][4] = "Custom";
            msaTable.Rows[322][4] = "Custom";
            msaTable.Rows[323][4] = "Custom";
            msaTable.Rows[324][4] = "Custom";
            msaTable.Rows[325][4] = "Custom";
            msaTable.Rows[326][4] = "Custom";
            msaTable.Rows[327][4] = "Custom";
            msaTable.Rows[328][4] = "Custom";
            msaTable.Rows[329][4] = "Custom";
            msaTable.Rows[330][4] = "Custom";
            msaTable.Rows[331][4] = "Custom";
            msaTable.Rows[332][4] = "Custom";
            msaTable.Rows[333][4] = "Custom";
            msaTable.Rows[334][4] = "Custom";
            msaTable.Rows[335][4] = "Custom";
            msaTable.Rows[336][4] = "Custom";
            msaTable.Rows[337][4] = "Custom";
            msaTable.Rows[338][4] = "Custom";
            msaTable.Rows[339][4] = "Custom";
            msaTable.Rows[340][4] = "Custom";
            msaTable.Rows[341][4] = "Custom";
            msaTable.Rows[342][4] = "Custom";
            msaTable.Rows[343][4] = "Custom";
            msaTable.Rows[344][4] = "Custom";
            msaTable.Rows[345][4] = "Custom";
            msaTable.Rows[346][4] = "Custom";
            msaTable.Rows[347][4] = "Custom";
            msaTable.Rows[348][4] = "Custom";
            msaTable.Rows[349][4] = "Custom";
            msaTable.Rows[350][4] = "Custom";
            // Rows 351 through 378 switch together between the two labels, 28 rows in all. The
            // non-5 text on row 351 has no trailing space, unlike rows 352 onward.
            msaTable.Rows[351][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes";
            msaTable.Rows[352][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[353][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[354][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[355][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[356][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[357][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[358][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[359][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[360][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[361][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[362][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[363][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[364][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[365][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[366][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[367][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[368][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[369][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[370][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[371][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[372][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[373][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[374][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[375][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[376][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[377][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            msaTable.Rows[378][4] = moduleCMISVersion == 5 ? "Additional Application Descriptors" : "Module Host-Media Interfaces Advertising Codes ";
            // Rows 379 through 382 read "Reserved " with a trailing space. Row 383 is the checksum
            // at offset 127, the last byte of the third block.
            msaTable.Rows[379][4] = "Reserved ";
            msaTable.Rows[380][4] = "Reserved ";
            msaTable.Rows[381][4] = "Reserved ";
            msaTable.Rows[382][4] = "Reserved ";
            msaTable.Rows[383][4] = "Checksum";
            // Row 384 starts the fourth block, filled with thresholds. Each monitor takes eight
            // rows, in the order high alarm, low alarm, high warning, low warning, each as an MSB
            // row followed by an LSB row. For example, temperature takes rows 384–391 and supply
            // 3.3 V takes 392–399.
            msaTable.Rows[384][4] = "Temperature monitor high alarm threshold MSB";
            msaTable.Rows[385][4] = "Temperature monitor high alarm threshold LSB";
            msaTable.Rows[386][4] = "Temperature monitor low alarm threshold MSB";
            msaTable.Rows[387][4] = "Temperature monitor low alarm threshold LSB";
            msaTable.Rows[388][4] = "Temperature monitor high warning threshold MSB";
            msaTable.Rows[389][4] = "Temperature monitor high warning threshold LSB";
            msaTable.Rows[390][4] = "Temperature monitor low warning threshold MSB";
            msaTable.Rows[391][4] = "Temperature monitor low warning threshold LSB";
            msaTable.Rows[392][4] = "Supply 3.3-volt monitor high alarm threshold MSB";
            msaTable.Rows[393][4] = "Supply 3.3-volt monitor high alarm threshold LSB";
            msaTable.Rows[394][4] = "Supply 3.3-volt monitor low alarm threshold MSB";
            msaTable.Rows[395][4] = "Supply 3.3-volt monitor low alarm threshold LSB";
            msaTable.Rows[396][4] = "Supply 3.3-volt monitor high warning threshold MSB";
            msaTable.Rows[397][4] = "Supply 3.3-volt monitor high warning threshold LSB";
            msaTable.Rows[398][4] = "Supply 3.3-volt monitor low warning threshold MSB";
            msaTable.Rows[399][4] = "Supply 3.3-volt monitor low warning threshold LSB";
            // The Aux 1, Aux 2 and Aux 3 monitors follow the same eight-row pattern at 400–407,
            // 408–415 and 416–423.
            msaTable.Rows[400][4] = "Aux 1 monitor high alarm threshold MSB";
            msaTable.Rows[401][4] = "Aux 1 monitor high alarm threshold LSB";
            msaTable.Rows[402][4] = "Aux 1 monitor low alarm threshold MSB";
            msaTable.Rows[403][4] = "Aux 1 monitor low alarm threshold LSB";
            msaTable.Rows[404][4] = "Aux 1 monitor high warning threshold MSB";
            msaTable.Rows[405][4] = "Aux 1 monitor high warning threshold LSB";
            msaTable.Rows[406][4] = "Aux 1 monitor low warning threshold MSB";
            msaTable.Rows[407][4] = "Aux 1 monitor low warning threshold LSB";
            msaTable.Rows[408][4] = "Aux 2 monitor high alarm threshold MSB";
            msaTable.Rows[409][4] = "Aux 2 monitor high alarm threshold LSB";
            msaTable.Rows[410][4] = "Aux 2 monitor low alarm threshold MSB";
            msaTable.Rows[411][4] = "Aux 2 monitor low alarm threshold LSB";
            msaTable.Rows[412][4] = "Aux 2 monitor high warning threshold MSB";
            msaTable.Rows[413][4] = "Aux 2 monitor high warning threshold LSB";
            msaTable.Rows[414][4] = "Aux 2 monitor low warning threshold MSB";
            msaTable.Rows[415][4] = "Aux 2 monitor low warning threshold LSB";
            msaTable.Rows[416][4] = "Aux 3 monitor high alarm threshold MSB";
            msaTable.Rows[417][4] = "Aux 3 monitor high alarm threshold LSB";
            msaTable.Rows[418][4] = "Aux 3 monitor low alarm threshold MSB";
            msaTable.Rows[419][4] = "Aux 3 monitor low alarm threshold LSB";
            msaTable.Rows[420][4] = "Aux 3 monitor high warning threshold MSB";
            msaTable.Rows[421][4] = "Aux 3 monitor high warning threshold LSB";
            msaTable.Rows[422][4] = "Aux 3 monitor low warning threshold MSB";
            msaTable.Rows[423][4] = "Aux 3 monitor low warning threshold LSB";
            // The custom monitor thresholds sit at rows 424 through 431. Each threshold is still
            // an MSB row followed by an LSB row.
            msaTable.Rows[424][4] = "Custom monitor high alarm threshold MSB";
            msaTable.Rows[425][4] = "Custom monitor high alarm threshold LSB";
            msaTable.Rows[426][4] = "Custom monitor low alarm threshold MSB";
            msaTable.Rows[427][4] = "Custom monitor low alarm threshold LSB";
            msaTable.Rows[428][4] = "Custom monitor high warning threshold MSB";
            msaTable.Rows[429][4] = "Custom monitor high warning threshold LSB";
            msaTable.Rows[430][4] = "Custom monitor low warning threshold MSB";
            msaTable.Rows[431][4] = "Custom monitor low warning threshold LSB";
            // Tx optical power, Tx bias current and Rx optical power take rows 432–439, 440–447
            // and 448–455. Some Tx warning labels leave out the word "monitor", but the row order
            // matches the other monitors.
            msaTable.Rows[432][4] = "Tx optical power monitor high alarm threshold MSB";
            msaTable.Rows[433][4] = "Tx optical power monitor high alarm threshold LSB";
            msaTable.Rows[434][4] = "Tx optical power monitor low alarm threshold MSB";
            msaTable.Rows[435][4] = "Tx optical power monitor low alarm threshold LSB";
            msaTable.Rows[436][4] = "Tx optical power high warning threshold MSB";
            msaTable.Rows[437][4] = "Tx optical power high warning threshold LSB";
            msaTable.Rows[438][4] = "Tx optical power low warning threshold MSB";
            msaTable.Rows[439][4] = "Tx optical power low warning threshold LSB";
            msaTable.Rows[440][4] = "Tx bias current monitor high alarm threshold MSB";
            msaTable.Rows[441][4] = "Tx bias current monitor high alarm threshold LSB";
            msaTable.Rows[442][4] = "Tx bias current monitor low alarm threshold MSB";
            msaTable.Rows[443][4] = "Tx bias current monitor low alarm threshold LSB";
            msaTable.Rows[444][4] = "Tx bias current high warning threshold MSB";
            msaTable.Rows[445][4] = "Tx bias current high warning threshold LSB";
            msaTable.Rows[446][4] = "Tx bias current low warning threshold MSB";
            msaTable.Rows[447][4] = "Tx bias current low warning threshold LSB";
            msaTable.Rows[448][4] = "Rx optical power monitor high alarm threshold MSB";
            msaTable.Rows[449][4] = "Rx optical power monitor high alarm threshold LSB";
            msaTable.Rows[450][4] = "Rx optical power monitor low alarm threshold MSB";
            msaTable.Rows[451][4] = "Rx optical power monitor low alarm threshold LSB";
            msaTable.Rows[452][4] = "Rx optical power monitor high warning threshold MSB";
            msaTable.Rows[453][4] = "Rx optical power monitor high warning threshold LSB";
            msaTable.Rows[454][4] = "Rx optical power monitor low warning threshold MSB";
            msaTable.Rows[455][4] = "Rx optical power monitor low warning threshold LSB";
            // Rows 456 through 485 are Reserved, 30 rows in all.
            msaTable.Rows[456][4] = "Reserved";
            msaTable.Rows[457][4] = "Reserved";
            msaTable.Rows[458][4] = "Reserved";
            msaTable.Rows[459][4] = "Reserved";
            msaTable.Rows[460][4] = "Reserved";
            msaTable.Rows[461][4] = "Reserved";
            msaTable.Rows[462][4] = "Reserved";
            msaTable.Rows[463][4] = "Reserved";
            msaTable.Rows[464][4] = "Reserved";
            msaTable.Rows[465][4] = "Reserved";
            msaTable.Rows[466][4] = "Reserved";
            msaTable.Rows[467][4] = "Reserved";
            msaTable.Rows[468][4] = "Reserved";
            msaTable.Rows[469][4] = "Reserved";
            msaTable.Rows[470][4] = "Reserved";
            msaTable.Rows[471][4] = "Reserved";
            msaTable.Rows[472][4] = "Reserved";
            msaTable.Rows[473][4] = "Reserved";
            msaTable.Rows[474][4] = "Reserved";
            msaTable.Rows[475][4] = "Reserved";
            msaTable.Rows[476][4] = "Reserved";
            msaTable.Rows[477][4] = "Reserved";
            msaTable.Rows[478][4] = "Reserved";
            msaTable.Rows[479][4] = "Reserved";
            msaTable.Rows[480][4] = "Reserved";
            msaTable.Rows[481][4] = "Reserved";
            msaTable.Rows[482][4] = "Reserved";
            msaTable.Rows[483][4] = "Reserved";
            msaTable.Rows[484][4] = "Reserved";
            msaTable.Rows[485][4] = "Reserved";
            // Rows 486 through 510 are labelled customizable space, 25 rows in all.
            msaTable.Rows[486][4] = "Customizable space";
            msaTable.Rows[487][4] = "Customizable space";
            msaTable.Rows[488][4] = "Customizable space";
            msaTable.Rows[489][4] = "Customizable space";
            msaTable.Rows[490][4] = "Customizable space";
            msaTable.Rows[491][4] = "Customizable space";
            msaTable.Rows[492][4] = "Customizable space";
            msaTable.Rows[493][4] = "Customizable space";
            msaTable.Rows[494][4] = "Customizable space";
            msaTable.Rows[495][4] = "Customizable space";
            msaTable.Rows[496][4] = "Customizable space";
            msaTable.Rows[497][4] = "Customizable space";
            msaTable.Rows[498][4] = "Customizable space";
            msaTable.Rows[499][4] = "Customizable space";
            msaTable.Rows[500][4] = "Customizable space";
            msaTable.Rows[501][4] = "Customizable space";
            msaTable.Rows[502][4] = "Customizable space";
            msaTable.Rows[503][4] = "Customizable space";
            msaTable.Rows[504][4] = "Customizable space";
            msaTable.Rows[505][4] = "Customizable space";
            msaTable.Rows[506][4] = "Customizable space";
            msaTable.Rows[507][4] = "Customizable space";
            msaTable.Rows[508][4] = "Customizable space";
            msaTable.Rows[509][4] = "Customizable space";
            msaTable.Rows[510][4] = "Customizable space";
            // Row 511 is the checksum of the fourth block, again at offset 127, as row 383 is for
            // the third.
            msaTable.Rows[511][4] = "Checksum";
            // Row 512 starts the fifth and last block. Unlike the earlier blocks, its named bytes
            // are scattered between "User EEPROM NVR" rows: 513, 514 and 516 through 524 each have
            // their own label.
            msaTable.Rows[512][4] = "User EEPROM NVR";
            msaTable.Rows[513][4] = "Thermal load mode Select";
            msaTable.Rows[514][4] = "Target temperature";
            msaTable.Rows[515][4] = "User EEPROM NVR";
            // The insertion counter spans two rows, with the MSB on row 516 and the LSB on row
            // 517. Row 518 holds the cut-off temperature.
            msaTable.Rows[516][4] = "Insertion Counter MSB";
            msaTable.Rows[517][4] = "Insertion Counter LSB";
            msaTable.Rows[518][4] = "Cut-Off temperature";
            // Rows 519 through 522 name four controllers, the first two as power and the last two
            // as PWM. Rows 523 and 524 are single-byte state and IntL controls.
            msaTable.Rows[519][4] = "power controller 1";
            msaTable.Rows[520][4] = "power controller 2";
            msaTable.Rows[521][4] = "PWM controller 3";
            msaTable.Rows[522][4] = "PWM controller 4";
            msaTable.Rows[523][4] = "Digital state detection";
            msaTable.Rows[524][4] = "Digital Control of IntL";
            msaTable.Rows[525][4] = "User EEPROM NVR";
            msaTable.Rows[526][4] = "User EEPROM NVR";
            msaTable.Rows[527][4] = "User EEPROM NVR";
            msaTable.Rows[528][4] = "User EEPROM NVR";
            msaTable.Rows[529][4] = "User EEPROM NVR";
            msaTable.Rows[530][4] = "User EEPROM NVR";
            msaTable.Rows[531][4] = "User EEPROM NVR";
            msaTable.Rows[532][4] = "User EEPROM NVR";
            msaTable.Rows[533][4] = "User EEPROM NVR";
            msaTable.Rows[534][4] = "User EEPROM NVR";
            msaTable.Rows[535][4] = "User EEPROM NVR";
            // Rows 536 through 539 hold two measured temperatures as MSB/LSB pairs, numbered 2 and
            // 4 in the labels. They sit between two runs of NVR rows.
            msaTable.Rows[536][4] = "Internally measured module temperature 2 MSB";
            msaTable.Rows[537][4] = "Internally measured module temperature 2 LSB";
            msaTable.Rows[538][4] = "Internally measured module temperature 4 MSB";
            msaTable.Rows[539][4] = "Internally measured module temperature 4 LSB";
            // From row 540 the NVR label runs without a break to row 639, the last row this method
            // writes. Rows past 639, if the table has any, keep whatever column 4 already held.
            msaTable.Rows[540][4] = "User EEPROM NVR";
            msaTable.Rows[541][4] = "User EEPROM NVR";
            msaTable.Rows[542][4] = "User EEPROM NVR";
            msaTable.Rows[543][4] = "User EEPROM NVR";
            msaTable.Rows[544][4] = "User EEPROM NVR";
            msaTable.Rows[545][4] = "User EEPROM NVR";
            msaTable.Rows[546][4] = "User EEPROM NVR";
            msaTable.Rows[547][4] = "User EEPROM NVR";
            msaTable.Rows[548][4] = "User EEPROM NVR";
            msaTable.Rows[549][4] = "User EEPROM NVR";
            msaTable.Rows[550][4] = "User EEPROM NVR";
            msaTable.Rows[551][4] = "User EEPROM NVR";
            msaTable.Rows[552][4] = "User EEPROM NVR";
            msaTable.Rows[553][4] = "User EEPROM NVR";
            msaTable.Rows[554][4] = "User EEPROM NVR";
            msaTable.Rows[555][4] = "User EEPROM NVR";
            msaTable.Rows[556][4] = "User EEPROM NVR";
            msaTable.Rows[557][4] = "User EEPROM NVR";
            msaTable.Rows[558][4] = "User EEPROM NVR";
            msaTable.Rows[559][4] = "User EEPROM NVR";
            msaTable.Rows[560][4] = "User EEPROM NVR";
            msaTable.Rows[561][4] = "User EEPROM NVR";
            msaTable.Rows[562][4] = "User EEPROM NVR";
            msaTable.Rows[563][4] = "User EEPROM NVR";
            msaTable.Rows[564][4] = "User EEPROM NVR";
            msaTable.Rows[565][4] = "User EEPROM NVR";
            msaTable.Rows[566][4] = "User EEPROM NVR";
            msaTable.Rows[567][4] = "User EEPROM NVR";
            msaTable.Rows[568][4] = "User EEPROM NVR";
            msaTable.Rows[569][4] = "User EEPROM NVR";
            msaTable.Rows[570][4] = "User EEPROM NVR";
            msaTable.Rows[571][4] = "User EEPROM NVR";
            msaTable.Rows[572][4] = "User EEPROM NVR";
            msaTable.Rows[573][4] = "User EEPROM NVR";
            msaTable.Rows[574][4] = "User EEPROM NVR";
            msaTable.Rows[575][4] = "User EEPROM NVR";
            msaTable.Rows[576][4] = "User EEPROM NVR";
            msaTable.Rows[577][4] = "User EEPROM NVR";
            msaTable.Rows[578][4] = "User EEPROM NVR";
            msaTable.Rows[579][4] = "User EEPROM NVR";
            msaTable.Rows[580][4] = "User EEPROM NVR";
            msaTable.Rows[581][4] = "User EEPROM NVR";
            msaTable.Rows[582][4] = "User EEPROM NVR";
            msaTable.Rows[583][4] = "User EEPROM NVR";
            msaTable.Rows[584][4] = "User EEPROM NVR";
            msaTable.Rows[585][4] = "User EEPROM NVR";
            msaTable.Rows[586][4] = "User EEPROM NVR";
            msaTable.Rows[587][4] = "User EEPROM NVR";
            msaTable.Rows[588][4] = "User EEPROM NVR";
            msaTable.Rows[589][4] = "User EEPROM NVR";
            msaTable.Rows[590][4] = "User EEPROM NVR";
            msaTable.Rows[591][4] = "User EEPROM NVR";
            msaTable.Rows[592][4] = "User EEPROM NVR";
            msaTable.Rows[593][4] = "User EEPROM NVR";
            msaTable.Rows[594][4] = "User EEPROM NVR";
            msaTable.Rows[595][4] = "User EEPROM NVR";
            msaTable.Rows[596][4] = "User EEPROM NVR";
            msaTable.Rows[597][4] = "User EEPROM NVR";
            msaTable.Rows[598][4] = "User EEPROM NVR";
            msaTable.Rows[599][4] = "User EEPROM NVR";
            msaTable.Rows[600][4] = "User EEPROM NVR";
            msaTable.Rows[601][4] = "User EEPROM NVR";
            msaTable.Rows[602][4] = "User EEPROM NVR";
            msaTable.Rows[603][4] = "User EEPROM NVR";
            msaTable.Rows[604][4] = "User EEPROM NVR";
            msaTable.Rows[605][4] = "User EEPROM NVR";
            msaTable.Rows[606][4] = "User EEPROM NVR";
            msaTable.Rows[607][4] = "User EEPROM NVR";
            msaTable.Rows[608][4] = "User EEPROM NVR";
            msaTable.Rows[609][4] = "User EEPROM NVR";
            msaTable.Rows[610][4] = "User EEPROM NVR";
            msaTable.Rows[611][4] = "User EEPROM NVR";
            msaTable.Rows[612][4] = "User EEPROM NVR";
            msaTable.Rows[613][4] = "User EEPROM NVR";
            msaTable.Rows[614][4] = "User EEPROM NVR";
            msaTable.Rows[615][4] = "User EEPROM NVR";
            msaTable.Rows[616][4] = "User EEPROM NVR";
            msaTable.Rows[617][4] = "User EEPROM NVR";
            msaTable.Rows[618][4] = "User EEPROM NVR";
            msaTable.Rows[619][4] = "User EEPROM NVR";
            msaTable.Rows[620][4] = "User EEPROM NVR";
            msaTable.Rows[621][4] = "User EEPROM NVR";
            msaTable.Rows[622][4] = "User EEPROM NVR";
            msaTable.Rows[623][4] = "User EEPROM NVR";
            msaTable.Rows[624][4] = "User EEPROM NVR";
            msaTable.Rows[625][4] = "User EEPROM NVR";
            msaTable.Rows[626][4] = "User EEPROM NVR";
            msaTable.Rows[627][4] = "User EEPROM NVR";
            msaTable.Rows[628][4] = "User EEPROM NVR";
            msaTable.Rows[629][4] = "User EEPROM NVR";
            msaTable.Rows[630][4] = "User EEPROM NVR";
            msaTable.Rows[631][4] = "User EEPROM NVR";
            msaTable.Rows[632][4] = "User EEPROM NVR";
            msaTable.Rows[633][4] = "User EEPROM NVR";
            msaTable.Rows[634][4] = "User EEPROM NVR";
            msaTable.Rows[635][4] = "User EEPROM NVR";
            msaTable.Rows[636][4] = "User EEPROM NVR";
            msaTable.Rows[637][4] = "User EEPROM NVR";
            msaTable.Rows[638][4] = "User EEPROM NVR";
            msaTable.Rows[639][4] = "User EEPROM NVR";


            // AllCells makes msaGrid size each column to the widest content among all its cells,
            // header included. Long labels such as row 8 or the advertising rows therefore show in
            // full, not clipped.
            msaGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }
}
}
