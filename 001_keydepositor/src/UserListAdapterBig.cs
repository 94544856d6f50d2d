/*
 * Binds a list of strings to ListView rows, one string per row, shown in the userlistview_rowbig
 * layout. Rows are reused when the ListView offers one.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace keydepositor
{
    /// <summary>
    /// UserListAdapter with the large row, for the picker that closes on a tap.
    /// </summary>
    public class UserListAdapterBig : BaseAdapter<string> {
        /// <summary>
        /// The adapter keeps the caller's list, so later changes to that list show up in Count and
        /// in the rows.
        /// </summary>
        List<string> mItems;

        Context mContext;

        public UserListAdapterBig(Context context, List<string> items) {
            mItems = items;
            mContext = context;
        }

        public override int Count => mItems.Count;

        /// <summary>
        /// The id is the row position; it is not taken from the item.
        /// </summary>
        public override long GetItemId(int position) {
            return position;
        }

        public override string this[int position] {
            get { return mItems[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            View row = convertView;
            // A row is inflated only when no recycled view is offered. A reused row has only its
            // text replaced.
            if (row == null){
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.userlistview_rowbig, null, false);
            }
            // The row layout must contain a TextView with the id user_item_id.
            TextView txtName = row.FindViewById<TextView>(Resource.Id.user_item_id);
            txtName.Text = mItems[position];
            return row;
        }

    }
}
