// Placeholder for UserReportActivity until issue 11 brings it in (ReportActivity's user row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class UserReportActivity : Activity { }
}
