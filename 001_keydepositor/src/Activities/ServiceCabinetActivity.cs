/*
 * Lists the cabinets from ControllerStates.Instance.CabinetList and lets a long-press context menu
 * open one cabinet's doors. Both the initial load and a door opening show a progress dialog on the
 * UI thread, queue work to the thread pool, and post the dismissal back through RunOnUiThread. The
 * single progress field is reused by both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Adapters;

namespace keydepositor.Activities
{
    [Activity(Label = "ServiceCabinetActivity")]
    public class ServiceCabinetActivity : Activity
    {
        private ProgressDialog progress;
        private ListView mListView;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ServiceCabinet);
            mListView = (ListView)FindViewById(Resource.Id.service_cabinetRecyclerView);

            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            // Load does no background work itself; it only posts the list build back to the UI
            // thread.
            ThreadPool.QueueUserWorkItem(o => Load());

            RegisterForContextMenu(mListView);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.service_cabinetRecyclerView)
            {
                AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
                // Menu item ids are the positions in this string array, and only id 0 is acted on
                // in OnContextItemSelected.
                string[] menuItems = Resources.GetStringArray(Resource.Array.cabinet_service_context_menu);
                for (int i = 0; i < menuItems.Length; i++)
                {
                    menu.Add(0, i, i, menuItems[i]);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            var menuItemIndex = item.ItemId;
            switch (menuItemIndex)
            {
                case 0:
                    // OpenCabinet receives the long-pressed row, the cabinet's index.
                    OpenCabinet(info.Position);
                    break;
            }
            return true;
        }

        private void OpenCabinet(int cabinetIndex)
        {
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o => ProceedOpenCabinet(cabinetIndex));
        }

        /// <summary>
        /// Sends the same selective open command for the one cabinet three times, 500 ms apart.
        /// This blocks the pool thread for about one second before the dialog is dismissed.
        /// </summary>
        private void ProceedOpenCabinet(int cabinetIndex)
        {
            List<int> l = new List<int>();
            l.Add(cabinetIndex);
            ControllerStates.Instance.OpenDoorsSelective(l, true);
            Thread.Sleep(500);
            ControllerStates.Instance.OpenDoorsSelective(l, true);
            Thread.Sleep(500);
            ControllerStates.Instance.OpenDoorsSelective(l, true);
            RunOnUiThread(() => { progress.Dismiss(); });
        }

        private void Load()
        {
            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();
            });
        }

        private void UpdateList()
        {

            var adapter = new CabinetListAdapter(this, ControllerStates.Instance.CabinetList);
            mListView.Adapter = adapter;
            // Selecting position Count scrolls the list to its end.
            mListView.SetSelection(mListView.Count);
            mListView.ChoiceMode = ChoiceMode.None;
        }

    }
}
