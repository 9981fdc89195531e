/*
 * Switches the main window between five analyzer types and runs a module state-machine test on the
 * chosen analyzer. Picking a type in dev_id replaces the shared wrapper, shows that type's tabs,
 * relabels and rebinds the memory table grid, moves the single monitor chart into that type's
 * panel, and marks the window as not connected. The start button saves the current signal modes
 * and I²C bus direction into fields, drives the module's control signals, and reads its identifier
 * over I²C. It then hosts either an in-reset dialog or one of three state-machine views in
 * g_stateMachine. Those views and the dialog report back through events whose handlers, like
 * RefreshStateMachineTest, put the saved modes and a bus direction back and show the start
 * controls again, while the two radio buttons rebuild the QSFP memory descriptions for either
 * layout.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Reflection;
using System.Windows.Forms.Integration;
using System.Windows.Resources;


using System.Windows.Shapes;
using System.Data.SqlClient;
using AnalyzerAPIWrapper;
using Line = System.Windows.Shapes.Line;
using System.Data.OleDb;
using SciChart.Charting.Visuals;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting;
using System.Windows.Markup;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Runtime.CompilerServices;
using Window = System.Windows.Window;
using DataGrid = System.Windows.Controls.DataGrid;
using TextBox = System.Windows.Controls.TextBox;
using CheckBox = System.Windows.Controls.CheckBox;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds the window for the analyzer type chosen in dev_id, whose index 0 to 4 is
        /// handled as QSFP, QDD, SFP, OSFP and SFP-DD. Any other index, such as -1 when nothing is
        /// selected, skips the switch and leaves the current wrapper and tabs in place, but still
        /// runs the not-connected reset at the end.
        /// </summary>
        private void dev_id_DropDownClosed(object sender, EventArgs e)
        {
            int selectedValue = dev_id.SelectedIndex;

            switch (selectedValue)
            {
                case 0:
                    // QSFP
                    wrapper = null;
                    // The old wrapper is dropped and a new one is created. deviceCount and
                    // enableMonitor are replaced only once initialized2 is set and the new wrapper
                    // reports a different count, and the new array starts all false. Example: 1
                    // device before and 2 now gives enableMonitor = bool[2] of false, which loses
                    // any monitor flags that were set.
                    wrapper = new WrapperQSFP(AnalyzerType.QSFP_ANA);
                    if (initialized2 && deviceCount != wrapper.GetDeviceCount())
                    {
                        deviceCount = wrapper.GetDeviceCount();
                        enableMonitor = new bool[deviceCount];
                    }


                    // devId mirrors the case index and is the value btn_init_stateMachine_Click
                    // branches on. QSFP shows the shared count, memory and functional tabs and
                    // hides every SFP, OSFP and SFP-DD specific tab.
                    devId = 0;
                    cnt_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tabOSFP.Visibility = Visibility.Collapsed;
                    cnt_tabSFPDD.Visibility = Visibility.Collapsed;
                    memory_tabSFP.Visibility = Visibility.Collapsed;
                    func_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tab.Visibility = Visibility.Visible;
                    memory_tab.Visibility = Visibility.Visible;
                    functional_tab.Visibility = Visibility.Visible;
                    
                    // The same low-power group box is relabelled for each type. The SFP and SFP-DD
                    // cases never set it, so they keep whatever label the previous type left.
                    gb_lpmode.Header = "LPMode";
                    lb_lpmode.Content = "LPMode digital";

                    // cb_vcc holds two entries for SFP and SFP-DD and three for the other types.
                    // The count check makes adding the third entry happen once, so switching from
                    // QSFP to QDD keeps it at three rather than four.
                    if (cb_vcc.Items.Count == 2)
                    {
                        cb_vcc.Items.Add("VCC1");
                    }

                    // Rows are appended only up to the 640 that the labelling loops below need, so
                    // selecting QSFP again does not make msaTable grow.
                    for (int i = msaTable.Rows.Count; i < 640; i++)
                    {
                        msaTable.Rows.Add(0, 0, 0, 0, "");  
                    }

                    // FillMSADescription runs after the rows exist and before labelling. The loops
                    // then overwrite only column 0 with an address label in five blocks of 128
                    // rows: lower memory 0–127, then pages 00 to 03 numbered by their byte offset
                    // 128–255 within the page. Example: row 300 is Page01 byte 300−128 = 172,
                    // shown as "Page01 172(ACh)"; row 520 is Page03 byte 136, "(88h)".
                    FillMSADescription();
                    for (int i = 0; i < 128; i++)
                    {
                        msaTable.Rows[i][0] = "LowMem  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 128; i < 256; i++)
                    {
                        msaTable.Rows[i][0] = "Page00  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 256; i < 384; i++)
                    {
                        msaTable.Rows[i][0] = "Page01 " + (i-128) + "(" + (i-128).ToString("X2") + "h)";
                    }
                    for (int i = 384; i < 512; i++)
                    {
                        msaTable.Rows[i][0] = "Page02 " + (i-256) + "(" + (i-256).ToString("X2") + "h)";
                    }
                    for (int i = 512; i < 640; i++)
                    {
                        msaTable.Rows[i][0] = "Page03 " + (i-384) + "(" + (i-384).ToString("X2") + "h)";
                    }

                    // The one sciChartSurfaceMonitor element is moved between four host grids. All
                    // four are emptied first because a WPF element can have only one parent panel,
                    // and adding it while another grid still holds it throws.
                    grid_monitorGraph.Children.Clear();
                    grid_monitorGraphSFP.Children.Clear();
                    grid_monitorGraphOSFP.Children.Clear();
                    grid_monitorGraphSFPDD.Children.Clear();

                    grid_monitorGraph.Children.Add(sciChartMonitor.sciChartSurfaceMonitor);

                    // Columns are cleared so the grid rebuilds them from the new DataSource.
                    // Binding msaTable.Copy() means the grid works on a copy, so edits in the grid
                    // do not reach msaTable.
                    msaGrid.Columns.Clear();
                    msaGrid.DataSource = msaTable.Copy();

                    // Setting Child to null and then back to msaGrid makes this host take the same
                    // grid control again after it may have been shown in the SFP host.
                    wfh_DataGridView.Child = null;
                    wfh_DataGridView.Child = msaGrid;

                    // Only the QSFP case shows the CMIS/SFF radio buttons, which pick the
                    // description layout that fills msaTable.
                    l_stateMachine.Content = "Throughout this test, the analyzer will be operating in drive mode for all control signals.\nIt will switch to its previously set mode when the test is stopped.";
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    rb_CMIS.Visibility = Visibility.Visible;
                    rb_SFF.Visibility = Visibility.Visible;
                    break;

                case 1:
                    // QDD    
                    wrapper = null;
                    // Same wrapper replacement and device-count rule as the QSFP case.
                    wrapper = new WrapperQDD(AnalyzerType.QDD_ANA);
                    if (initialized2 && deviceCount != wrapper.GetDeviceCount())
                    {
                        deviceCount = wrapper.GetDeviceCount();
                        enableMonitor = new bool[deviceCount];
                    }

                    devId = 1;
                    cnt_tabSFP.Visibility = Visibility.Collapsed;
                    memory_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tabOSFP.Visibility = Visibility.Collapsed;
                    cnt_tabSFPDD.Visibility = Visibility.Collapsed;
                    func_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tab.Visibility = Visibility.Visible;
                    memory_tab.Visibility = Visibility.Visible;
                    functional_tab.Visibility = Visibility.Visible;
                    
                    // QDD names the low-power control InitMode in both the group header and the
                    // label.
                    gb_lpmode.Header = "InitMode";
                    lb_lpmode.Content = "InitMode digital";
                    if (cb_vcc.Items.Count == 2)
                    {
                        cb_vcc.Items.Add("VCC1");
                    }

                    grid_monitorGraph.Children.Clear();
                    grid_monitorGraphSFP.Children.Clear();
                    grid_monitorGraphOSFP.Children.Clear();
                    grid_monitorGraphSFPDD.Children.Clear();

                    grid_monitorGraph.Children.Add(sciChartMonitor.sciChartSurfaceMonitor);

                    // Unlike QSFP and SFP, this case adds no rows, so msaTable must already hold
                    // at least 640 rows before the Page03 loop runs. The labels match the QSFP
                    // layout, but the descriptions always come from FillCMISMSADescription.
                    FillCMISMSADescription();
                    for (int i = 0; i < 128; i++)
                    {
                        msaTable.Rows[i][0] = "LowMem  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 128; i < 256; i++)
                    {
                        msaTable.Rows[i][0] = "Page00  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 256; i < 384; i++)
                    {
                        msaTable.Rows[i][0] = "Page01 " + (i - 128) + "(" + (i - 128).ToString("X2") + "h)";
                    }
                    for (int i = 384; i < 512; i++)
                    {
                        msaTable.Rows[i][0] = "Page02 " + (i - 256) + "(" + (i - 256).ToString("X2") + "h)";
                    }
                    for (int i = 512; i < 640; i++)
                    {
                        msaTable.Rows[i][0] = "Page03 " + (i - 384) + "(" + (i - 384).ToString("X2") + "h)";
                    }

                    msaGrid.Columns.Clear();
                    msaGrid.DataSource = msaTable.Copy();

                    wfh_DataGridView.Child = null;
                    wfh_DataGridView.Child = msaGrid;

                    l_stateMachine.Content = "Throughout this test, the analyzer will be operating in drive mode for all control signals.\nIt will switch to its previously set mode when the test is stopped.";
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    // QDD hides the CMIS/SFF choice, so only the CMIS descriptions apply here.
                    rb_CMIS.Visibility = Visibility.Collapsed;
                    rb_SFF.Visibility = Visibility.Collapsed;
                    break;

                case 2:
                    // SFP    
                    wrapper = null;
                    // Same wrapper replacement and device-count rule as the other cases.
                    wrapper = new WrapperSFP(AnalyzerType.SFP_ANA);
                    if (initialized2 && deviceCount != wrapper.GetDeviceCount())
                    {
                        deviceCount = wrapper.GetDeviceCount();
                        enableMonitor = new bool[deviceCount];
                    }

                    devId = 2;
                    // SFP uses its own count, memory and functional tabs and hides the shared
                    // ones, which the other four types show.
                    cnt_tabSFP.Visibility = Visibility.Visible;
                    memory_tabSFP.Visibility = Visibility.Visible;
                    cnt_tabOSFP.Visibility = Visibility.Collapsed;
                    cnt_tabSFPDD.Visibility = Visibility.Collapsed;
                    func_tabSFP.Visibility = Visibility.Visible;
                    cnt_tab.Visibility = Visibility.Collapsed;
                    memory_tab.Visibility = Visibility.Collapsed;
                    functional_tab.Visibility = Visibility.Collapsed;
 
                    // Removes the third cb_vcc entry only when it is there, so SFP ends with
                    // exactly two entries whatever type came before.
                    if (cb_vcc.Items.Count == 3)
                    {
                        cb_vcc.Items.RemoveAt(2);
                    }

                    // SFP makes sure of 512 rows but labels only the first 256 as bytes 0–255 of
                    // address A0. It binds to the SFP-specific host.
                    for (int i = msaTable.Rows.Count; i < 512; i++)
                    {
                        msaTable.Rows.Add(0, 0, 0, 0, "");
                    }
                    // Rows from 256 on keep whatever text column 0 already held, because only rows
                    // 0–255 are relabelled. Example: row 171 becomes "S.A. A0  Byte 171  (ABh)".
                    FillMSADescriptionSaA0();
                    for (int i = 0; i < 256; i++)
                    {
                        msaTable.Rows[i][0] = "S.A. A0  Byte " +  i + "  (" + i.ToString("X2") + "h)";
                    }

                    msaGrid.Columns.Clear();
                    msaGrid.DataSource = msaTable.Copy();


                    // SFP hosts the grid in wfh_DataGridViewSFP instead of wfh_DataGridView, so
                    // the same msaGrid moves between the two hosts as the type changes.
                    wfh_DataGridViewSFP.Child = null;
                    wfh_DataGridViewSFP.Child = msaGrid;

                    grid_monitorGraphSFP.Children.Clear();
                    grid_monitorGraph.Children.Clear();
                    grid_monitorGraphSFPDD.Children.Clear();
                    grid_monitorGraphOSFP.Children.Clear();

                    grid_monitorGraphSFP.Children.Add(sciChartMonitor.sciChartSurfaceMonitor);

                    // The state-machine test is offered only for QSFP, QDD and OSFP. SFP and
                    // SFP-DD replace the explanation text and hide the start button and the radio
                    // buttons.
                    l_stateMachine.Content = "This test is currently unavailable for SFP Analyzer.";
                    btn_init_stateMachine.Visibility = Visibility.Collapsed;
                    rb_CMIS.Visibility = Visibility.Collapsed;
                    rb_SFF.Visibility = Visibility.Collapsed;
                    break;

                case 3:
                    // OSFP   
                    wrapper = null;
                    // Same wrapper replacement and device-count rule as the other cases.
                    wrapper = new WrapperOSFP(AnalyzerType.OSFP_ANA);
                    if (initialized2 && deviceCount != wrapper.GetDeviceCount())
                    {
                        deviceCount = wrapper.GetDeviceCount();
                        enableMonitor = new bool[deviceCount];
                    }

                    devId = 3;
                    cnt_tabSFP.Visibility = Visibility.Collapsed;
                    memory_tabSFP.Visibility = Visibility.Collapsed;
                    func_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tab.Visibility = Visibility.Collapsed;
                    cnt_tabSFPDD.Visibility = Visibility.Collapsed;
                    cnt_tabOSFP.Visibility = Visibility.Visible;
                    memory_tab.Visibility = Visibility.Visible;
                    functional_tab.Visibility = Visibility.Visible;
                    
                    gb_lpmode.Header = "LPMode";
                    // OSFP keeps the LPMode group header but labels the digital control InitMode.
                    lb_lpmode.Content = "InitMode digital";
                    if (cb_vcc.Items.Count == 2)
                    {
                        cb_vcc.Items.Add("VCC1");
                    }

                    grid_monitorGraph.Children.Clear();
                    grid_monitorGraphSFP.Children.Clear();
                    grid_monitorGraphSFPDD.Children.Clear();
                    grid_monitorGraphOSFP.Children.Clear();

                    // OSFP shows the monitor chart in its own graph panel.
                    grid_monitorGraphOSFP.Children.Add(sciChartMonitor.sciChartSurfaceMonitor);

                    FillCMISMSADescription();
                    for (int i = 0; i < 128; i++)
                    {
                        msaTable.Rows[i][0] = "LowMem  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 128; i < 256; i++)
                    {
                        msaTable.Rows[i][0] = "Page00  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 256; i < 384; i++)
                    {
                        msaTable.Rows[i][0] = "Page01 " + (i - 128) + "(" + (i - 128).ToString("X2") + "h)";
                    }
                    for (int i = 384; i < 512; i++)
                    {
                        msaTable.Rows[i][0] = "Page02 " + (i - 256) + "(" + (i - 256).ToString("X2") + "h)";
                    }
                    for (int i = 512; i < 640; i++)
                    {
                        msaTable.Rows[i][0] = "Page03 " + (i - 384) + "(" + (i - 384).ToString("X2") + "h)";
                    }

                    msaGrid.Columns.Clear();
                    msaGrid.DataSource = msaTable.Copy();


                    wfh_DataGridView.Child = null;
                    wfh_DataGridView.Child = msaGrid;

                    l_stateMachine.Content = "Throughout this test, the analyzer will be operating in drive mode for all control signals.\nIt will switch to its previously set mode when the test is stopped.";
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    rb_CMIS.Visibility = Visibility.Collapsed;
                    rb_SFF.Visibility = Visibility.Collapsed;
                    break;

                case 4:
                    // SFP-DD    
                    wrapper = null;
                    // Same wrapper replacement and device-count rule as the other cases.
                    wrapper = new WrapperSFPDD(AnalyzerType.SFP_DD_ANA);
                    if (initialized2 && deviceCount != wrapper.GetDeviceCount())
                    {
                        deviceCount = wrapper.GetDeviceCount();
                        enableMonitor = new bool[deviceCount];
                    }

                    devId = 4;
                    cnt_tabSFP.Visibility = Visibility.Collapsed;
                    memory_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tabOSFP.Visibility = Visibility.Collapsed;
                    func_tabSFP.Visibility = Visibility.Collapsed;
                    cnt_tab.Visibility = Visibility.Collapsed;
                    cnt_tabSFPDD.Visibility = Visibility.Visible;
                    memory_tab.Visibility = Visibility.Visible;
                    functional_tab.Visibility = Visibility.Visible;

                    // SFP-DD drops the third cb_vcc entry in the same way as SFP.
                    if (cb_vcc.Items.Count == 3)
                    {
                        cb_vcc.Items.RemoveAt(2);
                    }

                    grid_monitorGraph.Children.Clear();
                    grid_monitorGraphSFP.Children.Clear();
                    grid_monitorGraphOSFP.Children.Clear();
                    grid_monitorGraphSFPDD.Children.Clear();

                    grid_monitorGraphSFPDD.Children.Add(sciChartMonitor.sciChartSurfaceMonitor);

                    // SFP-DD reuses the CMIS descriptions and the shared grid host, and it relies
                    // on the same 640-row precondition as QDD and OSFP.
                    FillCMISMSADescription();
                    for (int i = 0; i < 128; i++)
                    {
                        msaTable.Rows[i][0] = "LowMem  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 128; i < 256; i++)
                    {
                        msaTable.Rows[i][0] = "Page00  " + i + "(" + i.ToString("X2") + "h)";
                    }
                    for (int i = 256; i < 384; i++)
                    {
                        msaTable.Rows[i][0] = "Page01 " + (i - 128) + "(" + (i - 128).ToString("X2") + "h)";
                    }
                    for (int i = 384; i < 512; i++)
                    {
                        msaTable.Rows[i][0] = "Page02 " + (i - 256) + "(" + (i - 256).ToString("X2") + "h)";
                    }
                    for (int i = 512; i < 640; i++)
                    {
                        msaTable.Rows[i][0] = "Page03 " + (i - 384) + "(" + (i - 384).ToString("X2") + "h)";
                    }

                    msaGrid.Columns.Clear();
                    msaGrid.DataSource = msaTable.Copy();


                    wfh_DataGridView.Child = null;
                    wfh_DataGridView.Child = msaGrid;

                    l_stateMachine.Content = "This test is currently unavailable for SFP-DD Analyzer.";
                    btn_init_stateMachine.Visibility = Visibility.Collapsed;
                    rb_CMIS.Visibility = Visibility.Collapsed;
                    rb_SFF.Visibility = Visibility.Collapsed;
                    break;
            }

            // Every type change gets a new, unconnected wrapper, so the window shows it as not
            // connected, and returns the view to the first tab.
            b_connect.Content = "Connect";
            isConnected = false;
            tabcntrl.SelectedIndex = 0;
        }
        /// <summary>
        /// Starts the state-machine test. The steps run in a fixed order: check the connection,
        /// check for a module, save each signal's mode before switching it to drive, save and set
        /// the bus direction, read the identifier, then host a view or dialog. Each early return
        /// after a signal has been changed puts that signal's saved mode back.
        /// </summary>
        private void btn_init_stateMachine_Click(object sender, RoutedEventArgs e)
        {

            // wrapper can be null here, so the null test comes first and keeps isConnected from
            // being read on a null reference.
            if (wrapper == null || !wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // loc_banks receives the 32-byte I²C read. SFF8024ID stays 0 unless that read
            // succeeds, and 0 matches neither of the CMIS 3 identifiers tested below.
            byte[] loc_banks = new byte[32];
            int SFF8024ID = 0;

            //Turn green LED (ModPrsL) if the state was on
            wrapper.Sig_Mode_Status((byte)SIG.ModPrsL, ref initModPrsMode);
            // ModPrsL's mode is saved first so that both exits below can put it back. QSFP and QDD
            // read ModPrsL in indicator mode. OSFP sets LowPwr to driver and reads IntL instead.
            // SFP and SFP-DD read nothing, so isModPrs keeps its previous value.
            if (devId == 0 || devId == 1)
            {
                wrapper.Sig_Mode((byte)SIG.ModPrsL, (byte)Mode.Indicator);
                wrapper.Sig_Read((byte)SIG.ModPrsL, ref isModPrs);
            }
            else if (devId == 3)
            {
                wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, (byte)Mode.Driver);
                wrapper.Sig_Read((byte)SIG_OSFP.IntL, ref isModPrs);
            }
            // A reading of 1 is treated as no module inserted. The test stops after ModPrsL is
            // returned to its saved mode.
            if (isModPrs == 1)
            {
                MessageBox.Show("Please insert a module before starting the test.", "Module not Found",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                wrapper.Sig_Mode((byte)SIG.ModPrsL, initModPrsMode);
                return;
            }
            // ModPrsL is restored before continuing, so only the ModSelL, LowPwr and ResetL
            // changes below stay in force for the test.
            wrapper.Sig_Mode((byte)SIG.ModPrsL, initModPrsMode);

            if (devId == 0 || devId == 1)       //QSFP or QDD
            {
                //Turn on Mod_SelL
                wrapper.Sig_Mode_Status((byte)SIG.ModSelL, ref initModSelLMode);
                // ModSelL is saved, switched to driver mode and driven low. When Sig_Drive reports
                // failure, ModSelL is the only signal changed so far, so only it is restored.
                wrapper.Sig_Mode((byte)SIG.ModSelL, (byte)Mode.Driver);
                if (!wrapper.Sig_Drive((byte)SIG.ModSelL, (byte)Signal_state.Low))
                {
                    MessageBox.Show("Module could not be selected. Switch the ModSelL in the control tab to low (in drive mode) and restart the test.");
                    wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
                    return;
                }

                // The LowPwr and ResetL modes are saved before both are switched to driver mode.
                // All exit paths write these saved values back.
                wrapper.Sig_Mode_Status((byte)SIG.LowPwr, ref initLowPwrSMode);
                wrapper.Sig_Mode_Status((byte)SIG.ResetL, ref initResetSMode);
                wrapper.Sig_Mode((byte)SIG.LowPwr, (byte)Mode.Driver);

                wrapper.Sig_Mode((byte)SIG.ResetL, (byte)Mode.Driver);
            }
            if (devId == 3)      //OSFP
            {
                // OSFP uses the SIG_OSFP lines and has no ModSelL step, so initModSelLMode is not
                // refreshed here and the OSFP restore paths never use it.
                wrapper.Sig_Mode_Status((byte)SIG_OSFP.LowPwr, ref initLowPwrSMode);
                wrapper.Sig_Mode_Status((byte)SIG_OSFP.ResetL, ref initResetSMode);
                wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, (byte)Mode.Driver);
                wrapper.Sig_Mode((byte)SIG_OSFP.ResetL, (byte)Mode.Driver);
            }

            //End of hardware preparation
            btn_init_stateMachine.Visibility = Visibility.Collapsed;
            // From here on, the compliance failures make the start controls visible again. On
            // success or in the in-reset case they stay hidden until the matching exit handler
            // shows them.
            l_stateMachine.Visibility = Visibility.Collapsed;

            // The current bus direction is saved before the analyzer becomes bus master, because
            // the compliance failures and a declined in-reset dialog restore initI2Cmode.
            wrapper.I2C_Bus_Direction_Status(ref initI2Cmode);
            wrapper.I2C_Bus_Direction(1);       //Set I²C bus to Master

            // Reads 32 bytes of device address 0xA0 from byte 1, so loc_banks[0] holds byte 1 and
            // loc_banks[1], byte 2, is tested further down to choose the paged or flat test. If
            // the read fails, the compliance checks are skipped and SFF8024ID stays 0, so the flow
            // falls through to the paged/flat choice.
            if (wrapper.I2C_Master_Read(0xA0, 1, ref loc_banks))
            {
                // An identifier byte of 0xFF hands control to the in-reset dialog. The signals
                // stay in driver mode and the bus stays master until that dialog's exit event.
                if (loc_banks[0] == 0xFF)
                {
                    HandleInResetCase();
                    return;
                }
                SFF8024ID = loc_banks[0];

                //Check CMIS standards, at least QDD v3.0 (ID>=48), QSFP v4.0 (ID>=64) , OSFP v3.0 (ID>=48)
                if (wrapper.type == AnalyzerType.QDD_ANA && SFF8024ID < 48)
                {
                    // Each rejection restores the bus direction and every signal the test changed,
                    // then shows the start controls again. Example: a QDD module reporting 24
                    // fails 24 < 48 and stops here.
                    MessageBox.Show("The plugged QDD transceiver is not CMIS 3.0+ compliant. The test can not be continued.", "CMIS Compliance",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    wrapper.I2C_Bus_Direction(initI2Cmode);
                    wrapper.Sig_Mode((byte)SIG.LowPwr, initLowPwrSMode);
                    wrapper.Sig_Mode((byte)SIG.ResetL, initResetSMode);
                    wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    l_stateMachine.Visibility = Visibility.Visible;
                    return;
                }
                if (wrapper.type == AnalyzerType.QSFP_ANA && SFF8024ID < 64)
                {
                    // QSFP needs an identifier of at least 64. Example: 48 is rejected here even
                    // though it would pass the QDD and OSFP checks.
                    MessageBox.Show("The plugged QSFP transceiver is not CMIS 4.0+ compliant. The test can not be continued.", "CMIS Compliance",
                       MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    wrapper.I2C_Bus_Direction(initI2Cmode);
                    wrapper.Sig_Mode((byte)SIG.LowPwr, initLowPwrSMode);
                    wrapper.Sig_Mode((byte)SIG.ResetL, initResetSMode);
                    wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    l_stateMachine.Visibility = Visibility.Visible;
                    return;
                }
                if (wrapper.type == AnalyzerType.OSFP_ANA && SFF8024ID < 48)
                {
                    // The OSFP restore leaves ModSelL out, which matches the OSFP branch never
                    // driving it.
                    MessageBox.Show("The plugged OSFP transceiver is not CMIS 3.0+ compliant. The test can not be continued.", "CMIS Compliance",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    wrapper.I2C_Bus_Direction(initI2Cmode);
                    wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, initLowPwrSMode);
                    wrapper.Sig_Mode((byte)SIG_OSFP.ResetL, initResetSMode);
                    btn_init_stateMachine.Visibility = Visibility.Visible;
                    l_stateMachine.Visibility = Visibility.Visible;
                    return;
                }
            }

            //CMIS 3.0 state machine - QDD v3.0+/OSFP
            if (SFF8024ID == 48 | SFF8024ID == 40)
            {
                // Only identifiers 48 and 40 select the CMIS 3 view. Any other value, including 0
                // after a failed read or a QSFP's 64 or more, goes to the paged or flat choice.
                // The exit event is wired before the view is added and asked to read its initial
                // state.
                cmis3_stateMachine = new stateMachine_CMIS3(wrapper);
                cmis3_stateMachine.OnTestExit += StateMachine_OnTestExit;

                g_stateMachine.Children.Add(cmis3_stateMachine);
                cmis3_stateMachine.HorizontalAlignment = HorizontalAlignment.Left;
                cmis3_stateMachine.readInitialState();
            }

            //CMIS 4.0 state machine - QSFP
            else if ((loc_banks[1] & 0x80) == 0x00)
            {
                // Bit 7 of loc_banks[1] (byte 2 of the read) picks the view: clear selects the
                // paged view and set selects the flat one. Example: 0x80 & 0x80 = 0x80 gives flat,
                // and 0x7F & 0x80 = 0 gives paged.
                p_stateMachine = new stateMachine_Paged(wrapper);
                p_stateMachine.OnTestExit += StateMachine_OnTestExit;

                g_stateMachine.Children.Add(p_stateMachine);
                p_stateMachine.HorizontalAlignment = HorizontalAlignment.Left;
                p_stateMachine.readInitialState();
            }
            else
            {
                // The flat view is wired to the same exit handler as the other two views.
                f_stateMachine = new stateMachine_Flat(wrapper);
                f_stateMachine.OnTestExit += StateMachine_OnTestExit;

                g_stateMachine.Children.Add(f_stateMachine);
                f_stateMachine.HorizontalAlignment = HorizontalAlignment.Left;
                f_stateMachine.readInitialState();
            }

            // This is set only after a view has been hosted. The exit handlers and
            // RefreshStateMachineTest clear it, and the 0xFF and rejection paths return before
            // reaching it.
            stateMachineTest_isInitialized = true;
        }
        /// <summary>
        /// Called when a state-machine view ends the test. The bus direction is restored from
        /// AnalyzerState rather than from initI2Cmode, as RefreshStateMachineTest does when the
        /// tab is left.
        /// </summary>
        private void StateMachine_OnTestExit()
        {
            // Removes whichever of the three views has been created. The fields themselves are not
            // cleared, so a later test replaces them with new instances.
            if (p_stateMachine != null)
            {
                g_stateMachine.Children.Remove(p_stateMachine);
            }
            if (f_stateMachine != null)
            {
                g_stateMachine.Children.Remove(f_stateMachine);
            }
            if (cmis3_stateMachine != null)
            {
                g_stateMachine.Children.Remove(cmis3_stateMachine);
            }

            stateMachineTest_isInitialized = false;

            wrapper.I2C_Bus_Direction((byte)AnalyzerState);

            // Signal modes are restored only for QSFP, QDD and OSFP, the types whose signals the
            // start handler changed.
            if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QDD_ANA || wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QSFP_ANA)
            {
                wrapper.Sig_Mode((byte)SIG.LowPwr, initLowPwrSMode);
                wrapper.Sig_Mode((byte)SIG.ResetL, initResetSMode);
                wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
            }
            if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.OSFP_ANA)
            {
                wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, initLowPwrSMode);
                wrapper.Sig_Mode((byte)SIG_OSFP.ResetL, initResetSMode);
            }

            btn_init_stateMachine.Visibility = Visibility.Visible;
            l_stateMachine.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Shows the in-reset dialog in g_stateMachine in place of a state-machine view, and wires
        /// its exit event before adding it.
        /// </summary>
        private void HandleInResetCase()
        {
           handle = new InResetHandle(wrapper);
           handle.OnDialogExit += Handle_OnDialogExit;
           g_stateMachine.Children.Add(handle);
           handle.HorizontalAlignment = HorizontalAlignment.Center;
        }
        private void Handle_OnDialogExit(bool isPoweredOn)
        {
            // When the module now responds, the whole start sequence runs again from the
            // connection check, with null sender and args that the handler does not use.
            g_stateMachine.Children.Remove(handle);

            if (isPoweredOn)            //if module is responding to power up
            {
                btn_init_stateMachine_Click(null, null);
                return;
            }

            // Otherwise the bus goes back to the direction saved before the test (initI2Cmode),
            // and the signals are restored for each type as in the other exit paths.
            wrapper.I2C_Bus_Direction(initI2Cmode);

            if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QDD_ANA || wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QSFP_ANA)
            {
                wrapper.Sig_Mode((byte)SIG.LowPwr, initLowPwrSMode);
                wrapper.Sig_Mode((byte)SIG.ResetL, initResetSMode);
                wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
            }
            if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.OSFP_ANA)
            {
                wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, initLowPwrSMode);
                wrapper.Sig_Mode((byte)SIG_OSFP.ResetL, initResetSMode);
            }

            btn_init_stateMachine.Visibility = Visibility.Visible;
            l_stateMachine.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Tears down any test view or dialog and restores the saved hardware state and the user's
        /// bus direction (AnalyzerState). The hardware is only touched while the board is
        /// connected. Assumes wrapper is non-null.
        /// </summary>
        private void RefreshStateMachineTest()
        {
            // Unlike StateMachine_OnTestExit, this also removes the in-reset dialog, so it can end
            // the test at any stage.
            if (p_stateMachine != null)
            {
                g_stateMachine.Children.Remove(p_stateMachine);
            }
            if (f_stateMachine != null)
            {
                g_stateMachine.Children.Remove(f_stateMachine);
            }
            if (cmis3_stateMachine != null)
            {
                g_stateMachine.Children.Remove(cmis3_stateMachine);
            }
            if (handle != null)
            {
                g_stateMachine.Children.Remove(handle);
            }

            stateMachineTest_isInitialized = false;

            // When the board is not connected, only the view and the flag are reset, and the saved
            // modes are not written.
            if (wrapper.isConnected)
            {
                wrapper.I2C_Bus_Direction((byte)AnalyzerState);
                if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QDD_ANA || wrapper.type == AnalyzerAPIWrapper.AnalyzerType.QSFP_ANA)
                {
                    wrapper.Sig_Mode((byte)SIG.LowPwr, initLowPwrSMode);
                    wrapper.Sig_Mode((byte)SIG.ResetL, initResetSMode);
                    wrapper.Sig_Mode((byte)SIG.ModSelL, initModSelLMode);
                }
                if (wrapper.type == AnalyzerAPIWrapper.AnalyzerType.OSFP_ANA)
                {
                    wrapper.Sig_Mode((byte)SIG_OSFP.LowPwr, initLowPwrSMode);
                    wrapper.Sig_Mode((byte)SIG_OSFP.ResetL, initResetSMode);
                }
            }

            btn_init_stateMachine.Visibility = Visibility.Visible;
            l_stateMachine.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Selects the CMIS description layout, then rebinds a fresh copy of msaTable and
        /// reattaches the grid to the shared host. Column 0 labels are not rewritten here.
        /// </summary>
        private void rb_CMIS_Checked(object sender, RoutedEventArgs e)
        {
            isCMIS_QSFP = true;
            FillCMISMSADescription();
            msaGrid.Columns.Clear();
            msaGrid.DataSource = msaTable.Copy();
            wfh_DataGridView.Child = msaGrid;
        }

        /// <summary>
        /// SFF counterpart of rb_CMIS_Checked. It clears isCMIS_QSFP and fills the descriptions
        /// with FillMSADescription before rebinding the same way.
        /// </summary>
        private void rb_SFF_Checked(object sender, RoutedEventArgs e)
        {
            isCMIS_QSFP = false;
            FillMSADescription();
            msaGrid.Columns.Clear();
            msaGrid.DataSource = msaTable.Copy();
            wfh_DataGridView.Child = msaGrid;
        }
    }
}
