/*
 * Shows a message with one button that closes the dialog. The message is also stored in the
 * Arguments bundle, so a fragment re-created through the parameterless constructor can still show
 * it. GeneralDialogInfoButtonPressed is an event payload holding one int status.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Graphics;

namespace keydepositor
{
	public class GeneralDialogInfoButtonPressed : EventArgs
	{
		private int mEditCredential;

		public int Status
		{
			get { return mEditCredential; }
			set { mEditCredential = value; }
		}
			  
		public GeneralDialogInfoButtonPressed(int status)
		{
			Status = status;
		}
	}


	public class GeneralDialog2 : DialogFragment
	{
		private Button mButton;
		private TextView mMessage;
		private string _message;

		public event EventHandler<GeneralDialogButtonPressed> mGeneralDialogButtonPressed;


		/// <summary>
		/// Needed when Android re-creates the fragment. The message is then read from Arguments in
		/// OnCreateView.
		/// </summary>
		public GeneralDialog2()
		{
		}

		public GeneralDialog2(string Message)
		{
			_message = Message;
			Bundle args = new Bundle();
			// Saves the message in the fragment arguments under "message", which the system keeps
			// when it re-creates the fragment.
			args.PutString("message", Message);
			Arguments = args;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.generaldialog2, container, false);

			mButton = view.FindViewById<Button>(Resource.Id.generaldailogbutton);
			mMessage = view.FindViewById<TextView>(Resource.Id.textView1);

			// The field is used first. The bundle is read only when the field is null, as after
			// re-creation.
			if (_message == null && Arguments != null)
				_message = Arguments.GetString("message");
			mMessage.Text = _message;

			mButton.Click += mButtonClick;
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);


			return view;
		}


		void mButtonClick(object sender, EventArgs e)
		{
			Dismiss();
		}

	}

}
