// Placeholder for EventsReportsGeneralActivity until issue 11 brings it in (MainActivity's event-log and key-status functions); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class EventsReportsGeneralActivity : Activity { }
}
