using System.Collections.Generic;
using Android.App;

namespace keydepositor
{
    /// <summary>
    /// The events of one key between two dates (EventsLogActivity for one key fob).
    /// </summary>
    [Activity(Label = "KeyReportActivity")]
    public class KeyReportActivity : EventsLogActivity
    {
        /// <summary>
        /// The reports' PDF font: FreeSans of Debian's fonts-freefont-ttf.
        /// </summary>
        public static string FONT = "/usr/share/fonts/truetype/freefont/FreeSans.ttf";

        protected override int Layout => Resource.Layout.KeyReportActivityDialog;
        protected override string ReportTitle => GetString(ControllerStates.Instance.GeneralPurpose ? Resource.String.EventReportKeyReportGP : Resource.String.EventReportKeyReport);
        protected override string ReportName => "Key";
        protected override int ReportType => 2;

        protected override void LoadSubjects()
        {
            mDialogItems2 = _database.DBGetAccessDoorKeyFobnames();
            mDialogIds2 = _database.DBGetAccessDoorKeyFobIds();
        }

        protected override List<RACSEvent> GetEvents(string from, string to, long subject)
        {
            return RACSEventDataBase.Instance.EDBGetAllEventsByKeyId(from, to, subject, false);
        }
    }
}
