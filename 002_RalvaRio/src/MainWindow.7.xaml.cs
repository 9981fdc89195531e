/*
 * Handles a change in any pin-mode combo box: it pauses signal monitoring, checks the board
 * connection, then picks the group of controls for the current devId (0 or 1, 2, 3 or 4) and,
 * within that group, the combo box that raised the event by its Name. For the chosen box it sends
 * the new mode for one fixed pin index through wrapper.Sig_Mode, in most branches reads the pin
 * back through wrapper.Sig_Read, and restyles the matching button, slider, ellipse and labels. The
 * fields isConnected, devId, wrapper and tempDigitalValue are shared with other parts of the
 * partial class. Monitoring is restarted only when the whole body finishes without an exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalvaRio {
    public partial class MainWindow : Window {
        /// <summary>
        /// Single SelectionChanged handler for every mode combo box in all device groups; sender
        /// must be a ComboBox whose Name matches one of the case labels below, and e is never read.
        /// Inside a case, SelectedIndex picks one of up to three branches. An index outside 0 to 2,
        /// such as -1 when the selection is cleared, matches no branch, so nothing is sent to the
        /// board for that box and only the monitor stop and restart take effect.
        /// </summary>
        private void cb_modes_SelectionChanged(object sender,
            SelectionChangedEventArgs e) {
            // WPF raises SelectionChanged while the XAML assigns initial selections, before the
            // window has loaded; this guard drops those early events, so they neither stop the
            // monitor nor call the board. Because the whole body sits inside the guard, an early
            // event has no side effects at all.
            if (this.IsLoaded) {
                // Every board call and the cast below run inside this try, so an exception from
                // any of them, whatever its cause, ends in the single message shown by the catch
                // and skips the StartMonitor call at the end of the block.
                try {
                    /* Stop signal monitoring */
                    StopMonitor();

                    /* Do nothing if boards is not connected */
                    if (!isConnected) {
                        // When isConnected is false the user sees this warning and the handler
                        // leaves through the return below. StopMonitor has already run by then and
                        // no StartMonitor follows on this path, so monitoring stays stopped until
                        // other code starts it again.
                        System.Windows.MessageBox.Show("Board not connected.",
                            "Analyser connection",
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                        // Returning here also leaves the combo box showing the newly picked mode
                        // even though nothing was sent to the board for it.
                        return;
                    }

                    // The direct cast throws InvalidCastException if this handler is wired to
                    // anything other than a ComboBox, and that exception lands in the catch below.
                    // Only stmp.Name is used; each case then reads SelectedIndex from the named
                    // field itself, so the Name string in XAML and the case label must match
                    // exactly for a box to be handled.
                    ComboBox stmp = (ComboBox)sender;
                    // Scratch byte for the reads in the slider branches and in the OSFP branches;
                    // it starts at 0. Reads in the I/O branches go to the tempDigitalValue field
                    // instead, so this local never carries a value between branches of different
                    // boxes.
                    byte buf = 0;

                    /*QSFP+ special functions configuration*/
                    if (devId == 1 || devId == 0) {
                        // devId 0 and devId 1 share this group of five boxes. The pin index passed
                        // to Sig_Mode and Sig_Read is fixed per box: cb_modprs 0, cb_intl 1,
                        // cb_lpmode 2, cb_reset 3, cb_modsel 4. A Name matching no case, including
                        // a box from another device group, falls out of the switch without
                        // touching the board.
                        switch (stmp.Name) {
                            // cb_lpmode drives pin index 2. Its three branches are separate if
                            // statements rather than else-if, but at most one can match because
                            // SelectedIndex is the same value at each test.
                            case "cb_lpmode":
                                {
                                    // Index 0 sends only the mode and reads nothing, so no pin
                                    // value shows up in the controls for this choice.
                                    if (cb_lpmode.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_lpmode.SelectedIndex);
                                        // The manual button is the only control left enabled here;
                                        // the slider is locked and the outline and both labels go
                                        // grey. Fill is not touched, so the colour last shown in
                                        // I/O mode stays inside the grey outline.
                                        btn_lpmode.IsEnabled = true;
                                        s_LPMode.IsEnabled = false;
                                        elps_lpmode.Stroke =
                                            Brushes.LightGray;
                                        lb_lpmode.Foreground = Brushes.Gray;
                                        l_LPMode.Foreground =
                                            Brushes.Gray;
                                    }
                                    // Index 1 sends the mode and then reads pin 2 into the
                                    // tempDigitalValue field; that field is shared with the rest
                                    // of the window, so whatever it held before is overwritten by
                                    // this read.
                                    if (cb_lpmode.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(2, (byte)cb_lpmode.SelectedIndex);
                                        // The read follows Sig_Mode, so it is taken after the new
                                        // mode has been requested for pin 2; its result is used
                                        // only for the Fill colour chosen below.
                                        wrapper.Sig_Read(2, ref tempDigitalValue);
                                        // In this mode neither the button nor the slider accepts
                                        // input; the black outline and white pin label mark the
                                        // ellipse as the active indicator instead.
                                        btn_lpmode.IsEnabled = false;
                                        s_LPMode.IsEnabled = false;
                                        elps_lpmode.Stroke =
                                            Brushes.Black;
                                        lb_lpmode.Foreground =
                                            Brushes.White;
                                        l_LPMode.Foreground =
                                            Brushes.Gray;
                                        // Any nonzero byte lights the ellipse red: a read of 1 or
                                        // of 2 both give Red, and only 0 gives LightGray. The
                                        // slider branch below differs, testing BIT0 alone through
                                        // IsBitSet.
                                        if (tempDigitalValue > 0)
                                            elps_lpmode.Fill = Brushes.Red;
                                        else
                                            elps_lpmode.Fill = Brushes.LightGray;
                                    }
                                    // Index 2 sends the mode, reads pin 2 into the local buf and
                                    // enables only the slider. The slider's label turns white
                                    // while the pin label and outline go grey, the reverse of the
                                    // index 1 styling.
                                    if (cb_lpmode.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_lpmode.SelectedIndex);
                                        // Reading before the slider is enabled lets the slider
                                        // start from the present pin state instead of whatever
                                        // value it held from an earlier mode.
                                        wrapper.Sig_Read(2, ref buf);
                                        s_LPMode.IsEnabled = true;
                                        btn_lpmode.IsEnabled = false;
                                        elps_lpmode.Stroke = Brushes.LightGray;
                                        lb_lpmode.Foreground = Brushes.Gray;
                                        l_LPMode.Foreground = Brushes.White;
                                        // The slider gets 1 when IsBitSet reports BIT0 set in buf
                                        // and 0 otherwise, so only that one bit of the read byte
                                        // matters here. Assigning Value raises the slider's
                                        // ValueChanged event whenever the value actually changes,
                                        // so any handler attached to it runs during this call.
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_LPMode.Value = 1;
                                        else
                                            s_LPMode.Value = 0;
                                    }
                                }
                                // Leaves the switch; control then passes the later devId tests,
                                // none of which match devId 0 or 1, and reaches StartMonitor.
                                break;

                            // cb_modprs drives pin index 0 with the same layout as cb_lpmode: 0
                            // sends the mode only, 1 also reads into tempDigitalValue for the
                            // ellipse colour, 2 also reads into buf to seed s_ModPrsL.
                            case "cb_modprs":
                                {
                                    // The mode value sent is SelectedIndex cast to byte, so the
                                    // box item order must stay 0 LED, 1 I/O, 2 slider for the
                                    // board to get the intended mode.
                                    if (cb_modprs.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_modprs.SelectedIndex);
                                        btn_modprs.IsEnabled = true;
                                        s_ModPrsL.IsEnabled = false;
                                        elps_modprs.Stroke = Brushes.LightGray;
                                        lb_modprsl.Foreground = Brushes.Gray;
                                        l_ModPrsL.Foreground = Brushes.Gray;
                                    }
                                    // For example, a read of 0 here leaves elps_modprs LightGray,
                                    // while any read above 0 turns it Red.
                                    if (cb_modprs.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(0, (byte)cb_modprs.SelectedIndex);
                                        // This read writes tempDigitalValue, the same field the
                                        // other I/O branches use, so only the most recent read of
                                        // any pin is kept there.
                                        wrapper.Sig_Read(0, ref tempDigitalValue);
                                        btn_modprs.IsEnabled = false;
                                        s_ModPrsL.IsEnabled = false;
                                        elps_modprs.Stroke = Brushes.Black;
                                        lb_modprsl.Foreground = Brushes.White;
                                        l_ModPrsL.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_modprs.Fill = Brushes.Red;
                                        else
                                            elps_modprs.Fill = Brushes.LightGray;
                                    }
                                    // Pin 0 is read into buf, and IsBitSet on BIT0 decides whether
                                    // s_ModPrsL shows 1 or 0.
                                    if (cb_modprs.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_modprs.SelectedIndex);
                                        wrapper.Sig_Read(0, ref buf);
                                        s_ModPrsL.IsEnabled = true;
                                        btn_modprs.IsEnabled = false;
                                        elps_modprs.Stroke = Brushes.LightGray;
                                        lb_modprsl.Foreground = Brushes.Gray;
                                        l_ModPrsL.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_ModPrsL.Value = 1;
                                        else
                                            s_ModPrsL.Value = 0;
                                    }
                                }
                                // Ends the cb_modprs case; the other boxes of this group keep
                                // whatever mode they had, since only the sender's pin is changed.
                                break;

                            // cb_intl drives pin index 1. Its button field is btn_int and its
                            // labels are lb_intl and l_IntL, so renaming any of them in XAML means
                            // updating all three branches below.
                            case "cb_intl":
                                {
                                    // Index 0 locks s_IntL and frees btn_int; outline and labels
                                    // go grey while the ellipse Fill keeps its last colour.
                                    if (cb_intl.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_intl.SelectedIndex);
                                        s_IntL.IsEnabled = false;
                                        btn_int.IsEnabled = true;
                                        elps_intl.Stroke = Brushes.LightGray;
                                        lb_intl.Foreground = Brushes.Gray;
                                        l_IntL.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 requests I/O mode for pin 1 and reads it back into
                                    // tempDigitalValue before restyling.
                                    if (cb_intl.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(1, (byte)cb_intl.SelectedIndex);
                                        wrapper.Sig_Read(1, ref tempDigitalValue);
                                        s_IntL.IsEnabled = false;
                                        btn_int.IsEnabled = false;
                                        elps_intl.Stroke = Brushes.Black;
                                        lb_intl.Foreground = Brushes.White;
                                        l_IntL.Foreground = Brushes.Gray;
                                        // With tempDigitalValue 0 the ellipse shows LightGray;
                                        // with any positive value, for instance 1, it shows Red.
                                        if (tempDigitalValue > 0)
                                            elps_intl.Fill = Brushes.Red;
                                        else
                                            elps_intl.Fill = Brushes.LightGray;
                                    }
                                    // Index 2 reads pin 1 into buf so that s_IntL starts at the
                                    // pin's present BIT0 state when it is enabled.
                                    if (cb_intl.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_intl.SelectedIndex);
                                        wrapper.Sig_Read(1, ref buf);
                                        s_IntL.IsEnabled = true;
                                        btn_int.IsEnabled = false;
                                        elps_intl.Stroke = Brushes.LightGray;
                                        lb_intl.Foreground = Brushes.Gray;
                                        l_IntL.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_IntL.Value = 1;
                                        else
                                            s_IntL.Value = 0;
                                    }
                                }
                                // Ends the cb_intl case.
                                break;

                            // cb_reset drives pin index 3 with the same three branches, toggling
                            // btn_reset and s_ResetL.
                            case "cb_reset":
                                {
                                    // Index 0: btn_reset on, s_ResetL off, grey outline and
                                    // labels, no read.
                                    if (cb_reset.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_reset.SelectedIndex);
                                        s_ResetL.IsEnabled = false;
                                        btn_reset.IsEnabled = true;
                                        elps_reset.Stroke = Brushes.LightGray;
                                        lb_reset.Foreground = Brushes.Gray;
                                        l_ResetL.Foreground = Brushes.Gray;
                                    }
                                    // Index 1: mode sent, pin 3 read into tempDigitalValue, both
                                    // inputs locked, ellipse coloured from the read.
                                    if (cb_reset.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(3, (byte)cb_reset.SelectedIndex);
                                        wrapper.Sig_Read(3, ref tempDigitalValue);
                                        s_ResetL.IsEnabled = false;
                                        btn_reset.IsEnabled = false;
                                        elps_reset.Stroke = Brushes.Black;
                                        lb_reset.Foreground = Brushes.White;
                                        l_ResetL.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_reset.Fill = Brushes.Red;
                                        else
                                            elps_reset.Fill = Brushes.LightGray;
                                    }
                                    // Index 2: mode sent, pin 3 read into buf, slider enabled and
                                    // set to 1 or 0 from BIT0.
                                    if (cb_reset.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_reset.SelectedIndex);
                                        wrapper.Sig_Read(3, ref buf);
                                        s_ResetL.IsEnabled = true;
                                        btn_reset.IsEnabled = false;
                                        elps_reset.Stroke = Brushes.LightGray;
                                        lb_reset.Foreground = Brushes.Gray;
                                        l_ResetL.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_ResetL.Value = 1;
                                        else
                                            s_ResetL.Value = 0;
                                    }
                                }
                                // Ends the cb_reset case.
                                break;

                            // cb_modsel drives pin index 4. Its slider label field is l_ModeSelL,
                            // spelled differently from the slider s_ModSelL, so match the names
                            // exactly when editing.
                            case "cb_modsel":
                                {
                                    // Index 0 enables btn_modsel and locks s_ModSelL; nothing is
                                    // read from pin 4.
                                    if (cb_modsel.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_modsel.SelectedIndex);
                                        s_ModSelL.IsEnabled = false;
                                        btn_modsel.IsEnabled = true;
                                        elps_modsel.Stroke = Brushes.LightGray;
                                        lb_modsel.Foreground = Brushes.Gray;
                                        l_ModeSelL.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 4 after the mode request and shows the
                                    // result only through the ellipse colour.
                                    if (cb_modsel.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(4, (byte)cb_modsel.SelectedIndex);
                                        wrapper.Sig_Read(4, ref tempDigitalValue);
                                        s_ModSelL.IsEnabled = false;
                                        btn_modsel.IsEnabled = false;
                                        elps_modsel.Stroke = Brushes.Black;
                                        lb_modsel.Foreground = Brushes.White;
                                        l_ModeSelL.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_modsel.Fill = Brushes.Red;
                                        else
                                            elps_modsel.Fill = Brushes.LightGray;
                                    }
                                    // Index 2 reads pin 4 and puts its BIT0 state into s_ModSelL
                                    // before the user can move it.
                                    if (cb_modsel.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_modsel.SelectedIndex);
                                        wrapper.Sig_Read(4, ref buf);
                                        s_ModSelL.IsEnabled = true;
                                        btn_modsel.IsEnabled = false;
                                        elps_modsel.Stroke = Brushes.LightGray;
                                        lb_modsel.Foreground = Brushes.Gray;
                                        l_ModeSelL.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_ModSelL.Value = 1;
                                        else
                                            s_ModSelL.Value = 0;
                                    }
                                }
                                // Ends the last case of the devId 0 or 1 group.
                                break;
                        }
                    }

                    /*SFP+ special functions configuration*/
                    if (devId == 2) {
                        // devId 2 uses a different set of six boxes and pin indexes: cb_txfault 0,
                        // cb_rs0 1, cb_rs1 2, cb_modabs 3, cb_rxlos 4, cb_txdis 5. Here each case
                        // tests index 2 first, then 0, then 1; the order changes nothing, since
                        // only one test can be true.
                        switch (stmp.Name) {
                            // cb_rs1 drives pin index 2 in this group, the same index cb_lpmode
                            // uses for devId 0 or 1; which box owns a pin index depends on devId.
                            case "cb_rs1":
                                {
                                    // Index 2 reads pin 2 into buf and seeds s_rs1 from BIT0,
                                    // enabling the slider and locking btn_rs1.
                                    if (cb_rs1.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_rs1.SelectedIndex);
                                        wrapper.Sig_Read(2, ref buf);
                                        s_rs1.IsEnabled = true;
                                        btn_rs1.IsEnabled = false;
                                        elps_rs1.Stroke = Brushes.LightGray;
                                        lb_RS1.Foreground = Brushes.Gray;
                                        l_rs1.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rs1.Value = 1;
                                        else
                                            s_rs1.Value = 0;
                                    }
                                    // Index 0 frees btn_rs1, locks s_rs1 and greys the outline and
                                    // labels without reading the pin.
                                    if (cb_rs1.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_rs1.SelectedIndex);
                                        s_rs1.IsEnabled = false;
                                        btn_rs1.IsEnabled = true;
                                        elps_rs1.Stroke = Brushes.LightGray;
                                        lb_RS1.Foreground = Brushes.Gray;
                                        l_rs1.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 2 into tempDigitalValue; a result of 0
                                    // gives a LightGray ellipse and anything above 0 gives Red.
                                    if (cb_rs1.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(2, (byte)cb_rs1.SelectedIndex);
                                        wrapper.Sig_Read(2, ref tempDigitalValue);
                                        s_rs1.IsEnabled = false;
                                        btn_rs1.IsEnabled = false;
                                        elps_rs1.Stroke = Brushes.Black;
                                        lb_RS1.Foreground = Brushes.White;
                                        l_rs1.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs1.Fill = Brushes.Red;
                                        else
                                            elps_rs1.Fill = Brushes.LightGray;
                                    }
                                }
                                // Ends the cb_rs1 case.
                                break;

                            // cb_txfault drives pin index 0; its ellipse field is elps_txFault
                            // with a capital F while the other controls use lower case.
                            case "cb_txfault":
                                {
                                    // Slider branch: the pin is read into buf and s_txfault gets 1
                                    // only when IsBitSet reports BIT0 set.
                                    if (cb_txfault.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_txfault.SelectedIndex);
                                        wrapper.Sig_Read(0, ref buf);
                                        s_txfault.IsEnabled = true;
                                        btn_txfault.IsEnabled = false;
                                        elps_txFault.Stroke = Brushes.LightGray;
                                        lb_txfault.Foreground = Brushes.Gray;
                                        l_txfault.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txfault.Value = 1;
                                        else
                                            s_txfault.Value = 0;
                                    }
                                    // Manual branch: only the mode goes to the board; btn_txfault
                                    // becomes the active input.
                                    if (cb_txfault.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_txfault.SelectedIndex);
                                        s_txfault.IsEnabled = false;
                                        btn_txfault.IsEnabled = true;
                                        elps_txFault.Stroke = Brushes.LightGray;
                                        lb_txfault.Foreground = Brushes.Gray;
                                        l_txfault.Foreground = Brushes.Gray;
                                    }
                                    // I/O branch: the readback decides the ellipse fill, and both
                                    // inputs are locked while this mode is selected.
                                    if (cb_txfault.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(0, (byte)cb_txfault.SelectedIndex);
                                        wrapper.Sig_Read(0, ref tempDigitalValue);
                                        s_txfault.IsEnabled = false;
                                        btn_txfault.IsEnabled = false;
                                        elps_txFault.Stroke = Brushes.Black;
                                        lb_txfault.Foreground = Brushes.White;
                                        l_txfault.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txFault.Fill = Brushes.Red;
                                        else
                                            elps_txFault.Fill = Brushes.LightGray;
                                    }
                                }
                                // Ends the cb_txfault case.
                                break;

                            // cb_rs0 drives pin index 1 through the same three modes, toggling
                            // btn_rs0 and s_rs0.
                            case "cb_rs0":
                                {
                                    // Index 2: read pin 1 into buf, enable s_rs0 and set it from
                                    // BIT0.
                                    if (cb_rs0.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_rs0.SelectedIndex);
                                        wrapper.Sig_Read(1, ref buf);
                                        s_rs0.IsEnabled = true;
                                        btn_rs0.IsEnabled = false;
                                        elps_rs0.Stroke = Brushes.LightGray;
                                        lb_rs0.Foreground = Brushes.Gray;
                                        l_rs0.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rs0.Value = 1;
                                        else
                                            s_rs0.Value = 0;
                                    }
                                    // Index 0: enable btn_rs0, lock s_rs0, grey styling, no read.
                                    if (cb_rs0.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_rs0.SelectedIndex);
                                        s_rs0.IsEnabled = false;
                                        btn_rs0.IsEnabled = true;
                                        elps_rs0.Stroke = Brushes.LightGray;
                                        lb_rs0.Foreground = Brushes.Gray;
                                        l_rs0.Foreground = Brushes.Gray;
                                    }
                                    // Index 1: read pin 1 into tempDigitalValue and colour
                                    // elps_rs0 from it.
                                    if (cb_rs0.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(1, (byte)cb_rs0.SelectedIndex);
                                        wrapper.Sig_Read(1, ref tempDigitalValue);
                                        s_rs0.IsEnabled = false;
                                        btn_rs0.IsEnabled = false;
                                        elps_rs0.Stroke = Brushes.Black;
                                        lb_rs0.Foreground = Brushes.White;
                                        l_rs0.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs0.Fill = Brushes.Red;
                                        else
                                            elps_rs0.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_modabs drives pin index 3 in this group.
                            case "cb_modabs":
                                {
                                    // Index 2 reads pin 3 into buf before enabling s_modabs, so
                                    // the slider opens at the pin's BIT0 state.
                                    if (cb_modabs.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_modabs.SelectedIndex);
                                        wrapper.Sig_Read(3, ref buf);
                                        s_modabs.IsEnabled = true;
                                        btn_modabs.IsEnabled = false;
                                        elps_modabs.Stroke = Brushes.LightGray;
                                        lb_modabs.Foreground = Brushes.Gray;
                                        l_modabs.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_modabs.Value = 1;
                                        else
                                            s_modabs.Value = 0;
                                    }
                                    // Index 0 hands control to btn_modabs; the ellipse keeps the
                                    // fill from any earlier I/O read.
                                    if (cb_modabs.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_modabs.SelectedIndex);
                                        s_modabs.IsEnabled = false;
                                        btn_modabs.IsEnabled = true;
                                        elps_modabs.Stroke = Brushes.LightGray;
                                        lb_modabs.Foreground = Brushes.Gray;
                                        l_modabs.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 3 into tempDigitalValue and shows it as
                                    // Red for any value above 0, LightGray for 0.
                                    if (cb_modabs.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(3, (byte)cb_modabs.SelectedIndex);
                                        wrapper.Sig_Read(3, ref tempDigitalValue);
                                        s_modabs.IsEnabled = false;
                                        btn_modabs.IsEnabled = false;
                                        elps_modabs.Stroke = Brushes.Black;
                                        lb_modabs.Foreground = Brushes.White;
                                        l_modabs.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_modabs.Fill = Brushes.Red;
                                        else
                                            elps_modabs.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rxlos drives pin index 4; its ellipse field is elps_RxLos.
                            case "cb_rxlos":
                                {
                                    // For example, with buf read as 1 here, IsBitSet on BIT0 is
                                    // expected to put 1 on s_rxlos; with 0 it puts 0.
                                    if (cb_rxlos.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos.SelectedIndex);
                                        wrapper.Sig_Read(4, ref buf);
                                        s_rxlos.IsEnabled = true;
                                        btn_rxlos.IsEnabled = false;
                                        elps_RxLos.Stroke = Brushes.LightGray;
                                        lb_rxlos.Foreground = Brushes.Gray;
                                        l_rxlos.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rxlos.Value = 1;
                                        else
                                            s_rxlos.Value = 0;
                                    }
                                    // Index 0 frees btn_rxlos and locks s_rxlos without a read.
                                    if (cb_rxlos.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos.SelectedIndex);
                                        s_rxlos.IsEnabled = false;
                                        btn_rxlos.IsEnabled = true;
                                        elps_RxLos.Stroke = Brushes.LightGray;
                                        lb_rxlos.Foreground = Brushes.Gray;
                                        l_rxlos.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 4 into the shared tempDigitalValue and
                                    // colours elps_RxLos from it.
                                    if (cb_rxlos.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos.SelectedIndex);
                                        wrapper.Sig_Read(4, ref tempDigitalValue);
                                        s_rxlos.IsEnabled = false;
                                        btn_rxlos.IsEnabled = false;
                                        elps_RxLos.Stroke = Brushes.Black;
                                        lb_rxlos.Foreground = Brushes.White;
                                        l_rxlos.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_RxLos.Fill = Brushes.Red;
                                        else
                                            elps_RxLos.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_txdis drives pin index 5, the highest index in this group; its
                            // button field is btn_txDis.
                            case "cb_txdis":
                                {
                                    // Index 2 reads pin 5 into buf and seeds s_txdis from BIT0.
                                    if (cb_txdis.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(5, (byte)cb_txdis.SelectedIndex);
                                        wrapper.Sig_Read(5, ref buf);
                                        s_txdis.IsEnabled = true;
                                        btn_txDis.IsEnabled = false;
                                        elps_txdis.Stroke = Brushes.LightGray;
                                        lb_txdis.Foreground = Brushes.Gray;
                                        l_txdis.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txdis.Value = 1;
                                        else
                                            s_txdis.Value = 0;
                                    }
                                    // Index 0 enables btn_txDis and locks s_txdis.
                                    if (cb_txdis.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(5, (byte)cb_txdis.SelectedIndex);
                                        s_txdis.IsEnabled = false;
                                        btn_txDis.IsEnabled = true;
                                        elps_txdis.Stroke = Brushes.LightGray;
                                        lb_txdis.Foreground = Brushes.Gray;
                                        l_txdis.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 5 into tempDigitalValue and sets the
                                    // ellipse colour from any nonzero value.
                                    if (cb_txdis.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(5, (byte)cb_txdis.SelectedIndex);
                                        wrapper.Sig_Read(5, ref tempDigitalValue);
                                        s_txdis.IsEnabled = false;
                                        btn_txDis.IsEnabled = false;
                                        elps_txdis.Stroke = Brushes.Black;
                                        lb_txdis.Foreground = Brushes.White;
                                        l_txdis.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txdis.Fill = Brushes.Red;
                                        else
                                            elps_txdis.Fill = Brushes.LightGray;
                                    }
                                }
                                // Ends the last case of the devId 2 group.
                                break;
                        }
                    }

                    /* OSFP special functions configuration */
                    if (devId == 3) {
                        // devId 3 has two boxes, each covering a pair of signals, and its index
                        // meanings differ from the other groups: 0 is LED mode, 1 is analog
                        // monitor, 2 is I/O. The slider branch and manual buttons used elsewhere
                        // do not appear here; the analog monitor buttons and group boxes are
                        // toggled instead.
                        switch (stmp.Name) {
                            // cb_LPWnPRSn sends its mode to pin index 0, and its I/O branch reads
                            // pin indexes 2 and 3 to show the LPWn and PRSn signals.
                            case "cb_LPWnPRSn":
                                {
                                    // Index 0 disables both analog monitor buttons and both
                                    // sliders, greys both signal indicators and re-enables both
                                    // group boxes, undoing what index 1 disabled.
                                    if (cb_LPWnPRSn.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable sliders, enable group boxes */
                                        wrapper.Sig_Mode(0, (byte)cb_LPWnPRSn.SelectedIndex);
                                        btn_analogMonitorOSFP1.IsEnabled = false;
                                        btn_analogMonitorOSFP3.IsEnabled = false;
                                        s_LPWn.IsEnabled = false;
                                        s_PRSn.IsEnabled = false;
                                        elps_LPWn.Stroke = Brushes.LightGray;
                                        lb_LPWn.Foreground = Brushes.Gray;
                                        l_LPWn.Foreground = Brushes.Gray;
                                        elps_PRSn.Stroke = Brushes.LightGray;
                                        lb_PRSn.Foreground = Brushes.Gray;
                                        l_PRSn.Foreground = Brushes.Gray;
                                        gb_LPWn.IsEnabled = true;
                                        gb_PRSn.IsEnabled = true;
                                    }
                                    // Index 1 enables the analog monitor buttons OSFP1 and OSFP3
                                    // and disables the LPWn and PRSn group boxes. No read is done
                                    // and the ellipses, labels and sliders keep whatever styling
                                    // they had before.
                                    if (cb_LPWnPRSn.SelectedIndex == 1) {
                                        /* Change pin to Analog Monitor, disable group boxes */
                                        wrapper.Sig_Mode(0, (byte)cb_LPWnPRSn.SelectedIndex);
                                        btn_analogMonitorOSFP1.IsEnabled = true;
                                        btn_analogMonitorOSFP3.IsEnabled = true;
                                        gb_LPWn.IsEnabled = false;
                                        gb_PRSn.IsEnabled = false;
                                    }
                                    // Index 2 makes two reads through the same buf; the second
                                    // overwrites the first, so each IsBitSet test has to come
                                    // right after its own read.
                                    if (cb_LPWnPRSn.SelectedIndex == 2) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(0, (byte)cb_LPWnPRSn.SelectedIndex);
                                        // Pin index 2 supplies the LPWn state shown by both the
                                        // slider value and the ellipse colour.
                                        wrapper.Sig_Read(2, ref buf);
                                        // BIT0 set gives slider 1 and a Red ellipse; clear gives
                                        // slider 0 and LightGray, so the two controls cannot
                                        // disagree after this step.
                                        if (IsBitSet(buf, BITS.BIT0)) {
                                            s_LPWn.Value = 1;
                                            elps_LPWn.Fill = Brushes.Red;
                                        } else {
                                            s_LPWn.Value = 0;
                                            elps_LPWn.Fill = Brushes.LightGray;
                                        }
                                        // Pin index 3 supplies the PRSn state, which only sets the
                                        // ellipse fill; no PRSn slider value is assigned here.
                                        wrapper.Sig_Read(3, ref buf);
                                        if (IsBitSet(buf, BITS.BIT0)) {
                                            elps_PRSn.Fill = Brushes.Red;
                                        } else {
                                            elps_PRSn.Fill = Brushes.LightGray;
                                        }
                                        // Only s_LPWn is enabled in this branch; s_PRSn keeps the
                                        // enabled state it had before, which index 0 sets to
                                        // false.
                                        s_LPWn.IsEnabled = true;
                                        // Both signals get a black outline and white labels,
                                        // marking them as live indicators in I/O mode.
                                        elps_LPWn.Stroke = Brushes.Black;
                                        lb_LPWn.Foreground = Brushes.White;
                                        l_LPWn.Foreground = Brushes.White;
                                        elps_PRSn.Stroke = Brushes.Black;
                                        lb_PRSn.Foreground = Brushes.White;
                                        l_PRSn.Foreground = Brushes.White;
                                        // The group boxes are enabled again in case index 1 had
                                        // disabled them earlier.
                                        gb_LPWn.IsEnabled = true;
                                        gb_PRSn.IsEnabled = true;
                                    }
                                }
                                // Ends the cb_LPWnPRSn case.
                                break;

                            // cb_INTRSTn sends its mode to pin index 1, and its I/O branch reads
                            // pin indexes 0 and 1 for the RSTn and INTL signals; index 1 toggles
                            // the OSFP0 and OSFP2 analog monitor buttons.
                            case "cb_INTRSTn":
                                {
                                    // Index 0 disables the OSFP0 and OSFP2 monitor buttons and
                                    // both sliders, greys both signals and re-enables the RSTn and
                                    // INTL group boxes.
                                    if (cb_INTRSTn.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable sliders, enable group boxes */
                                        wrapper.Sig_Mode(1, (byte)cb_INTRSTn.SelectedIndex);
                                        btn_analogMonitorOSFP0.IsEnabled = false;
                                        btn_analogMonitorOSFP2.IsEnabled = false;
                                        s_RSTn.IsEnabled = false;
                                        elps_RSTn.Stroke = Brushes.LightGray;
                                        lb_RSTn.Foreground = Brushes.Gray;
                                        l_RSTn.Foreground = Brushes.Gray;
                                        s_INTL.IsEnabled = false;
                                        elps_INTL.Stroke = Brushes.LightGray;
                                        lb_INTL.Foreground = Brushes.Gray;
                                        l_INTL.Foreground = Brushes.Gray;
                                        gb_RSTn.IsEnabled = true;
                                        gb_INTL.IsEnabled = true;
                                    }
                                    // Index 1 enables the OSFP0 and OSFP2 monitor buttons and
                                    // disables the two group boxes, without reading any pin.
                                    if (cb_INTRSTn.SelectedIndex == 1) {
                                        /* Change pin to Analog Monitor, disable group boxes */
                                        wrapper.Sig_Mode(1, (byte)cb_INTRSTn.SelectedIndex);
                                        btn_analogMonitorOSFP0.IsEnabled = true;
                                        btn_analogMonitorOSFP2.IsEnabled = true;
                                        gb_RSTn.IsEnabled = false;
                                        gb_INTL.IsEnabled = false;
                                    }
                                    // Index 2 reads both signals in turn through buf and, unlike
                                    // the LPWn/PRSn pair, sets both sliders and enables both of
                                    // them.
                                    if (cb_INTRSTn.SelectedIndex == 2) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(1, (byte)cb_INTRSTn.SelectedIndex);
                                        // Pin index 0 gives the RSTn state: BIT0 set means slider
                                        // 1 and Red, clear means slider 0 and LightGray.
                                        wrapper.Sig_Read(0, ref buf);
                                        if (IsBitSet(buf, BITS.BIT0)) {
                                            s_RSTn.Value = 1;
                                            elps_RSTn.Fill = Brushes.Red;
                                        } else {
                                            s_RSTn.Value = 0;
                                            elps_RSTn.Fill = Brushes.LightGray;
                                        }
                                        // Pin index 1 is read into the same buf, replacing the
                                        // RSTn byte, and gives the INTL state in the same way.
                                        wrapper.Sig_Read(1, ref buf);
                                        if (IsBitSet(buf, BITS.BIT0)) {
                                            s_INTL.Value = 1;
                                            elps_INTL.Fill = Brushes.Red;
                                        } else {
                                            s_INTL.Value = 0;
                                            elps_INTL.Fill = Brushes.LightGray;
                                        }
                                        // Both signals then switch to the live styling with
                                        // enabled sliders, black outlines and white labels.
                                        s_RSTn.IsEnabled = true;
                                        elps_RSTn.Stroke = Brushes.Black;
                                        lb_RSTn.Foreground = Brushes.White;
                                        l_RSTn.Foreground = Brushes.White;
                                        s_INTL.IsEnabled = true;
                                        elps_INTL.Stroke = Brushes.Black;
                                        lb_INTL.Foreground = Brushes.White;
                                        l_INTL.Foreground = Brushes.White;
                                        // Re-enabling the group boxes undoes an earlier index 1
                                        // choice on this box.
                                        gb_RSTn.IsEnabled = true;
                                        gb_INTL.IsEnabled = true;
                                    }
                                }
                                // Ends the last case of the devId 3 group.
                                break;
                        }
                    }

                    /* Doubled-side SFP+ special functions configuration*/
                    if (devId == 4) {
                        // devId 4 has fourteen boxes with pin indexes 0 to 13 in case order:
                        // cb_txfault1 0, cb_txdis1 1, cb_modabs1 2, cb_rs01 3, cb_rxlos1 4,
                        // cb_rs11 5, cb_rs1dd 6, cb_rxlosdd 7, cb_rs0dd 8, cb_resetl 9,
                        // cb_lpmodedd 10, cb_epps 11, cb_txdisdd 12, cb_txfaultdd_intldd 13. Each
                        // uses the same three branches as devId 2: 0 manual button, 1 I/O readback
                        // to the ellipse, 2 slider seeded from BIT0.
                        switch (stmp.Name) {
                            // cb_txfault1 drives pin index 0 of this group.
                            case "cb_txfault1":
                                {
                                    // Index 2 reads pin 0 into buf and seeds s_txfault1 from BIT0
                                    // before enabling it.
                                    if (cb_txfault1.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_txfault1.SelectedIndex);
                                        wrapper.Sig_Read(0, ref buf);
                                        s_txfault1.IsEnabled = true;
                                        btn_txfault1.IsEnabled = false;
                                        elps_txFault1.Stroke = Brushes.LightGray;
                                        lb_txfault1.Foreground = Brushes.Gray;
                                        l_txfault1.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txfault1.Value = 1;
                                        else
                                            s_txfault1.Value = 0;
                                    }
                                    // Index 0 frees btn_txfault1 and locks the slider; no read.
                                    if (cb_txfault1.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(0, (byte)cb_txfault1.SelectedIndex);
                                        s_txfault1.IsEnabled = false;
                                        btn_txfault1.IsEnabled = true;
                                        elps_txFault1.Stroke = Brushes.LightGray;
                                        lb_txfault1.Foreground = Brushes.Gray;
                                        l_txfault1.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 0 into tempDigitalValue and colours
                                    // elps_txFault1 Red for any value above 0.
                                    if (cb_txfault1.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(0, (byte)cb_txfault1.SelectedIndex);
                                        wrapper.Sig_Read(0, ref tempDigitalValue);
                                        s_txfault1.IsEnabled = false;
                                        btn_txfault1.IsEnabled = false;
                                        elps_txFault1.Stroke = Brushes.Black;
                                        lb_txfault1.Foreground = Brushes.White;
                                        l_txfault1.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txFault1.Fill = Brushes.Red;
                                        else
                                            elps_txFault1.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_txdis1 drives pin index 1; button field btn_txDis1.
                            case "cb_txdis1":
                                {
                                    // Index 2: read pin 1 into buf, enable s_txdis1, set it to 1
                                    // or 0 from BIT0.
                                    if (cb_txdis1.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_txdis1.SelectedIndex);
                                        wrapper.Sig_Read(1, ref buf);
                                        s_txdis1.IsEnabled = true;
                                        btn_txDis1.IsEnabled = false;
                                        elps_txdis1.Stroke = Brushes.LightGray;
                                        lb_txdis1.Foreground = Brushes.Gray;
                                        l_txdis1.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txdis1.Value = 1;
                                        else
                                            s_txdis1.Value = 0;
                                    }
                                    // Index 0: enable btn_txDis1, lock s_txdis1, grey styling.
                                    if (cb_txdis1.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(1, (byte)cb_txdis1.SelectedIndex);
                                        s_txdis1.IsEnabled = false;
                                        btn_txDis1.IsEnabled = true;
                                        elps_txdis1.Stroke = Brushes.LightGray;
                                        lb_txdis1.Foreground = Brushes.Gray;
                                        l_txdis1.Foreground = Brushes.Gray;
                                    }
                                    // Index 1: read pin 1 into tempDigitalValue and show it
                                    // through elps_txdis1.
                                    if (cb_txdis1.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(1, (byte)cb_txdis1.SelectedIndex);
                                        wrapper.Sig_Read(1, ref tempDigitalValue);
                                        s_txdis1.IsEnabled = false;
                                        btn_txDis1.IsEnabled = false;
                                        elps_txdis1.Stroke = Brushes.Black;
                                        lb_txdis1.Foreground = Brushes.White;
                                        l_txdis1.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txdis1.Fill = Brushes.Red;
                                        else
                                            elps_txdis1.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_modabs1 drives pin index 2.
                            case "cb_modabs1":
                                {
                                    // Index 2 seeds s_modabs1 from the BIT0 state of pin 2.
                                    if (cb_modabs1.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_modabs1.SelectedIndex);
                                        wrapper.Sig_Read(2, ref buf);
                                        s_modabs1.IsEnabled = true;
                                        btn_modabs1.IsEnabled = false;
                                        elps_modabs1.Stroke = Brushes.LightGray;
                                        lb_modabs1.Foreground = Brushes.Gray;
                                        l_modabs1.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_modabs1.Value = 1;
                                        else
                                            s_modabs1.Value = 0;
                                    }
                                    // Index 0 enables btn_modabs1 and leaves the ellipse fill as
                                    // it was.
                                    if (cb_modabs1.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(2, (byte)cb_modabs1.SelectedIndex);
                                        s_modabs1.IsEnabled = false;
                                        btn_modabs1.IsEnabled = true;
                                        elps_modabs1.Stroke = Brushes.LightGray;
                                        lb_modabs1.Foreground = Brushes.Gray;
                                        l_modabs1.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 2; a read of 0 gives LightGray, anything
                                    // above 0 gives Red.
                                    if (cb_modabs1.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(2, (byte)cb_modabs1.SelectedIndex);
                                        wrapper.Sig_Read(2, ref tempDigitalValue);
                                        s_modabs1.IsEnabled = false;
                                        btn_modabs1.IsEnabled = false;
                                        elps_modabs1.Stroke = Brushes.Black;
                                        lb_modabs1.Foreground = Brushes.White;
                                        l_modabs1.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_modabs1.Fill = Brushes.Red;
                                        else
                                            elps_modabs1.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rs01 drives pin index 3.
                            case "cb_rs01":
                                {
                                    // Index 2 reads pin 3 into buf and sets s_rs01 from BIT0.
                                    if (cb_rs01.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_rs01.SelectedIndex);
                                        wrapper.Sig_Read(3, ref buf);
                                        s_rs01.IsEnabled = true;
                                        btn_rs01.IsEnabled = false;
                                        elps_rs01.Stroke = Brushes.LightGray;
                                        lb_rs01.Foreground = Brushes.Gray;
                                        l_rs01.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rs01.Value = 1;
                                        else
                                            s_rs01.Value = 0;
                                    }
                                    // Index 0 hands input to btn_rs01 without a read.
                                    if (cb_rs01.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(3, (byte)cb_rs01.SelectedIndex);
                                        s_rs01.IsEnabled = false;
                                        btn_rs01.IsEnabled = true;
                                        elps_rs01.Stroke = Brushes.LightGray;
                                        lb_rs01.Foreground = Brushes.Gray;
                                        l_rs01.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 3 into tempDigitalValue and colours
                                    // elps_rs01 from it.
                                    if (cb_rs01.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(3, (byte)cb_rs01.SelectedIndex);
                                        wrapper.Sig_Read(3, ref tempDigitalValue);
                                        s_rs01.IsEnabled = false;
                                        btn_rs01.IsEnabled = false;
                                        elps_rs01.Stroke = Brushes.Black;
                                        lb_rs01.Foreground = Brushes.White;
                                        l_rs01.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs01.Fill = Brushes.Red;
                                        else
                                            elps_rs01.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rxlos1 drives pin index 4; its ellipse field is elps_RxLos1.
                            case "cb_rxlos1":
                                {
                                    // Index 2 reads pin 4 and seeds s_rxlos1 from BIT0.
                                    if (cb_rxlos1.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos1.SelectedIndex);
                                        wrapper.Sig_Read(4, ref buf);
                                        s_rxlos1.IsEnabled = true;
                                        btn_rxlos1.IsEnabled = false;
                                        elps_RxLos1.Stroke = Brushes.LightGray;
                                        lb_rxlos1.Foreground = Brushes.Gray;
                                        l_rxlos1.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rxlos1.Value = 1;
                                        else
                                            s_rxlos1.Value = 0;
                                    }
                                    // Index 0 enables btn_rxlos1 and locks s_rxlos1.
                                    if (cb_rxlos1.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos1.SelectedIndex);
                                        s_rxlos1.IsEnabled = false;
                                        btn_rxlos1.IsEnabled = true;
                                        elps_RxLos1.Stroke = Brushes.LightGray;
                                        lb_rxlos1.Foreground = Brushes.Gray;
                                        l_rxlos1.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 4 into tempDigitalValue for the ellipse
                                    // colour.
                                    if (cb_rxlos1.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(4, (byte)cb_rxlos1.SelectedIndex);
                                        wrapper.Sig_Read(4, ref tempDigitalValue);
                                        s_rxlos1.IsEnabled = false;
                                        btn_rxlos1.IsEnabled = false;
                                        elps_RxLos1.Stroke = Brushes.Black;
                                        lb_rxlos1.Foreground = Brushes.White;
                                        l_rxlos1.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_RxLos1.Fill = Brushes.Red;
                                        else
                                            elps_RxLos1.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rs11 drives pin index 5; its pin label field is lb_RS11 with
                            // upper-case letters.
                            case "cb_rs11":
                                {
                                    // Index 2 reads pin 5 into buf and sets s_rs11 to 1 or 0 from
                                    // BIT0.
                                    if (cb_rs11.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(5, (byte)cb_rs11.SelectedIndex);
                                        wrapper.Sig_Read(5, ref buf);
                                        s_rs11.IsEnabled = true;
                                        btn_rs11.IsEnabled = false;
                                        elps_rs11.Stroke = Brushes.LightGray;
                                        lb_RS11.Foreground = Brushes.Gray;
                                        l_rs11.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0)) s_rs11.Value = 1;
                                        else
                                            s_rs11.Value = 0;
                                    }
                                    // Index 0 enables btn_rs11 and greys the indicator without
                                    // reading.
                                    if (cb_rs11.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(5, (byte)cb_rs11.SelectedIndex);
                                        s_rs11.IsEnabled = false;
                                        btn_rs11.IsEnabled = true;
                                        elps_rs11.Stroke = Brushes.LightGray;
                                        lb_RS11.Foreground = Brushes.Gray;
                                        l_rs11.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 5 and colours elps_rs11 from any nonzero
                                    // value.
                                    if (cb_rs11.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(5, (byte)cb_rs11.SelectedIndex);
                                        wrapper.Sig_Read(5, ref tempDigitalValue);
                                        s_rs11.IsEnabled = false;
                                        btn_rs11.IsEnabled = false;
                                        elps_rs11.Stroke = Brushes.Black;
                                        lb_RS11.Foreground = Brushes.White;
                                        l_rs11.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs11.Fill = Brushes.Red;
                                        else
                                            elps_rs11.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rs1dd drives pin index 6.
                            case "cb_rs1dd":
                                {
                                    // Index 2 reads pin 6 and seeds s_rs1dd before enabling it.
                                    if (cb_rs1dd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(6, (byte)cb_rs1dd.SelectedIndex);
                                        wrapper.Sig_Read(6, ref buf);
                                        s_rs1dd.IsEnabled = true;
                                        btn_rs1dd.IsEnabled = false;
                                        elps_rs1dd.Stroke = Brushes.LightGray;
                                        lb_RS1dd.Foreground = Brushes.Gray;
                                        l_rs1dd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rs1dd.Value = 1;
                                        else
                                            s_rs1dd.Value = 0;
                                    }
                                    // Index 0 enables btn_rs1dd and locks s_rs1dd.
                                    if (cb_rs1dd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(6, (byte)cb_rs1dd.SelectedIndex);
                                        s_rs1dd.IsEnabled = false;
                                        btn_rs1dd.IsEnabled = true;
                                        elps_rs1dd.Stroke = Brushes.LightGray;
                                        lb_RS1dd.Foreground = Brushes.Gray;
                                        l_rs1dd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 6 into tempDigitalValue and colours
                                    // elps_rs1dd.
                                    if (cb_rs1dd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(6, (byte)cb_rs1dd.SelectedIndex);
                                        wrapper.Sig_Read(6, ref tempDigitalValue);
                                        s_rs1dd.IsEnabled = false;
                                        btn_rs1dd.IsEnabled = false;
                                        elps_rs1dd.Stroke = Brushes.Black;
                                        lb_RS1dd.Foreground = Brushes.White;
                                        l_rs1dd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs1dd.Fill = Brushes.Red;
                                        else
                                            elps_rs1dd.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rxlosdd drives pin index 7; its ellipse field is elps_RxLosdd.
                            case "cb_rxlosdd":
                                {
                                    // Index 2 reads pin 7 and puts its BIT0 state on s_rxlosdd.
                                    if (cb_rxlosdd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(7, (byte)cb_rxlosdd.SelectedIndex);
                                        wrapper.Sig_Read(7, ref buf);
                                        s_rxlosdd.IsEnabled = true;
                                        btn_rxlosdd.IsEnabled = false;
                                        elps_RxLosdd.Stroke = Brushes.LightGray;
                                        lb_rxlosdd.Foreground = Brushes.Gray;
                                        l_rxlosdd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rxlosdd.Value = 1;
                                        else
                                            s_rxlosdd.Value = 0;
                                    }
                                    // Index 0 enables btn_rxlosdd with grey styling and no read.
                                    if (cb_rxlosdd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(7, (byte)cb_rxlosdd.SelectedIndex);
                                        s_rxlosdd.IsEnabled = false;
                                        btn_rxlosdd.IsEnabled = true;
                                        elps_RxLosdd.Stroke = Brushes.LightGray;
                                        lb_rxlosdd.Foreground = Brushes.Gray;
                                        l_rxlosdd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 7 and shows it through the ellipse fill.
                                    if (cb_rxlosdd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(7, (byte)cb_rxlosdd.SelectedIndex);
                                        wrapper.Sig_Read(7, ref tempDigitalValue);
                                        s_rxlosdd.IsEnabled = false;
                                        btn_rxlosdd.IsEnabled = false;
                                        elps_RxLosdd.Stroke = Brushes.Black;
                                        lb_rxlosdd.Foreground = Brushes.White;
                                        l_rxlosdd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_RxLosdd.Fill = Brushes.Red;
                                        else
                                            elps_RxLosdd.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_rs0dd drives pin index 8; its pin label field is lb_RS0dd.
                            case "cb_rs0dd":
                                {
                                    // Index 2 reads pin 8 and seeds s_rs0dd from BIT0.
                                    if (cb_rs0dd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(8, (byte)cb_rs0dd.SelectedIndex);
                                        wrapper.Sig_Read(8, ref buf);
                                        s_rs0dd.IsEnabled = true;
                                        btn_rs0dd.IsEnabled = false;
                                        elps_rs0dd.Stroke = Brushes.LightGray;
                                        lb_RS0dd.Foreground = Brushes.Gray;
                                        l_rs0dd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_rs0dd.Value = 1;
                                        else
                                            s_rs0dd.Value = 0;
                                    }
                                    // Index 0 enables btn_rs0dd and locks the slider.
                                    if (cb_rs0dd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(8, (byte)cb_rs0dd.SelectedIndex);
                                        s_rs0dd.IsEnabled = false;
                                        btn_rs0dd.IsEnabled = true;
                                        elps_rs0dd.Stroke = Brushes.LightGray;
                                        lb_RS0dd.Foreground = Brushes.Gray;
                                        l_rs0dd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 8 into tempDigitalValue for elps_rs0dd.
                                    if (cb_rs0dd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(8, (byte)cb_rs0dd.SelectedIndex);
                                        wrapper.Sig_Read(8, ref tempDigitalValue);
                                        s_rs0dd.IsEnabled = false;
                                        btn_rs0dd.IsEnabled = false;
                                        elps_rs0dd.Stroke = Brushes.Black;
                                        lb_RS0dd.Foreground = Brushes.White;
                                        l_rs0dd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_rs0dd.Fill = Brushes.Red;
                                        else
                                            elps_rs0dd.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_resetl drives pin index 9.
                            case "cb_resetl":
                                {
                                    // Index 2 reads pin 9 and seeds s_resetl from BIT0.
                                    if (cb_resetl.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(9, (byte)cb_resetl.SelectedIndex);
                                        wrapper.Sig_Read(9, ref buf);
                                        s_resetl.IsEnabled = true;
                                        btn_resetl.IsEnabled = false;
                                        elps_resetl.Stroke = Brushes.LightGray;
                                        lb_resetl.Foreground = Brushes.Gray;
                                        l_resetl.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_resetl.Value = 1;
                                        else
                                            s_resetl.Value = 0;
                                    }
                                    // Index 0 enables btn_resetl without reading the pin.
                                    if (cb_resetl.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(9, (byte)cb_resetl.SelectedIndex);
                                        s_resetl.IsEnabled = false;
                                        btn_resetl.IsEnabled = true;
                                        elps_resetl.Stroke = Brushes.LightGray;
                                        lb_resetl.Foreground = Brushes.Gray;
                                        l_resetl.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 9 and colours elps_resetl Red for any
                                    // value above 0.
                                    if (cb_resetl.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(9, (byte)cb_resetl.SelectedIndex);
                                        wrapper.Sig_Read(9, ref tempDigitalValue);
                                        s_resetl.IsEnabled = false;
                                        btn_resetl.IsEnabled = false;
                                        elps_resetl.Stroke = Brushes.Black;
                                        lb_resetl.Foreground = Brushes.White;
                                        l_resetl.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_resetl.Fill = Brushes.Red;
                                        else
                                            elps_resetl.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_lpmodedd drives pin index 10.
                            case "cb_lpmodedd":
                                {
                                    // Index 2 reads pin 10 and sets s_lpmodedd to 1 or 0 from
                                    // BIT0.
                                    if (cb_lpmodedd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(10, (byte)cb_lpmodedd.SelectedIndex);
                                        wrapper.Sig_Read(10, ref buf);
                                        s_lpmodedd.IsEnabled = true;
                                        btn_lpmodedd.IsEnabled = false;
                                        elps_lpmodedd.Stroke = Brushes.LightGray;
                                        lb_lpmodedd.Foreground = Brushes.Gray;
                                        l_lpmodedd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_lpmodedd.Value = 1;
                                        else
                                            s_lpmodedd.Value = 0;
                                    }
                                    // Index 0 enables btn_lpmodedd and greys the indicator.
                                    if (cb_lpmodedd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(10, (byte)cb_lpmodedd.SelectedIndex);
                                        s_lpmodedd.IsEnabled = false;
                                        btn_lpmodedd.IsEnabled = true;
                                        elps_lpmodedd.Stroke = Brushes.LightGray;
                                        lb_lpmodedd.Foreground = Brushes.Gray;
                                        l_lpmodedd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 10 into tempDigitalValue for the ellipse
                                    // colour.
                                    if (cb_lpmodedd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(10, (byte)cb_lpmodedd.SelectedIndex);
                                        wrapper.Sig_Read(10, ref tempDigitalValue);
                                        s_lpmodedd.IsEnabled = false;
                                        btn_lpmodedd.IsEnabled = false;
                                        elps_lpmodedd.Stroke = Brushes.Black;
                                        lb_lpmodedd.Foreground = Brushes.White;
                                        l_lpmodedd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_lpmodedd.Fill = Brushes.Red;
                                        else
                                            elps_lpmodedd.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_epps drives pin index 11.
                            case "cb_epps":
                                {
                                    // Index 2 reads pin 11 and seeds s_epps from BIT0.
                                    if (cb_epps.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(11, (byte)cb_epps.SelectedIndex);
                                        wrapper.Sig_Read(11, ref buf);
                                        s_epps.IsEnabled = true;
                                        btn_epps.IsEnabled = false;
                                        elps_epps.Stroke = Brushes.LightGray;
                                        lb_epps.Foreground = Brushes.Gray;
                                        l_epps.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0)) s_epps.Value = 1;
                                        else
                                            s_epps.Value = 0;
                                    }
                                    // Index 0 enables btn_epps and locks s_epps.
                                    if (cb_epps.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(11, (byte)cb_epps.SelectedIndex);
                                        s_epps.IsEnabled = false;
                                        btn_epps.IsEnabled = true;
                                        elps_epps.Stroke = Brushes.LightGray;
                                        lb_epps.Foreground = Brushes.Gray;
                                        l_epps.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 11 and colours elps_epps from it.
                                    if (cb_epps.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(11, (byte)cb_epps.SelectedIndex);
                                        wrapper.Sig_Read(11, ref tempDigitalValue);
                                        s_epps.IsEnabled = false;
                                        btn_epps.IsEnabled = false;
                                        elps_epps.Stroke = Brushes.Black;
                                        lb_epps.Foreground = Brushes.White;
                                        l_epps.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_epps.Fill = Brushes.Red;
                                        else
                                            elps_epps.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_txdisdd drives pin index 12; its button field is btn_txDisdd.
                            case "cb_txdisdd":
                                {
                                    // Index 2 reads pin 12 and seeds s_txdisdd from BIT0.
                                    if (cb_txdisdd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(12, (byte)cb_txdisdd.SelectedIndex);
                                        wrapper.Sig_Read(12, ref buf);
                                        s_txdisdd.IsEnabled = true;
                                        btn_txDisdd.IsEnabled = false;
                                        elps_txdisdd.Stroke = Brushes.LightGray;
                                        lb_txdisdd.Foreground = Brushes.Gray;
                                        l_txdisdd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txdisdd.Value = 1;
                                        else
                                            s_txdisdd.Value = 0;
                                    }
                                    // Index 0 enables btn_txDisdd without a read.
                                    if (cb_txdisdd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(12, (byte)cb_txdisdd.SelectedIndex);
                                        s_txdisdd.IsEnabled = false;
                                        btn_txDisdd.IsEnabled = true;
                                        elps_txdisdd.Stroke = Brushes.LightGray;
                                        lb_txdisdd.Foreground = Brushes.Gray;
                                        l_txdisdd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 12 and colours elps_txdisdd.
                                    if (cb_txdisdd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(12, (byte)cb_txdisdd.SelectedIndex);
                                        wrapper.Sig_Read(12, ref tempDigitalValue);
                                        s_txdisdd.IsEnabled = false;
                                        btn_txDisdd.IsEnabled = false;
                                        elps_txdisdd.Stroke = Brushes.Black;
                                        lb_txdisdd.Foreground = Brushes.White;
                                        l_txdisdd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txdisdd.Fill = Brushes.Red;
                                        else
                                            elps_txdisdd.Fill = Brushes.LightGray;
                                    }
                                }
                                break;

                            // cb_txfaultdd_intldd drives pin index 13, the highest index sent by
                            // this handler.
                            case "cb_txfaultdd_intldd":
                                {
                                    // Index 2 reads pin 13 into buf and seeds s_txfaultdd_intldd
                                    // from BIT0.
                                    if (cb_txfaultdd_intldd.SelectedIndex == 2) {
                                        /* Change pin to Input dynamics, enable slider */
                                        wrapper.Sig_Mode(13, (byte)cb_txfaultdd_intldd.SelectedIndex);
                                        wrapper.Sig_Read(13, ref buf);
                                        s_txfaultdd_intldd.IsEnabled = true;
                                        btn_txfaultdd_intldd.IsEnabled = false;
                                        elps_txfaultdd_intldd.Stroke = Brushes.LightGray;
                                        lb_txfaultdd_intldd.Foreground = Brushes.Gray;
                                        l_txfaultdd_intldd.Foreground = Brushes.White;
                                        if (IsBitSet(buf, BITS.BIT0))
                                            s_txfaultdd_intldd.Value = 1;
                                        else
                                            s_txfaultdd_intldd.Value = 0;
                                    }
                                    // Index 0 enables btn_txfaultdd_intldd and locks its slider.
                                    if (cb_txfaultdd_intldd.SelectedIndex == 0) {
                                        /* Change pin to LED mode, disable slider */
                                        wrapper.Sig_Mode(13, (byte)cb_txfaultdd_intldd.SelectedIndex);
                                        s_txfaultdd_intldd.IsEnabled = false;
                                        btn_txfaultdd_intldd.IsEnabled = true;
                                        elps_txfaultdd_intldd.Stroke = Brushes.LightGray;
                                        lb_txfaultdd_intldd.Foreground = Brushes.Gray;
                                        l_txfaultdd_intldd.Foreground = Brushes.Gray;
                                    }
                                    // Index 1 reads pin 13 into tempDigitalValue; 0 gives
                                    // LightGray and anything above 0 gives Red.
                                    if (cb_txfaultdd_intldd.SelectedIndex == 1) {
                                        /* Change pin to I/O mode*/
                                        wrapper.Sig_Mode(13, (byte)cb_txfaultdd_intldd.SelectedIndex);
                                        wrapper.Sig_Read(13, ref tempDigitalValue);
                                        s_txfaultdd_intldd.IsEnabled = false;
                                        btn_txfaultdd_intldd.IsEnabled = false;
                                        elps_txfaultdd_intldd.Stroke = Brushes.Black;
                                        lb_txfaultdd_intldd.Foreground = Brushes.White;
                                        l_txfaultdd_intldd.Foreground = Brushes.Gray;
                                        if (tempDigitalValue > 0)
                                            elps_txfaultdd_intldd.Fill = Brushes.Red;
                                        else
                                            elps_txfaultdd_intldd.Fill = Brushes.LightGray;
                                    }
                                }
                                // After the last device group, control reaches StartMonitor, which
                                // resumes monitoring with the new pin mode in place; an exception
                                // anywhere above skips that call.
                                break;

                        }
                    }

                    /* Start signal monitoring */
                    StartMonitor();
                } catch (Exception ex) {
                    // Shown for any exception caught above, whether from the board calls, the cast
                    // or a control update, with text that names the USB link as the cause. The
                    // exception object is not read, and StartMonitor is not called on this path,
                    // so monitoring stays stopped after the message.
                    System.Windows.MessageBox.Show("USB connection lost. Analyzer disconnected.", "ML4066 Analyzer", MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }

            }
        }
    }
}
