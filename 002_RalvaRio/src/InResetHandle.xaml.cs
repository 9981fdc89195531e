/*
 * Tries to put a connected analyzer board into a low-power or high-power start-up mode, then
 * reports the result through OnDialogExit. Each power button drives signal 3 active, waits 300 ms,
 * and reads register 3 at I2C address 0xa0 to get the current mode. If the board reports the
 * opposite mode, the button drives signal 2, waits again and reads the register a second time.
 * isPoweredOn becomes true only when the wanted mode is read back, and every path past the
 * connection check raises OnDialogExit with that flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvaRio
{
    public partial class InResetHandle : UserControl
    {
        /// <summary>
        /// Null when the parameterless constructor is used, so every button then only shows the
        /// warning box.
        /// </summary>
        private AnalyzerAPIWrapper.AnalyzerWrapper wrapper;
        /// <summary>
        /// Nothing in this class sets it back to false, so once one attempt succeeds, every later
        /// exit reports true, including Cancel.
        /// </summary>
        public bool isPoweredOn = false;

        /// <summary>
        /// The null check before each raise lets the control run with no listener attached.
        /// </summary>
        public event ExitInResetDialog OnDialogExit;
        
        public InResetHandle()
        {
            InitializeComponent();
        }

        public InResetHandle(AnalyzerAPIWrapper.AnalyzerWrapper wrapper)
        {
            InitializeComponent();
            this.wrapper = wrapper;
        }

        private void btn_LowPwr_Click(object sender, RoutedEventArgs e)
        {
            if (wrapper == null || !wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            byte[] status = new byte[1];
            if (wrapper.Sig_Drive(3, 1)) //set pwren active
            {
                // Blocks the UI thread for 300 ms between the drive and the status read.
                System.Threading.Thread.Sleep(300);
                if (wrapper.I2C_Master_Read(0xa0, 3, ref status)) //i2c read temporary rule register addr 03: check pwrupmode
                {
                    // The shift drops bit 0, so a status of 0x02 or 0x03 gives 1 and 0x06 or 0x07
                    // gives 3. Any other value, such as 0x0B giving 5, matches neither branch and
                    // falls through to the failure exit.
                    if ((status[0] >> 1) == 1) //003[1:0] active low mode
                    {
                        isPoweredOn = true;
                        if(this.OnDialogExit != null)
                            this.OnDialogExit(isPoweredOn);
                        return;
                    }
                    else if ((status[0] >> 1) == 3) //003[1:0] active high mode
                    {
                        // In high mode it drives signal 2 to 1 and reads the register again,
                        // succeeding only if the mode now reads as low. A failed drive or read
                        // ends in the failure exit.
                        bool pwrAmpActive = wrapper.Sig_Drive(2, 1);
                        System.Threading.Thread.Sleep(300);

                        if (pwrAmpActive)
                        {
                            if (wrapper.I2C_Master_Read(0xa0, 3, ref status)) //i2c read temporary rule register addr 03: check pwrupmode
                            {
                                if ((status[0] >> 1) == 1) //003[1:0] active low mode
                                {
                                    isPoweredOn = true;
                                    if (this.OnDialogExit != null)
                                        this.OnDialogExit(isPoweredOn);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Reached after any failed drive, failed read or unexpected mode value, and reports
            // isPoweredOn unchanged.
            if (this.OnDialogExit != null)
                this.OnDialogExit(isPoweredOn);
        }

        private void btn_HighPwr_Click(object sender, RoutedEventArgs e)
        {
            if (wrapper == null || !wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            byte[] status = new byte[1];
            // Unlike the low-power path, the 300 ms wait runs here even when this drive fails.
            bool pwrEnActive = wrapper.Sig_Drive(3, 1); //set pwren active
            System.Threading.Thread.Sleep(300);
            if (pwrEnActive)
            {
                if (wrapper.I2C_Master_Read(0xa0, 3, ref status)) //i2c read temporary rule register addr 03: check pwrupmode
                {
                    if ((status[0] >> 1) == 3) //003[1:0] active high mode
                    {
                        isPoweredOn = true;
                        if (this.OnDialogExit != null)
                            this.OnDialogExit(isPoweredOn);
                        return;
                    }
                    else if ((status[0] >> 1) == 1) //003[1:0] active low mode
                    {
                        // Mirrors the low-power switch: it drives signal 2 to 0 and needs the
                        // second read to show high mode.
                        bool pwrAmpInactive = wrapper.Sig_Drive(2, 0);
                        System.Threading.Thread.Sleep(300);

                        if (pwrAmpInactive)
                        {
                            if (wrapper.I2C_Master_Read(0xa0, 3, ref status)) //i2c read temporary rule register addr 03: check pwrupmode
                            {
                                if ((status[0] >> 1) == 3) //003[1:0] active high mode
                                {
                                    isPoweredOn = true;
                                    if (this.OnDialogExit != null)
                                        this.OnDialogExit(isPoweredOn);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            if (this.OnDialogExit != null)
                this.OnDialogExit(isPoweredOn);
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (wrapper == null || !wrapper.isConnected)
            {
                MessageBox.Show("Board not connected.", "Analyzer Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Cancel drives no signals and only reports the current flag.
            if (this.OnDialogExit != null)
                this.OnDialogExit(isPoweredOn);
        }
    }
}
