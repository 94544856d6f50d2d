// Placeholder for OfficeModeScheduleDialog until issue 10 brings it in (GeneralSettingsActivity's schedule menu); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class OfficeModeScheduleDialog : DialogFragment { }
}
