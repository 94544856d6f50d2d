// Placeholder for ServiceSlotReplaceActivity until issue 13 brings it in (GeneralSettingsActivity's slot menu); see keydepositor.csproj.
using Android.App;

namespace keydepositor.Activities
{
    public class ServiceSlotReplaceActivity : Activity { }
}
