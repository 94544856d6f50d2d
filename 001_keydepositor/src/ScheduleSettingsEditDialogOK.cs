/*
 * Wraps one RACSSchedule as EventArgs so an event handler can receive it; the constructor and the
 * settable property both write the same single field.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;

using System.Linq.Expressions;
using Android.Graphics;
using Java.Lang;

namespace keydepositor
{
	public class ScheduleSettingsEditDialogOK : EventArgs
	{
		private RACSSchedule mUpdateSchedule;

		public RACSSchedule UpdateSchedule 
		{
			get { return mUpdateSchedule;}
			set { mUpdateSchedule = value;} 
		}

		public ScheduleSettingsEditDialogOK(RACSSchedule updateschedule)
		{
			UpdateSchedule = updateschedule;
		}
	}
}
