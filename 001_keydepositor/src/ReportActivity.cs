/*
 * Acts as a menu of report screens in which each tile opens another activity.
 * ControllerStates.Instance.PersonalDeposit decides the layout and the tiles offered: key,
 * statistic and base tiles for the non-personal setup, and a box tile for the personal one. The
 * event and user tiles are wired in both setups.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
   [Activity(Label = "ReportActivity")]
   public class ReportActivity : Activity {
      TextView mtextViewEventReportKeyReport;
      protected override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);
         ActionBar.SetDisplayHomeAsUpEnabled(true);

         // The same flag is read three times below, and each branch must look up only ids that
         // exist in the layout chosen here. FindViewById returns null for an id absent from the
         // inflated layout.
         if ( !ControllerStates.Instance.PersonalDeposit ) {
            SetContentView(Resource.Layout.report_layout);
         } else {
            SetContentView(Resource.Layout.report_layout_box);
         }
         Title = GetString(Resource.String.report_title);
         ControllerStates.Instance.AddLog("Report Activity on create");
         FindViewById<LinearLayout>(Resource.Id.linearLayoutReportEvent).Click += (a, b) => {
            StartActivity(typeof(EventsLogActivity));
         };

         if (!ControllerStates.Instance.PersonalDeposit) {
            mtextViewEventReportKeyReport = (TextView)FindViewById(Resource.Id.textViewEventReportKeyReport);
            if (ControllerStates.Instance.GeneralPurpose) {
               mtextViewEventReportKeyReport.Text = GetString(Resource.String.dialog_key_status_key);
            }
            FindViewById<LinearLayout>(Resource.Id.linearLayoutteporKey).Click += (a, b) => {
               StartActivity(typeof(KeyReportActivity));
            };
         } else {
            FindViewById<LinearLayout>(Resource.Id.linearLayoutReportBox).Click += (a, b) =>
            {
               StartActivity(typeof(BoxReportActivity));
            };
         }
         FindViewById<LinearLayout>(Resource.Id.linearLayoutReportUser).Click += (a, b) =>
         {
            StartActivity(typeof(UserReportActivity));
         };
         if (!ControllerStates.Instance.PersonalDeposit) {
            LinearLayout mLinearLayoutReportBase = (LinearLayout)FindViewById(Resource.Id.LinearLayoutReportBase);
            // The base report tile is made invisible, and an invisible view receives no clicks, so
            // its handler does not run while the tile stays hidden.
            mLinearLayoutReportBase.Visibility = ViewStates.Invisible;
            mLinearLayoutReportBase.Click += (a, b) =>
            {
               StartActivity(typeof(Activities.BaseReportActivity));
            };
            FindViewById<LinearLayout>(Resource.Id.LinearLayoutReportStatistic).Click += (a, b) =>
            {
               StartActivity(typeof(Activities.StatisticActivity));
            };
         }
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
      /// <summary>
      /// Both the hardware back key and the up button pass through here, so
      /// MainActivity._backfromsettings is set on either way out before the activity finishes.
      /// </summary>
      public override void OnBackPressed() {
         MainActivity._backfromsettings = true;
         base.OnBackPressed();
      }
   }

}
