/*
 * Binds a list of KeyStatus rows to a ListView. Each key's name, owner text and reservation text
 * go into the three text views of a recycled or newly inflated row.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// AllKeysStatusActivity's rows: a key's name, where it is or who holds it, and its
    /// reservations.
    /// </summary>
    public class KeyStatusAdapter : BaseAdapter<string>
    {
        private List<KeyStatus> mItems;
        private Context mContext;

        public KeyStatusAdapter(Context context, List<KeyStatus> items)
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// The row id is the key's own Id, so it stays with the key wherever the key sits in the
        /// list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mItems[position].Id;
        }

        public override string this[int position]
        {
            get { return mItems[position].Name; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // All three fields are rewritten, so a reused row keeps no text from another key.
            // Status and Reserved aren't shown.
            View row = convertView ?? LayoutInflater.From(mContext).Inflate(Resource.Layout.keystatuslistview_row, null, false);
            row.FindViewById<TextView>(Resource.Id.textView1).Text = mItems[position].Name;
            row.FindViewById<TextView>(Resource.Id.textView2).Text = mItems[position].Owner;
            row.FindViewById<TextView>(Resource.Id.textView3).Text = mItems[position].ReservationList;
            return row;
        }
    }
}
