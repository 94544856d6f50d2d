// Placeholder for FileImageActivity until issue 13 brings it in (GeneralSettingsActivity's file menu); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class FileImageActivity : Activity { }
}
