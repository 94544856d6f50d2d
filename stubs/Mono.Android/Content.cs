// Stand-in for Android.Content (Mono.Android): contexts, intents, preferences kept in a file, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual Res.Resources Resources => Res.Resources.Instance;
        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual Java.IO.File FilesDir => Folder("files");

        internal static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(AndroidHost.DataFolder, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params object[] args) => Resources.GetString(resId, args);
        /// <summary>
        /// Always null, whereas Android returns the system service for a known name.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => null;
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public Res.AssetManager Assets => Res.AssetManager.Instance;
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void StartActivity(Intent intent) => Activity.Start(this, intent, -1);

        /// <summary>An intent for no class of the app goes to the system (home, settings, the package
        /// installer): the app is left as it is. One for another app's component finds no such app here.</summary>
        internal static bool Outside(Intent intent)
        {
            if (intent.Component != null) return false;
            if (intent.ComponentName != null) throw new ActivityNotFoundException("No Activity found to handle " + intent.ComponentName.ClassName);
            lock (AndroidHost.Toasts) AndroidHost.Toasts.Add("system: " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
            return true;
        }

        public virtual ComponentName StartService(Intent intent)
        {
            AndroidHost.Post(() =>
            {
                if (!AndroidHost.Services.TryGetValue(intent.Component, out var service))
                {
                    service = (Service)Activator.CreateInstance(intent.Component);
                    AndroidHost.Services[intent.Component] = service;
                    service.OnCreate();
                }
                // startId is always 1, whereas Android gives each start request a new id.
                service.OnStartCommand(intent, StartCommandFlags.None, 1);
            });
            return new ComponentName(PackageName, intent.Component.FullName);
        }

        /// <summary>Reaches the registered receivers and those the app declares for the action ([BroadcastReceiver], [IntentFilter]).</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            var declared = AndroidHost.App.GetTypes().Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute), false)
                && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            foreach (var t in declared) AndroidHost.Post(() => ((BroadcastReceiver)Activator.CreateInstance(t)).OnReceive(this, intent));
            foreach (var r in AndroidHost.Receivers.ToList())
                if (r.Filter == null || r.Filter.Actions.Contains(intent.Action))
                    AndroidHost.Post(() => r.OnReceive(this, intent));
        }

        /// <summary>
        /// The permission is ignored, whereas Android delivers only to receivers that hold it.
        /// </summary>
        public virtual void SendBroadcast(Intent intent, string receiverPermission) => SendBroadcast(intent);

    }

    public class ContextWrapper : Context
    {
        readonly Context _base;
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { _base = baseContext; }
        internal Context BaseContextOrNull => _base;
        public Context BaseContext => _base ?? Application.Context;
    }

    public enum FileCreationMode { Private = 0 }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string cls) { PackageName = package; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Component = type; }
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryHome = "android.intent.category.HOME";
        public Type Component { get; set; }
        public string Action { get; set; }
        internal ComponentName ComponentName;
        internal Android.Net.Uri Data;
        public Intent SetComponent(ComponentName component) { ComponentName = component; return this; }
        /// <summary>
        /// Categories here, and flags on the next line, are dropped, whereas Android's Intent keeps
        /// both.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent AddFlags(ActivityFlags flags) => this;
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent PutExtra(string name, string value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, long value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { _extras[name] = value; return this; }
        public Android.OS.Bundle Extras => _extras.Count > 0 ? new Android.OS.Bundle(_extras) : null;
        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v as string : null;
    }

    [Flags] public enum ActivityFlags { NewTask = 268435456 }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { Actions.Add(action); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute { }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        internal IntentFilter Filter;
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        IDictionary<string, object> All { get; }
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept as Android keeps them: shared_prefs/NAME.xml in the data folder.</summary>
    internal class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> _open = new Dictionary<string, SharedPreferences>();
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal static SharedPreferences Open(string name)
        {
            var file = Path.Combine(AndroidHost.DataFolder, "shared_prefs", name + ".xml");
            lock (_open)
            {
                if (!_open.TryGetValue(file, out var p)) _open[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        SharedPreferences(string file)
        {
            _file = file;
            if (!System.IO.File.Exists(file)) return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                // Only string, boolean and int entries are read; long, float and string-set
                // entries, which Android also stores, are skipped.
                switch (e.Name.LocalName)
                {
                    case "string": _values[key] = e.Value; break;
                    case "boolean": _values[key] = (bool)e.Attribute("value"); break;
                    case "int": _values[key] = (int)e.Attribute("value"); break;
                }
            }
        }

        T Get<T>(string key, T defValue)
        {
            lock (_values) return _values.TryGetValue(key, out var v) ? (T)v : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public IDictionary<string, object> All { get { lock (_values) return new Dictionary<string, object>(_values); } }
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();
        /// <summary>
        /// Listeners are held by strong reference, whereas Android holds them weakly and may drop
        /// one the app no longer references.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) if (!_listeners.Contains(listener)) _listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) _listeners.Remove(listener); }

        bool Save()
        {
            lock (_values)
            {
                var root = new XElement("map", _values.Select(kv => kv.Value switch
                {
                    bool b => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b)),
                    int i => new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i)),
                    _ => new XElement("string", new XAttribute("name", kv.Key), kv.Value),
                }));
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                new XDocument(root).Save(_file);
                return true;
            }
        }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences _p;
            readonly List<Action<Dictionary<string, object>>> _changes = new List<Action<Dictionary<string, object>>>();
            public Editor(SharedPreferences p) { _p = p; }
            ISharedPreferencesEditor Add(Action<Dictionary<string, object>> a) { _changes.Add(a); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Add(d => { if (value == null) d.Remove(key); else d[key] = value; });
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Add(d => d[key] = value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Add(d => d[key] = value);
            public ISharedPreferencesEditor Remove(string key) => Add(d => d.Remove(key));
            /// <summary>
            /// Changes run in the order they were made, so a Clear after a put erases that put,
            /// whereas Android performs the clear first regardless of order.
            /// </summary>
            public ISharedPreferencesEditor Clear() => Add(d => d.Clear());
            /// <summary>Writes the changes, then tells the registered listeners of each changed key on the UI thread.</summary>
            public bool Commit()
            {
                List<string> changed;
                lock (_p._values)
                {
                    var before = new Dictionary<string, object>(_p._values);
                    foreach (var c in _changes) c(_p._values);
                    changed = before.Keys.Union(_p._values.Keys)
                        .Where(k => !before.TryGetValue(k, out var a) || !_p._values.TryGetValue(k, out var b) || !a.Equals(b)).ToList();
                }
                bool saved = _p.Save();
                List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners;
                lock (_p._listeners) listeners = _p._listeners.ToList();
                if (changed.Count > 0 && listeners.Count > 0)
                {
                    Action tell = () => { foreach (var k in changed) foreach (var l in listeners) l.OnSharedPreferenceChanged(_p, k); };
                    if (AndroidHost.OnUiThread) tell(); else AndroidHost.Post(tell);
                }
                return saved;
            }
            /// <summary>
            /// Writes the file synchronously, whereas Android's apply updates memory at once and
            /// writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's Assets folder, beside its Resources.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        public Stream Open(string fileName)
        {
            var path = Path.Combine(Path.GetDirectoryName(AndroidHost.ResourcesFolder), "Assets", fileName);
            return System.IO.File.Exists(path) ? System.IO.File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public class NotFoundException : Exception
        {
            public NotFoundException(string name) : base("resource not found: " + name) { }
        }

        public string GetString(int id) => Text(AndroidHost.ResourceName("String", id));
        /// <summary>
        /// Only positional %N$s and %N$d specifiers become {N-1}; plain %s, %d and other format
        /// specifiers stay as literal text, whereas Android would fill them.
        /// </summary>
        public string GetString(int id, params object[] args) => string.Format(Regex.Replace(GetString(id), @"%(\d+)\$[sd]", m => "{" + (int.Parse(m.Groups[1].Value) - 1) + "}"), args);
        public string[] GetStringArray(int id) => AndroidHost.Value("array", AndroidHost.ResourceName("Array", id))?.Elements("item").Select(e => Resolve(e.Value)).ToArray()
            ?? throw new NotFoundException("array " + id);

        internal static string Text(string name) => Unescape(AndroidHost.Value("string", name)?.Value ?? throw new NotFoundException("string/" + name));

        /// <summary>A layout attribute's text: "@string/name" or the text itself.</summary>
        internal static string Resolve(string value) =>
            value != null && value.StartsWith("@string/") ? Text(value.Substring(8)) : value;

        internal static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
    }
}
