// Placeholder for UserRCCSettingsActivity until issue 14 brings it in (SettingsActivity's user row in personal deposit); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class UserRCCSettingsActivity : Activity { }
}
