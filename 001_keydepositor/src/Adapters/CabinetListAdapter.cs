/*
 * Binds a list of RKDScabinet items to rows of the ListItemCabinet layout and writes each
 * cabinet's Name into the row's BoxID text view. The string indexer returns the same Name, and the
 * item id of each row is simply its position.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using keydepositor.Config;
using System;
using System.Collections.Generic;

namespace keydepositor.Adapters
{
    class CabinetListAdapter : BaseAdapter<String>
    {
        private List<RKDScabinet> mItems;
        private Context mContext;
        public CabinetListAdapter(Context context, List<RKDScabinet> items)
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
            // A recycled row is reused rather than inflated again; only the name text is
            // overwritten on each call.
            View row = convertView;
            if (row == null)
            {
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.ListItemCabinet, null, false);
            }
            TextView tvName = row.FindViewById<TextView>(Resource.Id.BoxID);
            TextView tvUser = row.FindViewById<TextView>(Resource.Id.textView3);
            TextView tvBoxes = row.FindViewById<TextView>(Resource.Id.textView4);

            tvName.Text = mItems[position].Name;

            return row;
        }
    }
}
