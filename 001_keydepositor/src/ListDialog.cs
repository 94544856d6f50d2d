/*
 * Shows a list of names with multiple selection and, on its button, reports the ids of the checked
 * rows as one semicolon-separated string through mDialogListChecked. The caller passes names and
 * ids as parallel lists plus the ids to preselect; the constructor turns those ids into row
 * positions, and OnCreateView checks those rows after the adapter is set. With FirstAsRadio, row 0
 * and the other rows exclude each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace keydepositor
{
    /// <summary>
    /// Event payload holding the checked ids, such as "10;30", or an empty string when nothing is
    /// checked.
    /// </summary>
    public class DialogListChecked : EventArgs
    {

        string mCheckedList;

        public string CheckedList
        {
            get { return mCheckedList; }
            set { mCheckedList = value; }
        }

        public DialogListChecked(string checkedlist)
        {

            this.mCheckedList = checkedlist;
        }
    }

    public class ListDialog : DialogFragment
    {
        List<string> MainList;
        List<long> MainIdList;
        int[] Checked;
        ListView mListView;
        Button mButton;
        bool _FirstAsRadio;

        public event EventHandler<DialogListChecked> mDialogListChecked;

        /// <summary>
        /// Converts preselected id values into row positions: with mainidlist [4, 9, 12] and chcked
        /// [9], Checked becomes [1]. Ids that are not in the list are dropped, and an id that
        /// appears twice yields both positions. A null chcked leaves Checked null, so no row starts
        /// checked.
        /// </summary>
        public ListDialog(List<string> mainlist, List<long> mainidlist, int[] chcked, bool FirstAsRadio)
        {
            List<int> b = new List<int>();
            this.MainList = mainlist;
            this.MainIdList = mainidlist;
            this._FirstAsRadio = FirstAsRadio;
            if (chcked != null)
            {
                foreach (int a in chcked)
                {
                    int i = 0;
                    foreach (long l in mainidlist )
                        {
                        if (l == a)
                        {
                            b.Add(i);
                        }
                        i++;
                    }
                }
            this.Checked = b.ToArray();
            }
            else
                this.Checked = chcked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.AllListView, container, false);
            mListView = view.FindViewById<ListView>(Resource.Id.mListView);
            mButton = view.FindViewById<Button>(Resource.Id.mListDialogButton);

            // The item-click handler is attached only when row 0 has to act as an exclusive
            // choice.
            if (this._FirstAsRadio)
            {
                mListView.ItemClick += MListView_ItemClick;
            }
            this.UpdateList();
            // Must run after UpdateList, because checking rows needs the adapter and multiple
            // choice mode in place.
            if (this.Checked != null)
                foreach (int a in Checked)
                    this.mListView.SetItemChecked(a, true);

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mButton.Click += mButtonClick;
            return view;
        }

        /// <summary>
        /// Clicking the item whose id is 0 unchecks every other row; clicking any other item
        /// unchecks row 0.
        /// </summary>
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (this._FirstAsRadio)
            {
                if (e.Id == 0)
                {
                    for (int h = 1; h < MainIdList.Count; h++)
                        mListView.SetItemChecked(h, false);
                }
                else
                    mListView.SetItemChecked(0, false);
            }
        }


        /// <summary>
        /// Builds the result from the checked positions: with MainIdList [10, 20, 30] and rows 0
        /// and 2 checked, a becomes "10;30;" and the trailing separator is cut to give "10;30".
        /// With nothing checked the event carries "".
        /// </summary>
        private void mButtonClick(object sender, EventArgs e)
        {
            string a = "";
            var b = mListView.CheckedItemPositions;
            SparseBooleanArray checkedItems = this.mListView.CheckedItemPositions;
            if ((this.MainIdList != null) && (checkedItems != null))
                for (int i = 0; i < this.MainIdList.Count; i++)
                    if (checkedItems.Get(i))
                        a = a + MainIdList[i].ToString() + ";";

            if (a.EndsWith(";"))
                a = a.Substring(0, a.Length - 1);

            this.mDialogListChecked(this, new DialogListChecked(a));
            this.Dismiss();
        }

        private void UpdateList()
        {
            var adapter = new UserListAdapter(this.Activity.BaseContext, this.MainList);
            this.mListView.Adapter = adapter;
            this.mListView.ChoiceMode = ChoiceMode.Multiple;
        }



    }

}
