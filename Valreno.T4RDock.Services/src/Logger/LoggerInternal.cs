/*
 * Appends one timestamped line per call to a log file, creating its folder when needed and letting
 * one writer at a time in through a lock. The WriteLine overloads differ only in the level label.
 * The message-only form writes Info, message plus exception writes Error, and the others write the
 * name of the given LogMessageType or LogLevel.
 */
using System;
using System.IO;
using Valreno.MsiAppInstaller;

namespace Valreno.T4RDock.Services.Logger;

public enum LogMessageType
{
    Info,
    Error
}

/// <summary>
/// Its names match LogMessageType, so both enums give the same labels in the log.
/// </summary>
public enum LogLevel
{
    Info,
    Error
}

/// <summary>
/// Writes timestamped lines to the dock's log file.
/// </summary>
public static class LoggerInternal
{
    /// <summary>
    /// Uses LocalApplicationData, unlike FileRepository, which uses roaming ApplicationData.
    /// </summary>
    public static readonly string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELRELIA", AppInstallConstants.FolderDockTools, "Logs", "T4RDock.log");
    private static readonly object Sync = new();

    public static void WriteLine(string message) => Write(message, null, "Info");

    public static void WriteLine(string message, Exception exception) => Write(message, exception, "Error");

    public static void WriteLine(string message, Exception exception, LogMessageType messageType) => Write(message, exception, messageType.ToString());

    public static void WriteLine(string message, Exception exception, LogLevel level) => Write(message, exception, level.ToString());

    private static void Write(string message, Exception exception, string level)
    {
        // The exception's ToString, when one is given, follows on new lines. Every entry ends with
        // a newline, so entries never run together.
        string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{(exception == null ? string.Empty : Environment.NewLine + exception)}{Environment.NewLine}";
        try
        {
            // The lock stops threads of this process from interleaving lines. Other processes
            // writing the same file are not covered by it.
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, line);
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            // a log line that can't be written must not stop the dock
        }
    }
}
