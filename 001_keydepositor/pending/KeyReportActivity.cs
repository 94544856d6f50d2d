// Placeholder for KeyReportActivity until issue 11 brings it in (ReportActivity's key row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class KeyReportActivity : Activity { }
}
