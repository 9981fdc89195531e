/*
 * WrapperSFP adds nothing, and passes its given type to AnalyzerWrapper unchanged.
 */
namespace AnalyzerAPIWrapper
{
    public class WrapperSFP : AnalyzerWrapper
    {
        //! Constructor for class
        public WrapperSFP(AnalyzerType type) : base(type)
        {
        }
    }
}
