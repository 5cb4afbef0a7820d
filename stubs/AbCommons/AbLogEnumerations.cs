// Stand-in for the enumerations of the maker's logging library (AbLog.Commons), which no registry serves.
namespace AbLog.Commons.Enumerations
{
    public enum AbLogLevel
    {
        Information
    }

    public enum AbLogStatus
    {
    }
}
