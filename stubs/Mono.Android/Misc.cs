// Stand-in for smaller parts of Mono.Android the app calls: Android.Graphics colours, Android.Util.Log,
// Android.Text events, Android.Net.Uri, external storage, the system settings action, MediaPlayer (no
// sound on this host), the package manager, raw JNI (no status bar here) and
// the Java.Lang pieces: exceptions and Runtime.Exec, which runs cp/rm/chmod inside the data folder only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Graphics
{
    /// <summary>
    /// Small platform types run in the host process. Colours print as eight hex digits of alpha and
    /// RGB, logging goes to standard error, shell commands act on files in the data folder, and
    /// network interfaces come from .NET's list.
    /// </summary>
    public struct Color
    {
        readonly uint _argb;
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { _argb = (uint)(a << 24 | r << 16 | g << 8 | b); }
        public static Color Black => new Color(0, 0, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Orange => new Color(255, 165, 0);
        public static Color LightBlue => new Color(173, 216, 230);
        public static Color MediumVioletRed => new Color(199, 21, 133);
        public override string ToString() => "#" + _argb.ToString("X8");
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Android's Log.d returns the number of bytes written; this always returns 0.
        /// </summary>
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        Uri(string path) { Path = path; }
        public string Path { get; }
        public static Uri FromFile(Java.IO.File file) => new Uri(file.Path);
        public override string ToString() => "file://" + Path;
    }
}

namespace Android.OS
{
    public static class Environment
    {
        /// <summary>The device's /sdcard: a folder in the data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.DevicePath("/sdcard"));
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionSettings = "android.settings.SETTINGS";
    }
}

namespace Android.Media
{
    /// <summary>A player that plays nothing: this host has no sound.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public interface IOnCompletionListener
        {
            void OnCompletion(MediaPlayer mp);
        }

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer();
        public static MediaPlayer Create(Context context, Net.Uri uri) => new MediaPlayer();
        public bool Looping { get; set; }
        public bool IsPlaying => false;
        public void SetOnCompletionListener(IOnCompletionListener listener) { }
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void Pause() { }
        public virtual void SeekTo(int msec) { }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum PackageInfoFlags { Signatures = 64 }
    [Flags] public enum ApplicationInfoFlags { System = 1 }

    public class Signature : Java.Lang.Object { }

    public class PackageInfo : Java.Lang.Object
    {
        public IList<Signature> Signatures { get; internal set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; internal set; }
    }

    /// <summary>The app runs as a plain, unsigned user app; no package file can be read here.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageArchiveInfo(string archiveFilePath, PackageInfoFlags flags) => null;
        /// <summary>
        /// Any package name gets an empty signature list here, whereas Android throws
        /// NameNotFoundException for a package it does not know.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { Signatures = new List<Signature>() };
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => new ApplicationInfo();
    }
}

namespace Android.Runtime
{
    public struct JValue
    {
        public JValue(int value) { Value = value; }
        internal int Value { get; }
    }

    /// <summary>Raw JNI: there is no Java class to reach on this host.</summary>
    public static class JNIEnv
    {
        public static IntPtr FindClass(string classname) => IntPtr.Zero;
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) =>
            throw new InvalidOperationException("no Java VM on this host");
    }
}

namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class Runtime : Object
    {
        static readonly Runtime _runtime = new Runtime();
        public static Runtime GetRuntime() => _runtime;
        public Process Exec(string command) => Exec(command.Split(new[] { ' ', '\n', '\r', '\0' }, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>Runs cp, rm and chmod on device paths inside the data folder; cp fails, as on the device, where the
        /// target folder is missing (no USB disk). Any other command (reboot, …) does nothing here.</summary>
        public Process Exec(string[] args)
        {
            var error = "";
            try
            {
                var files = args.Skip(1).Where(a => !a.StartsWith("-")).Select(AndroidHost.DevicePath).ToList();
                if ((args.FirstOrDefault() == "cp" || args.FirstOrDefault() == "rm") && files.Any(f => !System.IO.Path.GetFullPath(f).StartsWith(AndroidHost.DataFolder + System.IO.Path.DirectorySeparatorChar)))
                    throw new UnauthorizedAccessException("Permission denied");
                // Only cp and rm act. Any other first word, chmod included, leaves the files alone
                // and gives exit value 0. An rm of a missing file also gives 0, since File.Delete
                // does not fail on it.
                switch (args.FirstOrDefault())
                {
                    case "cp":
                        // With fewer than two paths, files[1] throws ArgumentOutOfRangeException,
                        // which is an ArgumentException, so the command ends with exit value 1.
                        System.IO.File.Copy(files[0], files[1], true);
                        break;
                    case "rm":
                        foreach (var f in files) System.IO.File.Delete(f);
                        break;
                }
            }
            catch (System.Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                error = e.Message;
            }
            return new Process(error);
        }
    }

    public class Process : Object
    {
        readonly int _exitValue;
        internal Process(string error)
        {
            ErrorStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(error));
            _exitValue = error.Length == 0 ? 0 : 1;
        }
        /// <summary>The command has already run; this gives its exit status, 0 when it did its work.</summary>
        public int WaitFor() => _exitValue;
        public Stream InputStream { get; } = new MemoryStream();
        public Stream OutputStream { get; } = new MemoryStream();
        public Stream ErrorStream { get; }
    }
}

namespace Java.Util
{
    public interface IEnumeration
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
    }
}

namespace Java.Net
{
    using System.Net.NetworkInformation;

    /// <summary>The host's network interfaces, as Java lists them.</summary>
    public class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface _nic;
        NetworkInterface(System.Net.NetworkInformation.NetworkInterface nic) { _nic = nic; }
        public string Name => _nic.Name;
        /// <summary>
        /// Java returns null for an interface with no hardware address; this gives an empty array
        /// instead.
        /// </summary>
        public byte[] GetHardwareAddress() => _nic.GetPhysicalAddress().GetAddressBytes();
        public Java.Util.IEnumeration InetAddresses =>
            new Enumeration(_nic.GetIPProperties().UnicastAddresses.Select(a => (Java.Lang.Object)new InetAddress(a.Address)));
        public static Java.Util.IEnumeration NetworkInterfaces =>
            new Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => (Java.Lang.Object)new NetworkInterface(n)));

        class Enumeration : Java.Lang.Object, Java.Util.IEnumeration
        {
            readonly Queue<Java.Lang.Object> _items;
            public Enumeration(IEnumerable<Java.Lang.Object> items) { _items = new Queue<Java.Lang.Object>(items); }
            public bool HasMoreElements => _items.Count > 0;
            /// <summary>
            /// Java throws NoSuchElementException here; this throws InvalidOperationException.
            /// </summary>
            public Java.Lang.Object NextElement() => _items.Count > 0 ? _items.Dequeue() : throw new InvalidOperationException("NoSuchElementException");
        }
    }

    public class InetAddress : Java.Lang.Object
    {
        readonly System.Net.IPAddress _address;
        internal InetAddress(System.Net.IPAddress address) { _address = address; }
        public override string ToString() => "/" + _address;
    }
}
