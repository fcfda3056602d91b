/*
 * A shared default manager hands out a new named logger per call.
 */
namespace XLog
{
    public class LogManager
    {
        public static LogManager Default { get; } = new LogManager();

        public Logger GetLogger(string name)
        {
            return new Logger(name);
        }
    }
}
