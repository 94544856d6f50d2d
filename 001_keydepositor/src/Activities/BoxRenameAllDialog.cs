/*
 * Asks for a name prefix and a starting id and passes both, as raw text, to subscribers of
 * mBoxRenameAllDialogOK when OK is pressed; Cancel only closes the dialog.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor.Activities
{
    /// <summary>
    /// Carries the prefix and starting id exactly as typed, with no parsing or checks, so the
    /// receiver must validate the id text.
    /// </summary>
    public class BoxRenameAllDialogOK : EventArgs
    {
        private string mPrefix;
        public string Prefix
        {
            get { return this.mPrefix; }
            set { this.mPrefix = value; }
        }

        private string mId;
        public string Id
        {
            get { return this.mId; }
            set { this.mId = value; }
        }

        public BoxRenameAllDialogOK(String prefix, String id)
        {
            Prefix = prefix;
            Id = id;
        }
    }

    class BoxRenameAllDialog : DialogFragment
    {
        EditText mPrefix;
        EditText mIdBegin;
        Button mButton;
        Button mButtonNegative;

        public event EventHandler<BoxRenameAllDialogOK> mBoxRenameAllDialogOK;

        public BoxRenameAllDialog()
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.BoxAddRenameAll, container, false);

            mButton = rootView.FindViewById<Button>(Resource.Id.button1);
            mButtonNegative = rootView.FindViewById<Button>(Resource.Id.button2);
            // The prefix and starting id use the layout's group name and group id fields.
            mPrefix = rootView.FindViewById<EditText>(Resource.Id.group_name_edit);
            mIdBegin = rootView.FindViewById<EditText>(Resource.Id.group_id_edit);

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            return rootView;
        }

        void mButtonClick(Object sender, EventArgs e)
        {
            // The event is raised without a null check, so a handler must be attached before the
            // user can press OK.
            mBoxRenameAllDialogOK(this, new BoxRenameAllDialogOK(mPrefix.Text, mIdBegin.Text));
            Dismiss();
        }

        void MButtonNegativeClick(Object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
