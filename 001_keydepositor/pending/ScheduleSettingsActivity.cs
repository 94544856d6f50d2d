// Placeholder for ScheduleSettingsActivity until issue 10 brings it in (SettingsActivity's schedule row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class ScheduleSettingsActivity : Activity { }
}
