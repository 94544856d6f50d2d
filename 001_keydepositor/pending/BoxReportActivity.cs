// Placeholder for BoxReportActivity until issue 11 brings it in (ReportActivity's box row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class BoxReportActivity : Activity { }
}
