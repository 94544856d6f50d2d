/*
 * Fills the base EventsLogActivity's subject list with the users, sorted by the key
 * StatisticActivity.PadNumbers makes from each name. For a chosen user, it collects the events of
 * each credential the database links to that user, between the from and to values.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace keydepositor
{
    /// <summary>
    /// The events of one user's credentials between two dates, as the web's user report reads
    /// them.
    /// </summary>
    [Activity(Label = "UserReportActivity")]
    public class UserReportActivity : EventsLogActivity
    {
        protected override int Layout => Resource.Layout.UserReportActivityDialog;
        protected override string ReportTitle => GetString(Resource.String.EventReportUserReport);
        protected override string ReportName => "User";

        protected override void LoadSubjects()
        {
            // Names and ids both come from the one sorted list, so index i of mDialogItems2 and
            // index i of mDialogIds2 describe the same user.
            List<RACSUser> users = _database.DBGetUsers().OrderBy(x => Activities.StatisticActivity.PadNumbers(x.Name)).ToList();
            mDialogItems2 = users.Select(x => x.Name).ToList();
            mDialogIds2 = users.Select(x => x.ID).ToList();
        }

        protected override List<RACSEvent> GetEvents(string from, string to, long subject)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Each credential's events are appended in turn and are not sorted across credentials;
            // a user with no credentials gives an empty list.
            foreach (long credential in _database.DBGetCredentialByuserId(subject))
                events.AddRange(RACSEventDataBase.Instance.EDBGetAllEventsByCredentialId(credential, false, from, to));
            return events;
        }
    }
}
