using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Adapters;
using keydepositor.Controller;

namespace keydepositor.Activities
{
    /// <summary>
    /// The boxes, coloured by state (BoxListAdapter). A tap opens BoxServiceDialog for the box's
    /// group and, in pool mode, the user holding it; the menu renames all boxes.
    /// </summary>
    [Activity(Label = "BoxServiceActivity")]
    public class BoxServiceActivity : Activity
    {
        ListView mListView;
        RACSDataBase _database;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.ServiceBoxActivityLayout);
            Title = GetString(Resource.String.nav_item_label_box_service);
            _database = new RACSDataBase(this);
            mListView = FindViewById<ListView>(Resource.Id.listViewUsers);
            mListView.ItemClick += (s, e) =>
            {
                BoxServiceDialog dialog = new BoxServiceDialog(_database.DBGetUsers(), BoxControllerStates.Instance._DepoBox[e.Position].BoxId);
                dialog.mOnBoxServiceDialogOK += Dialog_mOnBoxServiceDialogOK;
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateList();
        }

        void UpdateList()
        {
            mListView.Adapter = new BoxListAdapter(this, BoxControllerStates.Instance._DepoBox, _database.DBGetUsers(),
                _database.DBGetBoxIds(), _database.DBGetBoxNames(), _database.DBGetCredentials());
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.BoxServiceActivityMain, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.boxmenu_renameall:
                    BoxRenameAllDialog dialog = new BoxRenameAllDialog();
                    dialog.mBoxRenameAllDialogOK += Dialog_mBoxRenameAllDialogOK;
                    dialog.Show(FragmentManager.BeginTransaction(), "tad");
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The box keeps its name and takes the chosen group. In pool mode the chosen user now
        /// holds the box, and "none" frees it; other modes send no user.
        /// </summary>
        void Dialog_mOnBoxServiceDialogOK(object sender, BoxServiceDialogOK e)
        {
            var name = _database.DBGetBoxName(e.Box);
            _database.DBAddEditBoxName(e.Box, name.Count > 0 ? name[0] : "", e.Size);
            if (BoxControllerStates.Instance.RCC512mode == (int)RCC512mode.PoolBox)
            {
                BoxControllerStates.Instance._BoxUser.RemoveAll(b => b.BoxId == e.Box);
                if (e.User >= 0)
                    BoxControllerStates.Instance._BoxUser.Add(new BoxUser { BoxId = e.Box, UserId = e.User });
            }
            UpdateList();
        }

        /// <summary>
        /// Names the boxes in order: prefix "Box " from 1 gives "Box 1", "Box 2"... A start that is
        /// not a number is refused.
        /// </summary>
        void Dialog_mBoxRenameAllDialogOK(object sender, BoxRenameAllDialogOK e)
        {
            int first;
            if (!int.TryParse(e.Id, out first))
            {
                Toast.MakeText(this, Resource.String.RACS_RangeStartWrong, ToastLength.Long).Show();
                return;
            }
            foreach (DepoBox box in BoxControllerStates.Instance._DepoBox)
            {
                _database.DBAddEditBoxName(box.BoxId, e.Prefix + (first + box.BoxId), _database.DBGetBoxSize(box.BoxId));
            }
            UpdateList();
        }
    }
}
