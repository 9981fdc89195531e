using RalvaRio.Resources;
using RalvaRio.ViewModel;

namespace RalvaRio
{
    public delegate void ExitTestEventHandler();
   
    /// <summary>
    /// Handlers receive whether power is on when the dialog closes.
    /// </summary>
    public delegate void ExitInResetDialog(bool isPoweredOn);
}
