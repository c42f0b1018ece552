using System;
using System.IO;

namespace Sylarel.Modules.src.Utils
{
    /// <summary>The module's log file, in the temp folder beside the service history.</summary>
    internal static class Logs
    {
        static string logPath = Path.GetTempPath() + @"Sylarel.EntCl.log";

        internal static void WriteEntry(Exception e)
        {
            Write(e.ToString());
        }

        /// <summary>Logging never stops the caller: a file that cannot be written is skipped.</summary>
        internal static void Write(string text)
        {
            try
            {
                File.AppendAllText(logPath, DateTime.Now + " " + text + Environment.NewLine);
            }
            catch
            {
            }
        }
    }

    internal static class UserHelper
    {
        /// <summary>Notes which signed-in user met the error.</summary>
        internal static void WriteToLog(Exception e)
        {
            var user = Login.Authentication.Logining.AutUserData;
            Logs.Write((user == null ? "-" : user.UserName) + ": " + e.Message);
        }
    }
}
