/*
 * Binds a list of KeySlot objects to rows of slotlistview_row: the slot's HumanId goes in one text
 * view and a comma-joined state summary in the other. Rows are reused when Android passes back a
 * convertView. Both text views are rewritten every time, so no text from an earlier slot survives
 * on a reused row.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// The service screen's slot rows: the address, then whether the module answers, whether it
    /// is enabled, its latch and what its reader holds (CDI).
    /// </summary>
    public class SlotListAdapter : BaseAdapter<KeySlot>
    {
        private List<KeySlot> mItems;
        private Context mContext;
        public SlotListAdapter(Context context, List<KeySlot> items)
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

        public override KeySlot this[int position]
        {
            get { return mItems[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? LayoutInflater.From(mContext).Inflate(Resource.Layout.slotlistview_row, null, false);
            KeySlot s = mItems[position];
            row.FindViewById<TextView>(Resource.Id.textView1).Text = s.HumanId.ToString();
            // For a slot that answers, is not locked and has a closed latch, the text reads
            // "connected, enabled, closed, " followed by CDI; Lock being true reads as "disabled".
            row.FindViewById<TextView>(Resource.Id.textViewState).Text = (s.Communication ? "connected" : "no answer")
                + ", " + (s.Lock ? "disabled" : "enabled") + ", " + (s.LatchState ? "open" : "closed") + ", " + s.CDI;
            return row;
        }
    }
}
