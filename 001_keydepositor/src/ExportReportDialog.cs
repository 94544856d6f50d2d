/*
 * Dialog that asks for a report file format and destination and passes the choice to the caller as
 * two ints through mOnExportReportDialogComplete. The format is 1 unless the Excel radio is
 * checked, which gives 2. The destination is 1 unless the local radio (2) or the mail radio (3) is
 * checked, so the PDF and USB radios act only as the defaults. Cancel closes without raising the
 * event.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System;
using Android.Content;

namespace keydepositor
{
	/// <summary>
	/// Carries the chosen format and destination codes set by ExportReportDialog.
	/// </summary>
	public class OnExportReportDialogComplete : EventArgs
	{
		private int _format;
		private int _dest;

		public int FileFormat
		{
			get { return _format; }
			set { _format = value; }
		}

		public int FileDestination
		{
			get { return _dest; }
			set { _dest = value; }
		}

		public OnExportReportDialogComplete(int format, int dest)
		{
			_format = format;
			_dest = dest;
		}
	}

	class ExportReportDialog : DialogFragment
	{
		Button mButton;
		Button mButtonNegative;

		RadioButton mRadioPdf;
		RadioButton mRadioExcel;

		RadioButton mRadioUsb;
		RadioButton mRadioLocal;
		RadioButton mRadioMail;

		public event EventHandler<OnExportReportDialogComplete> mOnExportReportDialogComplete;


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			base.OnCreateView(inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.exportreportdialog, container, false);

			mButton = view.FindViewById<Button>(Resource.Id.buttonr);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonNrr);
			mRadioPdf = view.FindViewById<RadioButton>(Resource.Id.radioPDFr);
			mRadioExcel = view.FindViewById<RadioButton>(Resource.Id.radiorExcel);
			mRadioUsb = view.FindViewById<RadioButton>(Resource.Id.radioUsb);
			mRadioLocal = view.FindViewById<RadioButton>(Resource.Id.radiorlocal);
			mRadioMail = view.FindViewById<RadioButton>(Resource.Id.radioMail);

            

			mButton.Click += mButtonClick;
			mButtonNegative.Click += mButtonNegativeClick;

			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);


			return view;
		}


		void mButtonClick(object sender, EventArgs e)
		{
			// Starts from the default codes and overrides them from the checked radios.
			int _format = 1;
			if (mRadioExcel.Checked)
			{
				_format = 2;
			}
            
			int _dest = 1;
			if (mRadioLocal.Checked)
				_dest = 2;

			// Mail is tested after local, so if both were checked the destination would be 3.
			if (mRadioMail.Checked)
				_dest = 3;

			// With no subscriber, the dialog just closes.
			if (mOnExportReportDialogComplete != null)
				mOnExportReportDialogComplete.Invoke(this, new OnExportReportDialogComplete(_format, _dest));
			Dismiss();
		}

		void mButtonNegativeClick(object sender, EventArgs e)
		{
			Dismiss();
		}
	}
}
