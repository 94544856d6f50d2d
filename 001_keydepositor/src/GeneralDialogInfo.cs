/*
 * Shows a message dialog with a coloured background, an OK button and an optional negative button,
 * and closes itself when a countdown runs out. A System.Timers.Timer ticks once a second and
 * lowers a counter that starts at the given time. Touching the background or the message area
 * resets the counter to its start. A button press sets it to -1 so it can no longer reach zero,
 * and the timer is stopped and disposed when the view is destroyed. Button presses are reported
 * through the event with 0 for OK and 1 for negative.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using System.Timers;
using Android.Util;

namespace keydepositor
{
	public class GeneralDialogInfo : DialogFragment
	{

		private string _message;
		private string _title;
		private bool _negative;
		private bool _showtitle;
		private bool _cancelable;
		private Color _color;
		private int _time;
		/// <summary>
		/// Seconds left before the dialog closes itself. The tick handler closes it only when the
		/// value is exactly zero, so a Time of zero or less never causes an automatic close.
		/// </summary>
		private int _timerC;

		public event EventHandler<GeneralDialogInfoButtonPressed> mGeneralDialogInfoButtonPressed;
		private Button mButton;
		private Button mButtonNegative;
		private TextView mMessage;
		private LinearLayout mBackground;
		private LinearLayout mGeneralDialogScrollDialog;
		Timer secondTimer;

		/// <summary>
		/// The parameterless constructor leaves every field at its default, so the time is zero and
		/// no automatic close happens.
		/// </summary>
		public GeneralDialogInfo()
		{
		}

		public GeneralDialogInfo(string Title, string Message, bool NegativeButton, bool ShowTitle, bool Cancelable, Color color , int Time)
		{
			_title = Title;
			_message = Message;
			_negative = NegativeButton;
			_showtitle = ShowTitle;
			_cancelable = Cancelable;
			_color = color;
			_time = Time;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle  savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.general_info_dialog, container, false);

			mButton = view.FindViewById<Button>(Resource.Id.buttonGeneralDialogOk);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonGeneralDialogNegative);
			mMessage = view.FindViewById<TextView>(Resource.Id.textViewGeneralDialogMessage);
			mBackground = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutGeneralBackground);
			mGeneralDialogScrollDialog = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutGeneralDialogScrollDialog);

			mMessage.SetTextColor(Color.Black);
			mBackground.SetBackgroundColor(_color);
			mBackground.Click += mHoldClick;
			mGeneralDialogScrollDialog.Click += mHoldClick;

			Dialog.SetTitle(_title);
			mMessage.Text = _message;

			// This call only stops outside touches from closing the dialog; the back key is not
			// affected by it.
			if (_cancelable == false) { Dialog.SetCanceledOnTouchOutside(false); }
			if (_showtitle == false) { Dialog.Window.RequestFeature(WindowFeatures.NoTitle); }
			// The hidden negative button is made invisible rather than gone, so it still takes its
			// place in the layout.
			if (_negative == false) { mButtonNegative.Visibility = ViewStates.Invisible; }

			mButton.Click += mButtonClick;
			mButtonNegative.Click += mButtonNegativeClick;

			secondTimer = new Timer();
			secondTimer.Elapsed += new ElapsedEventHandler(SecondTimeEvent);
			secondTimer.Interval = 1000;
			secondTimer.Start();
			SetupCriticalTimer();

			return view;
		}

		public override void OnDestroyView()
		{
			if (secondTimer != null)
			{
				secondTimer.Stop();
				secondTimer.Dispose();
				secondTimer = null;
			}
			base.OnDestroyView();
		}

		private void mHoldClick(object sender, EventArgs e)
		{
			_timerC = _time;
		}

		private void mButtonClick(object sender, EventArgs e)
		{
			if (mGeneralDialogInfoButtonPressed != null){mGeneralDialogInfoButtonPressed(this, new GeneralDialogInfoButtonPressed(0));}
			StopCriticalTimer();
			Dismiss();
		}

		private void mButtonNegativeClick(object sender, EventArgs e)
		{
			if (mGeneralDialogInfoButtonPressed != null){mGeneralDialogInfoButtonPressed(this, new GeneralDialogInfoButtonPressed(1));}
			StopCriticalTimer();
			Dismiss();
		}

		private void SetupCriticalTimer()
		{
			_timerC = _time;
		}

		private void StopCriticalTimer()
		{
			_timerC = -1;
		}

		public void SecondTimeEvent(Object source, ElapsedEventArgs e)
		{
			_timerC--;
			Log.Debug("#########", "              _timerC = " + _timerC);
            
			if (_timerC == 0)
			{
				// The timer ticks on a pool thread; the dialog is closed on the UI thread.
				Activity?.RunOnUiThread(() => Dismiss());
			}


		}


	}
}
