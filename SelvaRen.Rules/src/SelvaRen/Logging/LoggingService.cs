using System;
using System.IO;
using SelvaRen.Shared.Services;

namespace SelvaRen.Logging
{
    /// <summary>
    /// Appends each message, with its time, to SelvaRen.log in the program's folder under the
    /// user's local application data.
    /// </summary>
    public class LoggingService(IEnvironmentService environmentService) : ILoggingService
    {
        private static readonly object Lock = new();

        private string LogFilePath => Path.Combine(environmentService.LocalApplicationDataPath, "Brivovan", "SelvaRen", "SelvaRen.log");

        public void LogDiagnostics(string message)
        {
            lock (Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
            }
        }
    }
}
