/*
 * Disables status bar features by calling StatusBarManager.disable(int) through JNI on the
 * "statusbar" system service. The method id is looked up once in the constructor. Each call first
 * checks that the app carries the System flag and returns false if it does not. It returns true
 * only when the JNI call completes without an exception.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using System;
using Debug = System.Diagnostics.Debug;

namespace keydepositor
{
    public class StatusBarOptionsDisabler
    {
        private readonly IntPtr _methodId;
        private readonly Java.Lang.Object _object;
        private readonly Activity _activity;

        public StatusBarOptionsDisabler(Activity activity)
        {
            _activity = activity;
            _object = activity.GetSystemService("statusbar"); 

            // "(I)V" is the JNI signature of a method that takes one int and returns void.
            IntPtr clazz = JNIEnv.FindClass("android/app/StatusBarManager");
            _methodId = JNIEnv.GetMethodID(clazz, "disable", "(I)V");
        }

        public bool TryDisableAll()
        {
            // A fixed mask, passed unchanged to TryDisable.
            int STUB_DISABLE_MASK = 0x1BF0000;
            return TryDisable(STUB_DISABLE_MASK);
        }

        public bool TryDisable(int option)
        {
            // Reads the app's own ApplicationInfo and tests the System flag bit.
            bool isSystemApp = (_activity.PackageManager.GetApplicationInfo(_activity.PackageName, 0).Flags & ApplicationInfoFlags.System) == ApplicationInfoFlags.System;
            if (isSystemApp)
            {
                try
                {
                    JNIEnv.CallVoidMethod(_object.Handle, _methodId, new JValue(option));
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }
            }
            return false;
        }
    }
}
