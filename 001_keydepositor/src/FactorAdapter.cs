/*
 * Binds a list of RACSFactor rows to a ListView. Count and the indexer read the list given at
 * construction. GetView fills each row, new or recycled, with "[ID] Name" and a localized encoding
 * label.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// Shows each factor as "[id] name" with its encoding: type 254 is a card, any other type a PIN.
    /// </summary>
    public class FactorAdapter : BaseAdapter<string>
    {
        private List<RACSFactor> mItems;
        private Context mContext;
        public FactorAdapter(Context context, List<RACSFactor> items)
        {
            mItems = items;
            mContext = context;
        }
        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// The row id is the position, not the factor's ID, so the id belongs to the place in the
        /// list and not to the factor if the list is reordered.
        /// </summary>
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
            // A recycled row arrives as convertView. Both text views are rewritten below, so no
            // text from an earlier factor is left on it.
            if (row == null)
            {
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.factorlistview_row, null, false);
            }

            TextView tvName = row.FindViewById<TextView>(Resource.Id.textView1);
            tvName.Text = "[" + mItems[position].ID.ToString() + "] " + mItems[position].Name;

            TextView tvType = row.FindViewById<TextView>(Resource.Id.textView2);
            // Only the exact value 254 picks the card string; for example, Type 253 and Type 0
            // both get the PIN string.
            tvType.Text = mContext.GetString(mItems[position].Type == 254 ? Resource.String.db_1CardEncoding : Resource.String.db_4PinEncoding);

            return row;
        }
    }
}
