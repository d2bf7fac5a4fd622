// Stand-in for the SmartFox client's log levels.
namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }
}
