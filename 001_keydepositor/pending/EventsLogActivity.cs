// Placeholder for EventsLogActivity until issue 11 brings it in (ReportActivity's event row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class EventsLogActivity : Activity { }
}
