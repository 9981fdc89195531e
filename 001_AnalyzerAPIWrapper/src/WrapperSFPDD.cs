/*
 * WrapperSFPDD adds nothing, and passes its given type to AnalyzerWrapper unchanged.
 */
namespace AnalyzerAPIWrapper
{
    public class WrapperSFPDD : AnalyzerWrapper
    {

        //! Constructor for class
        public WrapperSFPDD(AnalyzerType type) : base(type)
        {
        }
    }
}
