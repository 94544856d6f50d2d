/*
 * Declares an Android activity whose OnCreate only calls the base implementation, so it sets up no
 * layout or views; the report fields, the database reference and the font paths are declared
 * without being used there.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using keydepositor.Config;
using Android.Graphics;
using Android.Content.PM;

namespace keydepositor.Activities
{
    [Activity(Label = "BoxReportActivity2")]
    public class BoxReportActivity2 : Activity
    {
        ListView mListView;
        List<RACSEvent> MainList;
        EditText _EditTextFrom;
        EditText _EditTextTo;
        RACSDataBase _database;
        BaseUserInterface _ui;

        private long keyID = 1;
        private String mCurrentName = "";

        List<string> mDialogItems2;
        List<long> mDialogIds2;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // No content view is set here, so the activity opens with an empty window.
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Public static font paths, shared by every instance and changeable from other code.
        /// </summary>
        public static string FONT = "sdcard/pdf/FreeSans.ttf";
        public static string FONT2 = "sdcard/pdf/FreeSansBold.ttf";

        Android.App.ProgressDialog progress;

        Button _ButtonFilter;
    }
}
