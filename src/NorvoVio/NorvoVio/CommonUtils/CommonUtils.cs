using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace NorvoVio.CommonUtils
{
    public class CommonUtils
    {
        /// <summary>
        /// Static so every instance shares it and concurrent requests never interleave lines in the
        /// file.
        /// </summary>
        private static readonly object logLock = new object();

        /// <summary>
        /// Writes a dated line with its type (E error, I information) to the application's log file
        /// </summary>
        public void WriteEvent(string message, string type)
        {
            // Every failure is swallowed so logging can never throw into the calling action.
            try
            {
                string folder = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                Directory.CreateDirectory(folder);
                lock (logLock)
                {
                    File.AppendAllText(Path.Combine(folder, "NorvoVio.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        public static bool ValidateEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Uploads are kept under the served files folder with their own extension: only images and PDF
        /// </summary>
        public static bool ValidateFile(string fileName)
        {
            return Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }, Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
        }
    }
}
