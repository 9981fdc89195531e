/*
 * Declares two enums nested in the window class: the three analyzer roles and single-bit masks for
 * a 32-bit value.
 */
using System.ComponentModel;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// No values are given, so the members number from zero: TARGET is 0, INITIATOR 1 and
        /// BYPASS 2.
        /// </summary>
        public enum ANALYZERSTATE
        {
            TARGET,
            INITIATOR,
            BYPASS
        }
        /// <summary>
        /// Each member has exactly one bit set, so members can be combined with | and tested with
        /// &amp;; for example, BIT0 | BIT3 is 9.
        /// </summary>
        public enum BITS : uint
        {
            BIT0 = (1 << 0),
            BIT1 = (1 << 1),
            BIT2 = (1 << 2),
            BIT3 = (1 << 3),
            BIT4 = (1 << 4),
            BIT5 = (1 << 5),
            BIT6 = (1 << 6),
            BIT7 = (1 << 7),
            BIT8 = (1 << 8),
            BIT9 = (1 << 9),
            BIT10 = (1 << 10),
            BIT11 = (1 << 11),
            BIT12 = (1 << 12),
            BIT13 = (1 << 13),
            BIT14 = (1 << 14),
            BIT15 = (1 << 15),
            BIT16 = (1 << 16),
            BIT17 = (1 << 17),
            BIT18 = (1 << 18),
            BIT19 = (1 << 19),
            BIT20 = (1 << 20),
            BIT21 = (1 << 21),
            BIT22 = (1 << 22),
            BIT23 = (1 << 23),
            BIT24 = (1 << 24),
            BIT25 = (1 << 25),
            BIT26 = (1 << 26),
            BIT27 = (1 << 27),
            BIT28 = (1 << 28),
            BIT29 = (1 << 29),
            BIT30 = (1 << 30),
            /// <summary>
            /// Written as 1u because the int expression 1 &lt;&lt; 31 is negative (-2147483648) and
            /// would not convert to the uint base type.
            /// </summary>
            BIT31 = (1u << 31),
        }
    }
}
