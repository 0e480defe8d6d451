/*
 * Extension methods on a log4net logger that write each message to the console and also to the log
 * at info, warning or error level. The format variants apply the same args to both outputs.
 */
using log4net;
using System;

namespace SytaTro
{
    public static class LogHelper
    {
        public static void LogInfo(this ILog log, string message)
        {
            Console.WriteLine(message);
            log.Info(message);
        }
        public static void LogInfoFormat(this ILog log, string message, params object[] args)
        {
            Console.WriteLine(message, args);
            log.InfoFormat(message, args);
        }
        public static void LogWarning(this ILog log, string message)
        {
            Console.WriteLine("WARNING: " + message);
            log.Warn(message);
        }
        public static void LogWarningFormat(this ILog log, string message, params object[] args)
        {
            // The WARNING prefix goes to the console only; in the log the warning level marks the
            // severity.
            Console.WriteLine("WARNING: " + message, args);
            log.WarnFormat(message, args);
        }
        public static void LogError(this ILog log, Exception exception)
        {
            // The console shows only the exception message, while the log receives the whole
            // exception object.
            Console.WriteLine("ERROR: " + exception.Message);
            log.Error(exception);
        }
        public static void LogError(this ILog log, String message)
        {
            Console.WriteLine("ERROR: " + message);
            log.Error(message);
        }
        public static void LogErrorFormat(this ILog log, String message, params object[] args)
        {
            Console.WriteLine("ERROR: "+message, args);
            log.ErrorFormat(message, args);
        }
    }
}
