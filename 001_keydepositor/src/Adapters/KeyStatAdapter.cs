/*
 * Binds a list of StatKey items to rows of the StatKey layout. Each row shows the item's Name and
 * its Time, read as a number of seconds and formatted as days plus hours, minutes and seconds. The
 * string indexer returns the Name, and item ids are positions.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using keydepositor.Config;
using keydepositor.Controller;

namespace keydepositor.Adapters
{
    public class KeyStatAdapter : BaseAdapter<String>
    {
        private List<StatKey> mItems;
        private Context mContext;
        public KeyStatAdapter(Context context, List<StatKey> items)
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
            get { return mItems[position].Name; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            if (row == null)
            {
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.StatKey, null, false);
            }

            TextView tvName = row.FindViewById<TextView>(Resource.Id.textView1);
            tvName.Text = mItems[position].Name;

            TextView tvTime = row.FindViewById<TextView>(Resource.Id.textView2);
            // Time is read as whole seconds, e.g. 90061 seconds is 1 day, 1 hour, 1 minute and 1
            // second.
            TimeSpan t = TimeSpan.FromSeconds(mItems[position].Time);
            // The format prints days unpadded followed by a literal "d", then a space and
            // zero-padded hh:mm:ss, so 90061 seconds shows as "1d 01:01:01".
            tvTime.Text = string.Format("{0:d\\d\\ hh\\:mm\\:ss}", t);

            return row;
        }
    }
}
