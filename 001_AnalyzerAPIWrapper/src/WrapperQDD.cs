/*
 * WrapperQDD adds nothing, and passes its given type to AnalyzerWrapper unchanged.
 */
namespace AnalyzerAPIWrapper
{
    public class WrapperQDD : AnalyzerWrapper
    {
        //! Constructor for class
        public WrapperQDD(AnalyzerType type) : base(type)
        {
        }
    }
}
