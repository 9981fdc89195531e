/*
 * WrapperOSFP adds nothing, and passes its given type to AnalyzerWrapper unchanged.
 */
namespace AnalyzerAPIWrapper
{
    public class WrapperOSFP : AnalyzerWrapper
    {
        //! Constructor for class
        public WrapperOSFP(AnalyzerType type) : base(type)
        {
        }



    }
}
