/*
 * Shows a simple fragment dialog with a message and one or two buttons. The title, message and
 * flags are stored when it is constructed and applied only when OnCreateView builds the layout. A
 * click on either button raises mGeneralDialogButtonPressed, with status 0 for the first button
 * and 1 for the second, and then dismisses the dialog. Attach handlers before the dialog is shown,
 * because a click with no subscriber only closes it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace keydepositor
{
    public class GeneralDialogButtonPressed : System.EventArgs
    {
        public static class ButtonStatus
        {
            public const int ok = 0;
        }

        /// <summary>
        /// Holds the status that the clicked button reports to subscribers.
        /// </summary>
        private int mEditCredential;

        public int Status
        {
            get { return mEditCredential; }
            set { mEditCredential = value; }
        }

        public GeneralDialogButtonPressed(int status)
        {
            Status = status;
        }
    }

    public class GeneralDialog : DialogFragment
    {
        private string _message;
        private string _title;
        private bool _negative;
        private bool _showtitle;
        private bool _cancelable;
        private Button mButton;
        private Button mButtonNegative;
        private TextView mMessage;
        public event EventHandler<GeneralDialogButtonPressed> mGeneralDialogButtonPressed;

        public enum MsgBoxDlgButton
        {
            Ok = 0
        }

        public GeneralDialog(string Title, string Message, bool NegativeButton, bool ShowTitle, bool Cancelable)
        {
            _title = Title;
            _message = Message;
            _negative = NegativeButton;
            _showtitle = ShowTitle;
            _cancelable = Cancelable;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.viewSimpleDialog, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.btndialog1);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btndialog2);
            mMessage = view.FindViewById<TextView>(Resource.Id.simpledialogtext);
            // Dialog is the window that belongs to this fragment. The title and window options are
            // set here, after inflation and before the view is returned.
            Dialog.SetTitle(_title);
            mMessage.Text = _message;
            // Only touches outside the dialog are blocked. The fragment's own Cancelable setting
            // is not changed here.
            if (!_cancelable) { Dialog.SetCanceledOnTouchOutside(false); }
            if (!_showtitle) { Dialog.Window.RequestFeature(WindowFeatures.NoTitle); }
            // Invisible keeps the button's layout space, unlike Gone, so the first button stays
            // where it would be with both buttons shown.
            if (!_negative) { mButtonNegative.Visibility = ViewStates.Invisible; }
            // A fresh layout is inflated on each call, so each new pair of buttons gets exactly
            // one handler.
            mButton.Click += mButtonClick;
            mButtonNegative.Click += mButtonNegativeClick;
            return view;
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            // The null check lets the dialog close even when nothing has subscribed.
            if (mGeneralDialogButtonPressed != null) { mGeneralDialogButtonPressed(this, new GeneralDialogButtonPressed(0)); }
            Dismiss();
        }

        private void mButtonNegativeClick(object sender, EventArgs e)
        {
            if (mGeneralDialogButtonPressed != null) { mGeneralDialogButtonPressed(this, new GeneralDialogButtonPressed(1)); }
            Dismiss();
        }


    }


}
