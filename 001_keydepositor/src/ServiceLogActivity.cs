/*
 * Shows the controller's log in one text view, one entry per line. The text is built once in
 * OnCreate, so entries added later appear only when the activity is created again.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
	[Activity (Label = "ServiceLogActivity")]			
	public class ServiceLogActivity : Activity
	{

		private TextView _TextLog;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			this.SetContentView (Resource.Layout.Log);

			_TextLog = FindViewById<TextView> (Resource.Id.LogText);
			var text = "";
			foreach (var log in ControllerStates.Instance.GetLog()) {
				text = text + log + "\n";
			}
			_TextLog.Text = text;

		}
	}
}
