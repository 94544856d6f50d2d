/*
 * Supplies a list view with rows that each show one string from a list, using the userlist_row
 * layout. A recycled row is reused when one is given, and each item's id is its position.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace keydepositor
{
    public class UserListAdapter : BaseAdapter<string> {
        List<string> mItems;

        Context mContext;
         
        /// <summary>
        /// Keeps the list by reference, so changes the caller makes to it are reflected by Count
        /// and GetView.
        /// </summary>
        public UserListAdapter(Context context, List<string> items) {
            mItems = items;
            mContext = context;
        }

        public override int Count => mItems.Count;

        public override long GetItemId(int position) {
            return position;
        }

        public override string this[int position] {
            get { return mItems[position]; }
        }

        /// <summary>
        /// Inflates a new row only when convertView is null, then sets its user_item_id text to the
        /// string at this position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) {
            View row = convertView;
            if (row == null){
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.userlist_row, null, false);
            }
            TextView txtName = row.FindViewById<TextView>(Resource.Id.user_item_id);
            txtName.Text = mItems[position];
            return row;
        }

    }
}
