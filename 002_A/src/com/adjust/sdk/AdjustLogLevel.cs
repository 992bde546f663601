/*
 * Log levels ranked by value; no member is 0, so a default value has no name.
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1, // 1
        Debug,   // 2
        Info,    // 3
        Warn,    // 4
        Error,   // 5
        Assert   // 6
    }
}
