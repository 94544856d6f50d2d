// Stand-in for the Android host (Mono.Android): the text screen and touch of the host example.
// Screen() prints the top window; Execute() carries out one console command on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    public static class HostShell
    {
        public const string Help = "commands: tap ID | type ID TEXT | check ID | back | start ACTIVITY | quit";

        /// <summary>The top window as text: each view with an id as `id-name Type "text"`, then new toasts.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            AndroidHost.Invoke(() =>
            {
                var top = AndroidHost.TopWindow;
                if (top is Activity a)
                {
                    sb.AppendLine($"== {a.GetType().Name}: {a.Title}");
                    Views(a.ContentView, sb);
                }
                else sb.AppendLine("== (no window)");
                lock (AndroidHost.Toasts)
                {
                    foreach (var t in AndroidHost.Toasts) sb.AppendLine("toast: " + t);
                    AndroidHost.Toasts.Clear();
                }
            });
            return sb.ToString();
        }

        static void Views(View root, StringBuilder sb)
        {
            if (root == null) return;
            foreach (var v in root.Tree().Where(v => v.Id != -1 && Shown(v)))
                sb.AppendLine($"{AndroidHost.ResourceName("Id", v.Id)} {v.GetType().Name} \"{v.Shown?.Replace("\n", "\\n")}\"");
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static View Find(string id)
        {
            var top = AndroidHost.TopWindow as Activity;
            return top?.FindViewById(AndroidHost.ResourceId("Id", id)) ?? throw new ArgumentException("no view " + id);
        }

        /// <summary>Carries out one command; false when the command is quit.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string Arg(int i) => parts.Length > i ? parts[i] : throw new ArgumentException(Help);
            switch (parts[0])
            {
                case "quit": return false;
                case "tap": AndroidHost.Invoke(() => Find(Arg(1)).PerformClick()); break;
                case "type": AndroidHost.Invoke(() => ((TextView)Find(Arg(1))).Text = parts.Length > 2 ? parts[2] : ""); break;
                case "check": AndroidHost.Invoke(() => { var c = (CompoundButton)Find(Arg(1)); c.Checked = !c.Checked; }); break;
                case "back": AndroidHost.Invoke(() => AndroidHost.TopActivity?.OnBackPressed()); break;
                case "start": AndroidHost.StartActivity(Arg(1)); break;
                default: throw new ArgumentException(Help);
            }
            return true;
        }
    }
}
