/*
 * Shows a list of names in a dialog where one row can be chosen, and reports that row's id once
 * the OK button is pressed. The caller passes parallel lists of names and ids plus the ids to
 * preselect. The constructor turns those ids into row positions, OnCreateView fills the list and
 * checks them, and the button handler turns the checked positions back into ids, raises the event
 * and dismisses the dialog.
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

namespace keydepositor
{
	/// <summary>
	/// Event data carrying the chosen ids joined with semicolons, or an empty string when no row is
	/// checked.
	/// </summary>
	public class DialogListSingleChecked : EventArgs
	{
		private string mCheckedList;

		public String CheckedList
		{
			get{return mCheckedList;}
			set{mCheckedList=value;}
		}
		public DialogListSingleChecked(string checkedlist)
		{
			mCheckedList = checkedlist;
		}		
	}

	public class ListDialogSingle : DialogFragment
	{

		List<string> MainList;
		private List<long> MainIdList;
		private int[] Checked;


		public event EventHandler<DialogListSingleChecked> mDialogListSingleChecked;
		private ListView mListView;
		private Button mButton;


		/// <summary>
		/// Each preselected id is compared with every entry of mainidlist, and the matching
		/// positions are kept. With ids [5, 9, 14] and chcked [9], Checked becomes [1]. A null
		/// chcked leaves Checked null, and ids not found add nothing.
		/// </summary>
		public ListDialogSingle(List<string> mainlist, List<long> mainidlist, int[] chcked)
		{
			List<int> dchecked = new List<int>();

			MainList = mainlist;
			MainIdList = mainidlist;
			if (chcked != null)
			{
				foreach (int i in chcked)
				{
					int idx = 0;
					foreach (long j in mainidlist)
					{
						if (j == i) { dchecked.Add(idx); }
						idx++;
					}
				}
				Checked = dchecked.ToArray();
			}
			else
			{
				Checked = chcked;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.list_dialog_layout_new, container, false);
			mListView = view.FindViewById<ListView>(Resource.Id.dialog_listview1);
			mButton = view.FindViewById<Button>(Resource.Id.dialogListOkBtn);


			UpdateList();
			if (Checked != null) { 
				foreach (int i in Checked) { mListView.SetItemChecked(i, true); }
			}
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			mButton.Click += mButtonClick;
			return view;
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
						// Position i is read as MainIdList[i], so the id list must be in the same
						// order as the names given to the adapter.
						separatedlist = separatedlist + MainIdList[i] + ";";
					}
				}
			}

			if (separatedlist.EndsWith(";"))
			{
				separatedlist = separatedlist.Substring(0, separatedlist.Length - 1);
			}

            mDialogListSingleChecked(this, new DialogListSingleChecked(separatedlist));

			Dismiss();

		}



		private void UpdateList()
		{
			UserListAdapter adapter = new UserListAdapter(Activity.BaseContext, MainList);
			mListView.Adapter = adapter;
			mListView.ChoiceMode = ChoiceMode.Single;
		}
	}



}
