namespace RalvaRio
{
    public delegate void ExitTestEventHandler();
   
    /// <summary>
    /// Handlers receive whether power is on when the dialog closes.
    /// </summary>
    public delegate void ExitInResetDialog(bool isPoweredOn);

    /// <summary>
    /// Signal pins of QSFP and QSFP-DD modules, numbered as the analyzer's signal index.
    /// </summary>
    public enum SIG { ModPrsL = 0, IntL = 1, LowPwr = 2, ResetL = 3, ModSelL = 4 }

    /// <summary>
    /// OSFP pins: LowPwr and ResetL are the Sig_Mode pair indexes, IntL the Sig_Read index.
    /// </summary>
    public enum SIG_OSFP { LowPwr = 0, ResetL = 1, IntL = 1 }

    /// <summary>
    /// Signal modes: Indicator reads the pin, Driver drives it (the wrapper's SignalMode.DRIVE).
    /// </summary>
    public enum Mode { Indicator = 1, Driver = 2 }

    public enum Signal_state { Low = 0 }

    /// <summary>
    /// How the state machine initialises the module; the value is driven onto the LPMode pin.
    /// </summary>
    public enum STATEMACHINEINITMODE { SOFTWARE = 0, HARDWARE = 1 }

    public enum XG_Pin { LPMode = 2, pm_reset = 3 }

    public enum C_Pin { pm_reset = 3 }

    /// <summary>
    /// Levels driven on the module's ResetL and LPMode pins.
    /// </summary>
    public enum ResetL { Assert = 0, Deassert = 1 }

    public enum LPMode { Assert = 1, Deassert = 0 }
}
