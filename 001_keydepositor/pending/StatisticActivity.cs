// Placeholder for StatisticActivity until issue 11 brings it in (ReportActivity's statistic row); see keydepositor.csproj.
using Android.App;

namespace keydepositor.Activities
{
    public class StatisticActivity : Activity { }
}
