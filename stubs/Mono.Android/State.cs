// Stand-in for Android.OS.Environment (Mono.Android): the external storage, a folder "sdcard" in
// the data folder.
namespace Android.OS
{
    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => Android.Content.Context.Folder("sdcard");
    }
}
