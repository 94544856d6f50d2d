// Placeholder for BoxServiceActivity until issue 14 brings it in (SettingsActivity's box row); see keydepositor.csproj.
using Android.App;

namespace keydepositor.Activities
{
    public class BoxServiceActivity : Activity { }
}
