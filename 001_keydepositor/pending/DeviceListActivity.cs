// Placeholder for DeviceListActivity until issue 13 brings it in (GeneralSettingsActivity's detect menu); see keydepositor.csproj.
using Android.App;

namespace keydepositor.Activities
{
    public class DeviceListActivity : Activity { }
}
