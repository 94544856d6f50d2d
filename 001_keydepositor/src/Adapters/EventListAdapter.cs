using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace keydepositor.Adapters
{
    /// <summary>
    /// Rows of the events log and the reports: an event as HTTPservice.generatePDF writes it, then
    /// its name from EventName.
    /// </summary>
    public class EventListAdapter : BaseAdapter<string>
    {
        private List<RACSEvent> mItems;
        private Context mContext;
        private RACSDataBase mDatabase;

        public EventListAdapter(Context context, RACSDataBase database, List<RACSEvent> items)
        {
            mItems = items;
            mContext = context;
            mDatabase = database;
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override string this[int position]
        {
            get { return EventName.getEventDesc(mItems[position].Type, mContext); }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? LayoutInflater.From(mContext).Inflate(Resource.Layout.eventlistview_row, null, false);
            row.FindViewById<TextView>(Resource.Id.textView1).Text = Text(mContext, Columns(mContext, mDatabase, mItems[position]));
            row.FindViewById<TextView>(Resource.Id.textView2).Text = this[position];
            return row;
        }

        /// <summary>
        /// An event's date, name, place (a cabinet or slot named as HTTPservice.getEventLocale names
        /// it), credential name (user_name when the credential is gone), key name and value; empty
        /// where the event has none.
        /// </summary>
        public static string[] Columns(Context context, RACSDataBase database, RACSEvent ev)
        {
            string place = ev.Locale ?? "";
            if (place.StartsWith("90") || place.Equals("911"))
                place = HTTPservice.GetCabinetName2(place);
            else if (!ControllerStates.Instance.PersonalDeposit)
                place = HTTPservice.GetSlotName(place);
            string credential = "";
            if (ev.Credential > 0)
            {
                RACSCredential cred = database.DBGetCredential(ev.Credential);
                credential = cred != null ? cred.Name : context.GetString(Resource.String.user_name);
            }
            string key = "";
            if (ev.FobId > 0)
            {
                RACSAccessDoorKeyFob fob = database.DBGetAccessDoorKeyFob(ev.FobId);
                if (fob != null)
                    key = fob.Name;
            }
            return new[] { ev.Date.ToString("dd.MM.yyyy HH:mm:ss"), EventName.getEventDesc(ev.Type, context), place, credential, key, ev.Value ?? "" };
        }

        /// <summary>
        /// The date, then a labelled line for each of place, credential, key and value the event
        /// has, as generatePDF writes it.
        /// </summary>
        public static string Text(Context context, string[] columns)
        {
            string text = columns[0];
            if (columns[2].Length > 0)
                text += "\n" + context.GetString(Resource.String.cabinet_with_parameters) + columns[2];
            if (columns[3].Length > 0)
                text += "\n" + context.GetString(Resource.String.credential) + columns[3];
            if (columns[4].Length > 0)
                text += "\n" + context.GetString(Resource.String.key_table_header_name_key) + columns[4];
            if (columns[5].Length > 0)
                text += "\n" + context.GetString(Resource.String.value) + columns[5];
            return text;
        }
    }
}
