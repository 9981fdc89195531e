/*
 * FWInfo holds the device ID, revision and date text that Ping fills.
 */
namespace AnalyzerAPIWrapper
{
    public struct FWInfo
    {
        public int FWDeviceID;
        public int FWRev;
        public string DateAndTime;
    }
}
