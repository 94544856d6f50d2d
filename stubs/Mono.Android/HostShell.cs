// Stand-in for the Android host (Mono.Android): the text screen and touch of the host example.
// Screen() prints the top window; Execute() carries out one console command on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    public static class HostShell
    {
        public const string Help = "commands: tap ID | type ID TEXT | check ID | row ID N | longrow ID N | pick ID N | menu ID | ctx N"
            + " | dialog positive|negative|neutral|N | pref KEY VALUE | back | start ACTIVITY | quit";

        /// <summary>Commands that other stand-ins add (such as the device stand-in's), by their first
        /// word; each gets the command's words and runs on the console's thread.</summary>
        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();

        /// <summary>The top window as text: each view with an id as `id-name Type "text"`, list rows
        /// numbered, a dialog's message and buttons, menus, then new toasts.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            AndroidHost.Invoke(() =>
            {
                var top = AndroidHost.TopWindow;
                if (top is PreferenceActivity p)
                {
                    sb.AppendLine($"== {p.GetType().Name}: {p.Title}");
                    foreach (var pref in p.Preferences.Where(x => x.Key != null))
                        sb.AppendLine($"{pref.Key} {pref.GetType().Name} \"{pref.Title}: {pref.Shown}\"{(pref.Enabled ? "" : " (disabled)")}");
                }
                else if (top is Activity a)
                {
                    sb.AppendLine($"== {a.GetType().Name}: {a.Title}");
                    Views(a.ContentView, sb);
                }
                else if (top is Dialog d)
                {
                    sb.AppendLine($"== dialog{(d.Fragment != null ? " " + d.Fragment.GetType().Name : "")}: {d.TitleText}");
                    if (d is AlertDialog ad)
                    {
                        if (ad.Message != null) sb.AppendLine("message: " + ad.Message.Replace("\n", "\\n"));
                        for (int i = 0; ad.Items != null && i < ad.Items.Length; i++) sb.AppendLine($"  {i}: {ad.Items[i]}");
                        foreach (var b in ad.Buttons) sb.AppendLine($"[{b.Key.ToString().ToLower()}] {b.Value.Text}");
                    }
                    Views(d.ContentView, sb);
                }
                else if (top is Menu m)
                {
                    sb.AppendLine("== menu");
                    var items = m.Visible;
                    for (int i = 0; i < items.Count; i++) sb.AppendLine($"  {i}: {items[i].TitleFormatted}");
                }
                else sb.AppendLine("== (no window)");
                if (top is Activity act)
                {
                    var options = (act.OptionsMenu?.Visible.Select(i => $"{IdName(i.ItemId)} \"{i.TitleFormatted}\"") ?? new string[0])
                        .Concat(act.ActionBar.HomeAsUp ? new[] { "home \"up\"" } : new string[0]).ToList();
                    if (options.Count > 0) sb.AppendLine("menu: " + string.Join(" | ", options));
                }
                lock (AndroidHost.Toasts)
                {
                    foreach (var t in AndroidHost.Toasts) sb.AppendLine(t);
                    AndroidHost.Toasts.Clear();
                }
            });
            return sb.ToString();
        }

        static string IdName(int id)
        {
            if (id == DatePicker.PickerId) return "picker";
            try { return AndroidHost.ResourceName("Id", id); }
            catch (Content.Res.Resources.NotFoundException) { return id.ToString(); }
        }

        static void Views(View root, StringBuilder sb)
        {
            if (root == null) return;
            foreach (var v in root.Tree().Where(v => v.Id != -1 && Shown(v)))
            {
                var shown = v is Spinner s && s.SelectedItemPosition >= 0 ? RowText(s, s.SelectedItemPosition) : v.Shown;
                sb.AppendLine($"{IdName(v.Id)} {v.GetType().Name} \"{shown?.Replace("\n", "\\n")}\"{(v.Enabled ? "" : " (disabled)")}");
                if (v is AdapterView list)
                    for (int i = 0; i < list.Count; i++)
                        sb.AppendLine($"  {i}: {(list is ListView lv && lv.IsItemChecked(i) ? "[x] " : "")}{RowText(list, i)}");
            }
        }

        static string RowText(AdapterView list, int i) =>
            string.Join(" | ", list.Row(i).Tree().Where(Shown).Select(r => r.Shown).Where(t => !string.IsNullOrEmpty(t))).Replace("\n", "\\n");

        static bool Shown(View v) => View.Visible(v);

        static View Find(string id)
        {
            var top = AndroidHost.TopWindow;
            var root = top is Activity a ? a.ContentView : (top as Dialog)?.ContentView;
            int n = id == "picker" ? DatePicker.PickerId : AndroidHost.ResourceId("Id", id);
            return root?.FindViewById(n) ?? throw new ArgumentException("no view " + id);
        }

        static T Top<T>() where T : class => AndroidHost.TopWindow as T ?? throw new ArgumentException("the top window is no " + typeof(T).Name);

        /// <summary>Carries out one command; false when the command is quit.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string Arg(int i) => parts.Length > i ? parts[i] : throw new ArgumentException(Help);
            int Num(int i) => int.Parse(Arg(i));
            switch (parts[0])
            {
                case "quit": return false;
                case "tap": AndroidHost.Invoke(() => Find(Arg(1)).Tap()); break;
                case "type":
                    AndroidHost.Invoke(() =>
                    {
                        var v = Find(Arg(1));
                        if (v is SeekBar bar) bar.Progress = int.Parse(Arg(2));
                        else ((TextView)v).Text = parts.Length > 2 ? parts[2] : "";
                    });
                    break;
                case "check": AndroidHost.Invoke(() => ((CompoundButton)Find(Arg(1))).PerformClick()); break;
                case "row": AndroidHost.Invoke(() => ((ListView)Find(Arg(1))).ClickRow(Num(2))); break;
                case "longrow": AndroidHost.Invoke(() => ((AdapterView)Find(Arg(1))).LongClickRow(Num(2))); break;
                case "pick": AndroidHost.Invoke(() => ((Spinner)Find(Arg(1))).ClickRow(Num(2))); break;
                case "menu": AndroidHost.Invoke(() => Top<Activity>().SelectOption(Arg(1) == "home" ? Android.Resource.Id.Home
                    : int.TryParse(Arg(1), out var n) ? n : AndroidHost.ResourceId("Id", Arg(1)))); break;
                case "ctx": AndroidHost.Invoke(() => Top<Menu>().Choose(Num(1))); break;
                case "dialog":
                    AndroidHost.Invoke(() =>
                    {
                        var d = Top<AlertDialog>();
                        d.Press(Arg(1) switch { "positive" => -1, "negative" => -2, "neutral" => -3, _ => Num(1) });
                    });
                    break;
                case "pref":
                    AndroidHost.Invoke(() =>
                    {
                        var p = Top<PreferenceActivity>().FindPreference(Arg(1)) ?? throw new ArgumentException("no preference " + Arg(1));
                        if (!p.Enabled) throw new ArgumentException(Arg(1) + " is disabled");
                        p.Set(parts.Length > 2 ? parts[2] : "");
                    });
                    break;
                case "back":
                    AndroidHost.Invoke(() =>
                    {
                        var top = AndroidHost.TopWindow;
                        if (top is Dialog d) d.Back();
                        else if (top is Menu m) AndroidHost.Windows.Remove(m);
                        else AndroidHost.TopActivity?.OnBackPressed();
                    });
                    break;
                case "start": AndroidHost.StartActivity(Arg(1)); break;
                default:
                    if (!Commands.TryGetValue(parts[0], out var command)) throw new ArgumentException(Help + string.Concat(Commands.Keys.Select(k => " | " + k)));
                    command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    AndroidHost.WaitIdle();
                    break;
            }
            return true;
        }
    }
}
