/*
 * Works like the single-choice list dialog but uses a larger layout and adapter and has no OK
 * button, so tapping a row reports its id at once. The constructor maps the preselected ids to row
 * positions. OnCreateView fills the list, checks those rows and hooks the item click. The click
 * handler then collects the checked ids, raises the event and dismisses the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Graphics;

namespace keydepositor
{

	public class DialogListSingleCheckedBig : EventArgs
	{
		private string mCheckedList;

		public String CheckedList
		{
			get{return mCheckedList;}
			set{mCheckedList=value;}
		}
		public DialogListSingleCheckedBig(string checkedlist)
		{
			mCheckedList = checkedlist;
		}		
	}

	public class ListDialogSingleBig : DialogFragment
	{
		List<string> MainList;
		private List<long> MainIdList;
		private int[] Checked;

		public event EventHandler<DialogListSingleCheckedBig> mDialogListSingleChecked;
		private ListView mListView;
		private Button mButton;


		/// <summary>
		/// Preselected ids become row positions by scanning mainidlist. An id that appears twice in
		/// that list yields both positions, and in single-choice mode the last one set stays
		/// checked.
		/// </summary>
		public ListDialogSingleBig(List<string> mainlist, List<long> mainidlist, int[] chcked)
		{
			List<int> dchecked = new List<int>();

			MainList = mainlist;
			MainIdList = mainidlist;
			if (chcked != null) {
				foreach (int i in chcked) {
					int idx = 0;
					foreach (long j in mainidlist) {
						if (j == i) {
                    		dchecked.Add(idx);
                		}
						idx++;
            		}
        		}
				Checked = dchecked.ToArray();
			} else {
				Checked = chcked;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.list_dialog_layout_big, container, false);
			mListView = view.FindViewById<ListView>(Resource.Id.dialog_listview1);

			// The list updates its checked position for the tapped row before this handler runs,
			// so the tap itself is the choice that gets reported.
			mListView.ItemClick += MListView_ItemClick;

			UpdateList();
			if (Checked != null) { 
				foreach (int i in Checked) { 
					mListView.SetItemChecked(i, true); 
				}
			}
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			return view;
		}

		private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			string separatedlist  = "";

			Android.Util.SparseBooleanArray checkedItems = mListView.CheckedItemPositions;

			if (MainIdList != null && checkedItems != null)
			{
				for (int i = 0; i < MainIdList.Count; i++)
				{
					if (checkedItems.Get(i))
					{
						// With ids [5, 9, 14] and row 2 tapped, the string is built as "14;" and
						// the trailing separator is then cut to give "14".
						separatedlist = separatedlist + MainIdList[i].ToString() + ";";
					}
				}
			}

			if (separatedlist.EndsWith(";"))
			{
				separatedlist = separatedlist.Substring(0, separatedlist.Length - 1);
			}
			mDialogListSingleChecked(this, new DialogListSingleCheckedBig(separatedlist));

			Dismiss();
		}




		private void mButtonClick(object sender, EventArgs e)
		{
			string separatedlist  = "";

			Android.Util.SparseBooleanArray checkedItems = mListView.CheckedItemPositions;

			if (MainIdList != null && checkedItems != null)
			{
				for (int i = 0; i < MainIdList.Count; i++)
				{
					if (checkedItems.Get(i))
					{
						separatedlist = separatedlist + MainIdList[i].ToString() + ";";
					}
				}
			}

			if (separatedlist.EndsWith(";"))
			{
				separatedlist = separatedlist.Substring(0, separatedlist.Length - 1);
			}
			mDialogListSingleChecked(this, new DialogListSingleCheckedBig(separatedlist));

			Dismiss();

		}



		private void UpdateList()
		{
			UserListAdapterBig adapter = new UserListAdapterBig(Activity.BaseContext, MainList);
			mListView.Adapter = adapter;
			// Single choice mode keeps at most one position checked, so the reported string holds
			// at most one id.
			mListView.ChoiceMode = ChoiceMode.Single;
		}

	}

}
