// Placeholder for AcessDoorKeyFobActivity until issue 10 brings it in (SettingsActivity's key row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class AcessDoorKeyFobActivity : Activity { }
}
