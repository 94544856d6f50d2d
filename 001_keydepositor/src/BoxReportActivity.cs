using System.Collections.Generic;
using Android.App;

namespace keydepositor
{
    /// <summary>
    /// The events of one box between two dates: events logged at the box's place, its id + 1, as
    /// the web's box report reads them.
    /// </summary>
    [Activity(Label = "BoxReportActivity")]
    public class BoxReportActivity : EventsLogActivity
    {
        protected override int Layout => Resource.Layout.KeyReportActivityDialog;
        protected override string ReportTitle => GetString(Resource.String.EventReportBoxReport);
        protected override string ReportName => "Box";
        protected override int ReportType => 3;

        protected override void LoadSubjects()
        {
            mDialogItems2 = _database.DBGetBoxNames();
            mDialogIds2 = _database.DBGetBoxIds();
        }

        protected override List<RACSEvent> GetEvents(string from, string to, long subject)
        {
            return RACSEventDataBase.Instance.EDBGetAllEventsByLocal(from, to, subject + 1, false);
        }
    }
}
