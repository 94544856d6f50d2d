// Stand-in for Android.App, Android.OS, Android.Preferences and Java.* (Mono.Android): the activity
// lifecycle with a back stack and results, services, bundles, the preference manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : ContextWrapper
    {
        Activity _caller;
        int _requestCode = -1;
        Result _result = Result.Canceled;
        Intent _resultData;
        internal View ContentView;
        internal bool Finished;

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public override Context ApplicationContext => Application.Context;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public ActionBar ActionBar { get; } = new ActionBar();
        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager => _fragments ??= new FragmentManager(this);
        FragmentManager _fragments;
        internal Menu OptionsMenu;

        internal static void Start(Context from, Intent intent, int requestCode)
        {
            if (Context.Outside(intent)) return;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Title = Content.Res.Resources.Resolve(((ActivityAttribute)Attribute.GetCustomAttribute(intent.Component, typeof(ActivityAttribute)))?.Label);
            activity._caller = from as Activity ?? AndroidHost.TopActivity;
            activity._requestCode = requestCode;
            AndroidHost.TopActivity?.OnPause();
            AndroidHost.Windows.Add(activity);
            activity.OnCreate(null);
            // The whole lifecycle runs inside the StartActivity call, and the caller is only
            // paused, never stopped. Android starts the activity later and stops a caller that the
            // new activity fully covers.
            if (activity.Finished) return;
            activity.OnStart();
            activity.OnResume();
            View.FocusFirst(activity.ContentView);
            var menu = new Menu { Owner = activity };
            if (!activity.Finished && activity.OnCreateOptionsMenu(menu)) activity.OptionsMenu = menu;
        }

        public override void StartActivity(Intent intent) => Start(this, intent, -1);
        public void StartActivity(Type type) => Start(this, new Intent(this, type), -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Start(this, intent, requestCode);

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public void RegisterForContextMenu(View view) => view.ContextMenuOwner = this;
        /// <summary>
        /// Ignores the theme, whereas Android applies it to the activity.
        /// </summary>
        public void SetTheme(int resid) { }

        /// <summary>An item of the options menu (or the action bar's Up) is touched.</summary>
        internal void SelectOption(int id)
        {
            var item = id == Android.Resource.Id.Home && ActionBar.HomeAsUp ? new Menu().Add(0, id, 0, "up")
                : OptionsMenu?.Items.FirstOrDefault(i => i.ItemId == id && i.IsVisible) ?? throw new ArgumentException("no menu item " + id);
            OnOptionsItemSelected(item);
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { _result = resultCode; _resultData = data; }

        /// <summary>Closes this activity; its caller comes back with OnActivityResult.</summary>
        public virtual void Finish()
        {
            if (Finished) return;
            Finished = true;
            bool wasTop = AndroidHost.TopActivity == this;
            AndroidHost.Windows.RemoveAll(w => w == this || (w is IOwnedWindow o && o.Owner == this));
            OnPause();
            OnStop();
            OnDestroy();
            if (!wasTop) return;
            var back = AndroidHost.TopActivity;
            if (back == null) return;
            if (_requestCode >= 0 && back == _caller) back.OnActivityResult(_requestCode, _result, _resultData);
            back.OnResume();
        }

        public virtual void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
        public virtual void SetContentView(View view) => ContentView = view;
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.OnUiThread) action();
            else AndroidHost.Post(action);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
    }

    /// <summary>A window that closes with the activity it was shown over (a dialog).</summary>
    internal interface IOwnedWindow
    {
        Activity Owner { get; }
    }

    public enum StartCommandFlags { None = 0 }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public abstract Android.OS.IBinder OnBind(Intent intent);
    }
}

namespace Android.OS
{
    public interface IBinder { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values;
        public Bundle() { _values = new Dictionary<string, object>(); }
        internal Bundle(Dictionary<string, object> values) { _values = new Dictionary<string, object>(values); }
        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public void PutInt(string key, int value) => _values[key] = value;
        public int GetInt(string key) => _values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public bool GetBoolean(string key) => _values.TryGetValue(key, out var v) && v is bool b && b;
    }

    public static class Build
    {
        /// <summary>The device's serial number; this host has none.</summary>
        public static string Serial => "unknown";
        /// <summary>
        /// A fixed value, whereas Android gives the device's product name.
        /// </summary>
        public static string Product => "host";
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);

        /// <summary>Writes the android:defaultValue of each preference in xml/NAME.xml that has no value yet.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            var prefs = GetDefaultSharedPreferences(context);
            var edit = prefs.Edit();
            var doc = System.Xml.Linq.XDocument.Load(AndroidHost.ResourceFile("xml", AndroidHost.ResourceName("Xml", resId)));
            System.Xml.Linq.XNamespace a = "http://schemas.android.com/apk/res/android";
            foreach (var e in doc.Descendants())
            {
                var key = (string)e.Attribute(a + "key");
                var def = (string)e.Attribute(a + "defaultValue");
                if (key == null || def == null || prefs.Contains(key)) continue;
                if (e.Name.LocalName.Contains("CheckBox") || e.Name.LocalName.Contains("Switch")) edit.PutBoolean(key, def == "true");
                else edit.PutString(key, def);
            }
            edit.Commit();
        }
    }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Does nothing, and Handle is always zero, whereas Xamarin's Java.Lang.Object releases and
        /// exposes a real JNI handle.
        /// </summary>
        public virtual void Dispose() { }
        public IntPtr Handle => IntPtr.Zero;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = AndroidHost.DevicePath(path); }
        public File(string dir, string name) { Path = System.IO.Path.Combine(dir, name); }
        public File(File dir, string name) : this(dir.Path, name) { }
        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool IsDirectory => Directory.Exists(Path);
        /// <summary>
        /// A directory that is not empty makes Directory.Delete throw, whereas Java's File.delete
        /// returns false.
        /// </summary>
        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path);
            else if (Directory.Exists(Path)) Directory.Delete(Path);
            else return false;
            return true;
        }
        /// <summary>
        /// Entries come sorted by path, whereas Java's listFiles promises no order.
        /// </summary>
        public File[] ListFiles() => Directory.Exists(Path)
            ? Directory.GetFileSystemEntries(Path).OrderBy(p => p).Select(p => new File(p)).ToArray() : null;
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}
