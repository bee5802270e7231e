// Stand-in for the Mindscape.Raygun4Net error-reporting client (not served by the package
// registry). Nothing is sent anywhere: Send writes the report (exception chain, tags and custom
// data) to a text file under the user's local application data, in CALVAVO/ErrorReports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey)
        {
        }

        /// <summary>
        /// Folder the reports are written to.
        /// </summary>
        public static string ReportFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CALVAVO", "ErrorReports");
            }
        }

        public void Send(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Time: " + DateTime.Now.ToString("o"));
            if (tags != null)
                sb.AppendLine("Tags: " + string.Join(", ", tags));
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                sb.AppendLine(ex.GetType() + ": " + ex.Message);
                sb.AppendLine(ex.StackTrace);
            }
            if (userCustomData != null)
            {
                foreach (DictionaryEntry entry in userCustomData)
                {
                    sb.AppendLine(entry.Key + ":");
                    sb.AppendLine(Convert.ToString(entry.Value));
                }
            }

            Directory.CreateDirectory(ReportFolder);
            File.WriteAllText(Path.Combine(ReportFolder, "report-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt"), sb.ToString());
        }
    }
}
