// Stand-in for the Android host (Mono.Android): the part of the operating system that runs the app.
// It keeps the data folder, to which it links the device's folders, the one UI thread, the app's resources
// and the back stack of windows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
    public static class AndroidHost
    {
        static Thread _uiThread;
        static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        static int _pending;
        internal static readonly List<object> Windows = new List<object>();
        internal static readonly List<string> Toasts = new List<string>();
        internal static readonly List<BroadcastReceiver> Receivers = new List<BroadcastReceiver>();
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();

        public static string DataFolder { get; private set; }
        public static string ResourcesFolder { get; private set; }
        public static Assembly App { get; private set; }
        public static string PackageName = "pl.dratara.keydepositor";

        /// <summary>Chooses the data folder, gives it the device's folders, loads the app and starts the UI thread.</summary>
        public static void Init(string dataFolder, Assembly app, string resourcesFolder = null)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            App = app;
            Windows.Clear();
            Services.Clear();
            Receivers.Clear();
            ResourcesFolder = resourcesFolder ?? Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            Application.Context = new Application();
            foreach (var folder in DeviceFolders)
                LinkDeviceFolder(folder);
            // The panel's own folder (its camera's marker file).
            Directory.CreateDirectory(DevicePath("/data/prfs"));
            if (_uiThread == null)
            {
                _uiThread = new Thread(() => { foreach (var a in _queue.GetConsumingEnumerable()) Run(a); })
                { IsBackground = true, Name = "main" };
                _uiThread.Start();
            }
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Console.Error.WriteLine("UI thread: " + e); }
            finally { Interlocked.Decrement(ref _pending); }
        }

        internal static bool OnUiThread => Thread.CurrentThread == _uiThread;

        public static void Post(Action a)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(a);
        }

        /// <summary>Runs the action on the UI thread and waits until the queue is idle.</summary>
        public static void Invoke(Action a)
        {
            Exception error = null;
            Post(() => { try { a(); } catch (Exception e) { error = e; } });
            WaitIdle();
            if (error != null) throw new TargetInvocationException(error);
        }

        public static void WaitIdle(int settleMs = 50)
        {
            for (int waited = 0; ; waited += settleMs)
            {
                do
                {
                    while (Volatile.Read(ref _pending) > 0) Thread.Sleep(5);
                    Thread.Sleep(settleMs);
                } while (Volatile.Read(ref _pending) > 0);
                // A progress dialog stands for work on another thread that posts back when done (at most 10 s).
                bool busy = false;
                if (waited < 10000 && !OnUiThread) { var done = new ManualResetEventSlim(); Post(() => { busy = Windows.OfType<ProgressDialog>().Any(); done.Set(); }); done.Wait(); }
                if (!busy) return;
            }
        }

        /// <summary>The activity that Android's launcher starts: [Activity(MainLauncher = true)].</summary>
        public static Type Launcher => App.GetTypes().FirstOrDefault(t =>
            t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        public static void StartLauncher() => Invoke(() => Application.Context.StartActivity(new Intent(Application.Context, Launcher)));

        /// <summary>Starts any activity the app registers, as the activity manager does.</summary>
        public static void StartActivity(string name)
        {
            var type = App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttribute<ActivityAttribute>() != null && (t.Name == name || t.FullName == name))
                ?? throw new ArgumentException("no registered activity " + name);
            Invoke(() => Application.Context.StartActivity(new Intent(Application.Context, type)));
        }

        /// <summary>A path on the device: the app's /data/data/PACKAGE is the data folder; any other
        /// absolute path (/sdcard, /storage/usbdisk, …) is the same path under the data folder; the
        /// app's own folder (its files, as in its package) stays as it is.</summary>
        public static string DevicePath(string path)
        {
            var app = "/data/data/" + PackageName;
            if (DataFolder == null || !path.StartsWith("/") || path.StartsWith(DataFolder) || path.StartsWith(AppContext.BaseDirectory)) return path;
            return path.StartsWith(app) ? DataFolder + path.Substring(app.Length) : DataFolder + path;
        }

        /// <summary>The device's folders that the app also opens with System.IO. Those this machine lacks are
        /// links to the same paths under the data folder (as DevicePath maps them), made again at each Init so
        /// that they follow the latest data folder; a folder the machine has stays as it is.</summary>
        static readonly string[] DeviceFolders = { "/sdcard", "/storage", "/data" };

        static void LinkDeviceFolder(string folder)
        {
            var target = DevicePath(folder);
            Directory.CreateDirectory(target);
            var machine = new DirectoryInfo(folder);
            if (machine.Exists && machine.LinkTarget == null)
                return;
            // The new link replaces the old one in one step (rename): a start elsewhere never finds the folder missing.
            var link = folder + ".link" + Environment.ProcessId;
            File.Delete(link);
            Directory.CreateSymbolicLink(link, target);
            if (rename(link, folder) != 0)
                throw new IOException("cannot link " + folder + " to " + target + ": errno " + Marshal.GetLastWin32Error());
        }

        [DllImport("libc", SetLastError = true)]
        static extern int rename(string oldPath, string newPath);

        internal static Activity TopActivity => Windows.OfType<Activity>().LastOrDefault();
        internal static object TopWindow => Windows.LastOrDefault();

        // Resources: names and numbers are joined through the app's Resource class.
        static readonly Dictionary<string, Dictionary<int, string>> _names = new Dictionary<string, Dictionary<int, string>>();
        static readonly Dictionary<string, Dictionary<string, int>> _ids = new Dictionary<string, Dictionary<string, int>>();

        static void LoadNames(string kind)
        {
            if (_names.ContainsKey(kind)) return;
            var byId = new Dictionary<int, string>();
            var byName = new Dictionary<string, int>();
            var t = App?.GetType("keydepositor.Resource+" + kind);
            if (t != null)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int v = (int)f.GetValue(null);
                    byId.TryAdd(v, f.Name);
                    byName[f.Name] = v;
                }
            _names[kind] = byId;
            _ids[kind] = byName;
        }

        public static string ResourceName(string kind, int id)
        {
            lock (_names)
            {
                LoadNames(kind);
                return _names[kind].TryGetValue(id, out var n) ? n : throw new Android.Content.Res.Resources.NotFoundException($"{kind} 0x{id:x}");
            }
        }

        public static int ResourceId(string kind, string name)
        {
            lock (_names)
            {
                LoadNames(kind);
                return _ids[kind].TryGetValue(name, out var v) ? v : throw new Android.Content.Res.Resources.NotFoundException($"{kind}/{name}");
            }
        }

        static Dictionary<string, XElement> _values;

        /// <summary>The elements of Resources/values/*.xml by "type/name".</summary>
        internal static XElement Value(string type, string name)
        {
            lock (_names)
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, XElement>();
                    var dir = Path.Combine(ResourcesFolder, "values");
                    if (Directory.Exists(dir))
                        foreach (var file in Directory.GetFiles(dir, "*.xml"))
                            foreach (var e in XDocument.Load(file).Root.Elements())
                                _values[(e.Name.LocalName == "string-array" ? "array" : e.Name.LocalName) + "/" + (string)e.Attribute("name")] = e;
                }
                return _values.TryGetValue(type + "/" + name, out var x) ? x : null;
            }
        }

        /// <summary>All string resources, name to text, in file order.</summary>
        public static IEnumerable<KeyValuePair<string, string>> Strings()
        {
            Value("string", "");
            lock (_names)
                return _values.Where(v => v.Key.StartsWith("string/"))
                    .Select(v => new KeyValuePair<string, string>(v.Key.Substring(7), Android.Content.Res.Resources.Unescape(v.Value.Value))).ToList();
        }

        /// <summary>A resource file such as layout/Name.xml, found whatever the case of its name.</summary>
        internal static string ResourceFile(string folder, string name)
        {
            var dir = Path.Combine(ResourcesFolder, folder);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            return file ?? throw new Android.Content.Res.Resources.NotFoundException(folder + "/" + name);
        }
    }
}
