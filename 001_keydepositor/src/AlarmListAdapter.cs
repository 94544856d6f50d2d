/*
 * Turns AlarmEvent records into three-line rows of alarmlistview_row. The indexer is the one place
 * an alarm code becomes text, through EventName.getEventDesc with this context, and GetView reuses
 * it for the description line.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using keydepositor.Adapters;
using keydepositor.Config;

namespace keydepositor
{
    /// <summary>
    /// AlarmCenter's rows: an alarm's time (and end), its place and name as the web's alarm list
    /// gives them, and whether it is confirmed.
    /// </summary>
    public class AlarmListAdapter : BaseAdapter<string>
    {
        private List<AlarmEvent> mItems;
        private Context mContext;

        public AlarmListAdapter(Context context, List<AlarmEvent> items)
        {
            mItems = items;
            mContext = context;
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
            // The indexer returns a description rather than the item, so adapter[i] gives the
            // alarm's localized name.
            get { return EventName.getEventDesc(mItems[position].Code, mContext); }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AlarmEvent alarm = mItems[position];
            View row = convertView ?? LayoutInflater.From(mContext).Inflate(Resource.Layout.alarmlistview_row, null, false);
            // An alarm still running has an empty TimeEnd and shows only its start; an ended one
            // shows "start - end".
            row.FindViewById<TextView>(Resource.Id.textView1).Text = alarm.Time + (string.IsNullOrEmpty(alarm.TimeEnd) ? "" : " - " + alarm.TimeEnd);
            // With a source of 3 the line reads "3: " followed by the description; without a
            // source it shows only the description.
            row.FindViewById<TextView>(Resource.Id.textView2).Text = (string.IsNullOrEmpty(alarm.Source) ? "" : alarm.Source + ": ") + this[position];
            // Unconfirmed alarms leave this line blank.
            row.FindViewById<TextView>(Resource.Id.textView3).Text = alarm.Confirmed ? mContext.GetString(Resource.String.AlarmConfirmed) : "";
            return row;
        }
    }
}
