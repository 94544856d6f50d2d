using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Preferences;
using Android.Runtime;

namespace keydepositor
{
    public static class Utils
    {
        /// <summary>
        /// The serial port of the RS485 bus.
        /// </summary>
        public static string ttydevice = "/dev/ttyS1";

        /// <summary>
        /// True on the MD70 panel, whose USB disk is /storage/usbdisk.
        /// </summary>
        public static bool ismd70 = true;

        /// <summary>
        /// The central server's connection status, shown in the self test.
        /// </summary>
        public static int connact;

        public static string reportsFilePath => new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "KeyReport").ToString();

        /// <summary>
        /// The app's string resources, name to text, for the web pages' "&lt;#&gt;key&lt;#&gt;" tags.
        /// Filled on first use, so before HTTPservice builds its pages.
        /// </summary>
        public static Dictionary<string, string> xmlStringResourcesMap = AndroidHost.Strings().ToDictionary(s => s.Key, s => s.Value);

        /// <summary>
        /// Deletes the oldest files of dir until at most 10 are left.
        /// </summary>
        public static void leave10ReportFiles(string dir)
        {
            foreach (var file in new DirectoryInfo(dir).GetFiles().OrderByDescending(f => f.LastWriteTime).Skip(10))
                file.Delete();
        }

        /// <summary>
        /// Factory settings: every setting goes back to the default its CustomPreferences getter
        /// gives for a missing key, and is written so the settings screens show it too.
        /// </summary>
        public static void setDefault(CustomPreferences prefs)
        {
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().Clear().Commit();
            foreach (var p in typeof(CustomPreferences).GetProperties().Where(p => p.CanRead && p.CanWrite))
                p.SetValue(prefs, p.GetValue(prefs));
        }
    }
}
