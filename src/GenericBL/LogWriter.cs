/*
 * Appends timestamped lines to log files, one per module, kept in a folder. Every WriteLog ends in
 * Append. Instance calls use the constructor's folder and the PG module. Static calls use the
 * folder from PGConfigManager.PG_LOGFILE_PATH with a given module, PG by default. ErrorLog uses
 * the Error module and joins page, method and message with " | ".
 */
using System;
using System.IO;

namespace FT.GenericBL
{
    public class LogWriter
    {
        private static readonly object objLock = new object();
        private readonly string strLogPath;

        public LogWriter(string strpLogPath)
        {
            strLogPath = strpLogPath;
        }

        public void WriteLog(string strMessage)
        {
            Append(strLogPath, "PG", strMessage);
        }

        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            WriteLog(strPage, strMethod, strMessage, "PG");
        }

        public static void WriteLog(string strPage, string strMethod, string strMessage, string strModule)
        {
            Append(PGConfigManager.PG_LOGFILE_PATH, strModule, strPage + " | " + strMethod + " | " + strMessage);
        }

        // A relative log path is taken from the site's folder; each module has its own file there.
        private static void Append(string strLogPath, string strModule, string strMessage)
        {
            string strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strLogPath);
            // The lock is static, so writes from every instance and from the static methods take
            // turns within one process; other processes are not held back.
            lock (objLock)
            {
                Directory.CreateDirectory(strFolder);
                File.AppendAllText(Path.Combine(strFolder, strModule + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + strMessage + Environment.NewLine);
            }
        }
    }

    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            LogWriter.WriteLog(strPage, strMethod, strMessage, "Error");
        }
    }
}
