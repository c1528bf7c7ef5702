using System.IO;
using Serilog;

namespace PredatorVGAUtil
{
    /// <summary>
    /// Writes log lines into "&lt;name&gt;.log" in the log folder. Init also sets Serilog's static
    /// Log.Logger, so code that logs through Serilog writes to the same file.
    /// </summary>
    public static class Logger
    {
        public static void Init(string name)
        {
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.File(Path.Combine(AppPathUtility.LogFolder, name + ".log"))
                .CreateLogger();
        }

        public static void Info(string message)
        {
            Log.Logger.Information(message);
        }

        public static void Info(string format, params object[] args)
        {
            Log.Logger.Information(format, args);
        }

        public static void Error(string message)
        {
            Log.Logger.Error(message);
        }
    }
}
