/*
 * WrapperQSFP adds nothing, and passes its given type to AnalyzerWrapper unchanged.
 */
namespace AnalyzerAPIWrapper
{
    public class WrapperQSFP : AnalyzerWrapper
    {
        //! Constructor for class
        public WrapperQSFP(AnalyzerType type) : base(type)
        {
        }
    }
}
