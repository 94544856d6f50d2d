/*
 * Shows the bundled user manual in a PDF view, loading the Polish file when the language resource
 * is "pl" and the default file otherwise.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.Res;

namespace keydepositor
{
	[Activity(Label = "PDFActivity")]
	public class PDFActivity : Activity
	{
		Com.Joanzapata.Pdfview.PDFView pdfView;		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Title = GetString(Resource.String.manual_title);
			// Devices whose product name starts with MD70 get a full-screen window with no action
			// bar. All other devices get an up button, which OnOptionsItemSelected routes to
			// OnBackPressed.
			if (Android.OS.Build.Product.ToUpper().StartsWith("MD70"))
			{
				Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
				SetTheme(Android.Resource.Style.ThemeHoloNoActionBarFullscreen);
			}
			else
			{
				ActionBar.SetDisplayHomeAsUpEnabled(true);
			}

			SetContentView(Resource.Layout.PDFLayout);
			pdfView = FindViewById<Com.Joanzapata.Pdfview.PDFView>(Resource.Id.pdfview);
			if (GetString(Resource.String.language).Equals("pl"))
			{
				pdfView.FromAsset("manualpl.pdf").Load();
			}
			else
			{
				pdfView.FromAsset("manual.pdf").Load();
			}
			// The status bar helper is created with this activity and asked to disable all options
			// once the manual has been loaded.
			StatusBarOptionsDisabler stat = new StatusBarOptionsDisabler(this);
			stat.TryDisableAll();
		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;
			if (id == Android.Resource.Id.Home)
			{
				OnBackPressed();
			}
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnResume()
		{
			base.OnResume();

		}

		protected override void OnPause()
		{
			base.OnPause();

		}

	}
}
